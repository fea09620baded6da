/*
 * ScriptableObject asset of per-model excavator options: forced Aguilon mode, power and priority
 * mode flags, and the lock type used by ignition failures.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class ExcavatorSettings : ScriptableObject
    {
        public enum IgnitionLockType
        {
            NoIgnition,
            LockHydraulics
        }
        
        public bool isAguilonModeAlwaysActive = false;
        public bool hasPowerModes = false;
        public bool hasPriorityModes = false;
        public IgnitionLockType ignitionLockType = IgnitionLockType.LockHydraulics;
    }
}
