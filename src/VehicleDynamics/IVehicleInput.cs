/*
 * Declares a brake setter and a way to choose which input channel it writes to.
 */
namespace VehicleDynamics
{
    public interface IVehicleInput
    {
        void SetBrakeBusChannel(int channel);
        void SetBrake(float value);
    }
}
