/*
 * Keeps an ignition key state and a set of blocker objects, and writes the resulting key value
 * into the vehicle physics input channel. SetVehiclePhysics must run first, because SetKeyStatus
 * and SetBlocked each forward the key at once through vehicleBase. While any blocker is
 * registered, an Ignite request is forwarded as Contact; every other state passes through
 * unchanged.
 */
using System.Collections.Generic;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class IgnitionController : IIgnitionControllerWithBlocker, IVehiclePhysicsReliant
    {
        public IgnitionState KeyStatus { get; private set; } = IgnitionState.Off;
        public bool IsBlocked { get; private set; }

        private VehicleBase vehicleBase;
        private readonly List<object> blockersList = new List<object>();

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicleBase = vehiclebase;
        }

        public void SetKeyStatus(IgnitionState keyStatus)
        {
            KeyStatus = keyStatus;
            ForwardKey();
        }

        public void SetBlocked(object blocker, bool isBlocked)
        {
            if (isBlocked)
            {
                // Adding the same blocker twice stores it once, so a single release clears it.
                if (!blockersList.Contains(blocker)) blockersList.Add(blocker);
            }
            else
            {
                if (blockersList.Contains(blocker)) blockersList.Remove(blocker);
            }
            // IsBlocked stays true until every blocker is released: with two blockers set and one
            // cleared, Ignite is still sent as Contact.
            if (IsBlocked != blockersList.Count > 0) IsBlocked = blockersList.Count > 0;
            ForwardKey();
        }

        private void ForwardKey()
        {
            var forwardedKey = IsBlocked && KeyStatus == IgnitionState.Ignite ? IgnitionState.Contact : KeyStatus;
            vehicleBase.data.Set(Channel.Input, InputData.Key, (int)forwardedKey);
        }
    }
}
