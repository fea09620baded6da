/*
 * Contract for asking whether the engine is working.
 */
namespace VehicleDynamics
{
    public interface IEngine
    {
        bool IsWorking();
    }
}
