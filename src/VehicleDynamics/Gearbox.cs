/*
 * Holds the automatic gear and writes it into the vehicle's input data; a blocked gearbox ignores
 * gear changes without reporting it.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Gearbox : IGearbox, IVehiclePhysicsReliant
    {
        public bool IsBlocked { get; private set; }

        private VehicleBase vehicleBase;
        private GearboxAutomaticGear automaticGear = GearboxAutomaticGear.N;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicleBase = vehiclebase;
            // Pushes the current gear as soon as physics attaches; the gear stays N until changed,
            // and N goes in as 3.
            vehicleBase.data.Set(Channel.Input, InputData.AutomaticGear, (int)automaticGear);
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return automaticGear;
        }

        /// <summary>
        /// This writes through vehicleBase, so SetVehiclePhysics must come first.
        /// </summary>
        public void SetAutomaticMode(GearboxAutomaticGear gear)
        {
            if (IsBlocked) return;
            automaticGear = gear;
            vehicleBase.data.Set(Channel.Input, InputData.AutomaticGear, (int)automaticGear);
        }

        public void SetBlocked(bool isBlocked)
        {
            IsBlocked = isBlocked;
        }
    }
}
