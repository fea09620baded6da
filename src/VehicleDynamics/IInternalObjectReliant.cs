/*
 * Contract for objects told, with no arguments, to fetch an internal object.
 */
namespace VehicleDynamics
{
    public interface IInternalObjectReliant
    {
        void GetInternalObject();
    }
}
