/*
 * Contract for a priority mode, set together with swing, boom and arm values.
 */
namespace VehicleDynamics
{
    public interface IExcavatorPriorityModes : IVehicleReliant
    {
        ExcavatorPriorityModes.Mode PriorityMode { get; }
        void SetPriorityMode(ExcavatorPriorityModes.Mode mode, float swing, float boom, float arm);
    }
}
