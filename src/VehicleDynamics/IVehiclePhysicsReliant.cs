/*
 * Contract for objects given the VehiclePhysics VehicleBase they work with.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(VehicleBase vehiclebase);
    }
}
