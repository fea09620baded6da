/*
 * Simulates ignition faults for an excavator. Each cause is switched on or off while the engine is
 * stopped, and the combined state is pushed to the hydraulic RPM control and, for unlocked
 * hydraulics, to the blockers of the tracks, the excavator or the ignition. SetVehicle must run
 * before SetIgnitionFailure, which uses the components it fetches.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class ExcavatorIgnitionFailure : IExcavatorIgnitionFailure 
    {
        public enum Cause
        {
            UnlockedHydraulics,
            EnabledAutoIdle,
            EnabledAccelerator
        }
        
        private IIgnitionControllerWithBlocker ignitionController;
        private ITracks tracks;
        private IExcavator excavator;
        private IHydraulicRPMControl RPMControl;
        private IEngine engine;

        private bool unlockedHydraulicsFailure = false;
        private bool enabledAccelFailure = false;
        private bool enabledAutoIdleFailure = false;

        private float accelerationCap = 1f;
        
        private ExcavatorSettings.IgnitionLockType vehicleLockType;

        public ExcavatorIgnitionFailure(IExcavator _excavator, ExcavatorSettings _settings) 
        {
            excavator = _excavator;
            vehicleLockType = _settings.ignitionLockType;
        }

        public void SetVehicle(Vehicle vehicle) {
            ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            tracks = vehicle.GetInteriorComponent<ITracks>();
            RPMControl = vehicle.GetInteriorComponent<IHydraulicRPMControl>();
            engine = vehicle.GetInteriorComponent<IEngine>();
        }

        public void SetIgnitionFailure(Cause cause, bool enable, float accelValue = 0f)
        {
            // Failures change only while the engine is off; calls made while it runs are ignored.
            if (engine.IsWorking())
            {
                return;
            }
            
            switch (cause)
            {
                case Cause.EnabledAccelerator: //Aceleración automática
                    accelerationCap = accelValue;
                    enabledAccelFailure = enable;
                    break;
                case Cause.EnabledAutoIdle: //RPM automáticamente al ralentí
                    enabledAutoIdleFailure = enable;
                    RPMControl.LockAcceleratorToValue(enable, 0);
                    break;
                case Cause.UnlockedHydraulics: //Desbloqueo de mandos.        
                    // Acting only on a change keeps blocker registration balanced, and this object
                    // is the blocker key, so it releases exactly what it added.
                    if (unlockedHydraulicsFailure != enable)
                    {
                        unlockedHydraulicsFailure = enable;
                        if (vehicleLockType == ExcavatorSettings.IgnitionLockType.LockHydraulics)
                        {
                            tracks.SetBlocked(this, enable);
                            excavator.SetBlocked(this, enable);
                        }
                        else if (vehicleLockType == ExcavatorSettings.IgnitionLockType.NoIgnition)
                        { 
                            ignitionController.SetBlocked(this, enable);
                        }
                        
                    }
                    break;
            }

            // Auto idle takes precedence: the accelerator locks at 0 while it is on, otherwise at
            // the stored cap while the accelerator failure is on, and unlocks when both are off.
            RPMControl.LockAcceleratorToValue(enabledAccelFailure || enabledAutoIdleFailure, enabledAutoIdleFailure ? 0 : accelerationCap);
        }

        public bool IsFailing => unlockedHydraulicsFailure || enabledAccelFailure || enabledAutoIdleFailure;
    }
}
