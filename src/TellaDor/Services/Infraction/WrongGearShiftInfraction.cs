/*
 * Detects a shift on a manual gearbox made while the clutch pedal reads at or below a threshold,
 * using values published on the data bus. Init subscribes to the gear, engine-running and
 * automatic flags once the vehicle service is ready, and every gear change then runs
 * ChekGearChange. For a nonzero gear the check happens at once. For gear value 0 with the clutch
 * released, the check is put off for two seconds and dropped if a later gear change clears _flag.
 */
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class WrongGearShiftInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Clutch pedal threshold: a reading of 0.2 or less counts as not pressed, so 0.1 in gear 3
        /// fires and 0.5 does not.
        /// </summary>
        private const float Tolerance = 0.2f;
        private IVehicleService _vehicleService;
        private IDataBusService _databus;
        
        private bool _isSubscribedToBus;
        private bool _isWorking;
        private bool _isAutomatic;
        private int _currentGear;
        private float _clutchLevel;
        private bool _isInfringing;

        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService)
        {
            _vehicleService = vehicleService;
            _databus = dataBusService;
        }

        /// <summary>
        /// If the vehicle service is not ready yet, subscription waits for its ready event;
        /// _initialized is set only once the bus is hooked.
        /// </summary>
        public override void Init()
        {
            if (_vehicleService.IsServiceReady)
            {
                SubscribeToBus();
                _initialized = true;
            }
            else
            {
                _vehicleService.OnServiceReady += OnVehicleReady;
            }
        }

        private void OnVehicleReady(IService service)
        {
            _vehicleService.OnServiceReady -= OnVehicleReady;
            SubscribeToBus();
            _initialized = true;
        }

        /// <summary>
        /// Reads the current values before subscribing, so the state is valid without waiting for a
        /// change. On first subscription the gear is read first, so its check runs with _isWorking
        /// still false and cannot fire. The _isSubscribedToBus guard prevents subscribing twice.
        /// </summary>
        private void SubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(_databus) && !_isSubscribedToBus)
            {
                DataBusObject result;
                if (_databus.TryRead(DataBusKey.Gear, out result))
                {
                    SetCurrentGear(result);
                }

                if (_databus.TryRead(DataBusKey.EngineRunning, out result))
                {
                    IsWorking(result);
                }
                
                if (_databus.TryRead(DataBusKey.IsAutomatic, out result))
                {
                    IsAutomatic(result);
                }

                _databus.SubscribeOnChangeValue(DataBusKey.Gear,SetCurrentGear);
                _databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.SubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);
                _isSubscribedToBus = true;
            }
        }
        private void UnsubscribeToBus()
        {
            if (ObjectUtil.IsNotNull(_databus) && _isSubscribedToBus)
            {
                _databus.UnsubscribeOnChangeValue(DataBusKey.Gear, SetCurrentGear);
                _databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsWorking);
                _databus.UnsubscribeOnChangeValue(DataBusKey.IsAutomatic, IsAutomatic);
                _isSubscribedToBus = false;
            }
        }

        private void IsAutomatic(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _isAutomatic = (bool) obj.Value;
            }
        }

        private void IsWorking(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _isWorking = (bool) obj.Value;
            }
        }

        private void SetCurrentGear(DataBusObject obj)
        {
            if (ObjectUtil.IsNotNull(obj))
            {
                _currentGear = (int) obj.Value;
            }
            ChekGearChange();
        }
        private bool _flag = false;
        public void ChekGearChange()
        {
            // Cleared on every gear change, so IsInfringing reports only the outcome of the latest
            // check.
            _isInfringing = false;
            if (_isAutomatic == false && _isWorking == true)
            {
                // The clutch is read only here, on a gear change with a running manual engine, and
                // the delayed check reuses this stored value.
                _clutchLevel = _databus.Read<float>(DataBusKey.ClutchPedal);
                if (_currentGear == 0)
                {
                    if (_clutchLevel > Tolerance)
                    {
                        _flag = false;
                    }
                    else
                    {
                        _flag = true;
                        // Unity's Invoke calls WaitInfraction by name after two seconds, so
                        // renaming that method breaks the delayed check without a compile error.
                        Invoke("WaitInfraction", 2);
                    }
                }
                else
                {
                    CheckInfraction();
                }
            }
        }

        private void CheckInfraction()
        {
            // Resets _flag, so a pending delayed check does nothing after an immediate one.
            _flag = false;
            _isInfringing = _clutchLevel <= Tolerance;
            if (_isInfringing)
            {
                FireInfractionEvent();
            }
        }
        
        /// <summary>
        /// Runs the check only if no gear change since the Invoke has cleared _flag, and uses the
        /// _clutchLevel stored by the latest check rather than a fresh reading.
        /// </summary>
        private void WaitInfraction()
        {
            if (_flag)
            {
                CheckInfraction();
            }
        }

        /// <summary>
        /// Removing the ready handler has no effect if it was never added, and UnsubscribeToBus
        /// acts only if SubscribeToBus ran.
        /// </summary>
        public override void Dispose()
        {
            _vehicleService.OnServiceReady -= OnVehicleReady;
            UnsubscribeToBus();
            base.Dispose();
        }

        public override bool IsInfringing()
        {
            return _isInfringing;
        }
    }
}
