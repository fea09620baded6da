/*
 * Answers whether the engine runs by asking Utils about the stored VehicleBase, so
 * SetVehiclePhysics must be called before IsWorking.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Engine : IEngine, IVehiclePhysicsReliant
    {
        private VehicleBase vehicleBase;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicleBase = vehiclebase;
        }

        public bool IsWorking()
        {
            return Utils.IsEngineWorking(vehicleBase);
        }
    }
}
