/*
 * Contract for objects given the project's Vehicle through SetVehicle.
 */
namespace VehicleDynamics
{
    public interface IVehicleReliant
    {
        void SetVehicle(Vehicle vehicle);
    }
}
