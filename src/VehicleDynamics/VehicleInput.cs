/*
 * Writes brake values into the vehicle physics input channel at InputData.Brake, unless
 * SetBrakeBusChannel picks another slot; SetVehiclePhysics must run before SetBrake.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public class VehicleInput : IVehicleInput, IVehiclePhysicsReliant
    {
        private VehicleBase vehicleBase;
        private int brakeBusChannel = InputData.Brake;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicleBase = vehiclebase;
        }

        public void SetBrakeBusChannel(int channel)
        {
            brakeBusChannel = channel;
        }

        public void SetBrake(float value)
        {
            // The value is scaled by 10000 and truncated: 0.25 gives 2500.
            vehicleBase.data.Set(Channel.Input, brakeBusChannel, Utils.Float2ODBII(value, 10000));
        }
    }
}
