/*
 * Contract for enabling or clearing an ignition failure by cause, with an optional accelerator
 * value.
 */
namespace VehicleDynamics
{
    public interface IExcavatorIgnitionFailure : IVehicleReliant
    {
        bool IsFailing { get; }
        void SetIgnitionFailure(ExcavatorIgnitionFailure.Cause cause, bool enable, float accelValue = 0f);
    }
}
