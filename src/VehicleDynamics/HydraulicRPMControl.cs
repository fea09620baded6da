/*
 * Chooses the engine's fast idle RPM for a hydraulic tracked machine from its power mode,
 * breakdown state, idling state and hydraulic load. In power modes it also passes matching speed
 * rates to the excavator and the tracks. OnModeChanged applies the RPM and rates whenever the
 * mode, breakdown or idling changes. UpdateHydraulicsRpmFeedback and UpdateIdlingMode are meant to
 * be called repeatedly and adjust the RPM from the energy provider's delivered energy.
 * SetVehiclePhysics and SetVehicle must both run first, because together they supply the
 * controller, the energy provider, the excavator and the tracks.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics {
public class HydraulicRPMControl : IHydraulicRPMControl, IVehiclePhysicsReliant, IInternalObjectReliant, IVehicleReliant
{
    private bool breakdown;
    /// <summary>
    /// Seconds of unscaled time during which the hydraulics have stayed unloaded while idle mode is
    /// on.
    /// </summary>
    private float timeToIdling;

    private VPHydraulicTrackedVehicleController VPvehicle;
    private IExcavator excavator;
    private ITracks tracks;
    private EnergyProvider energyProvider;

    private bool hasPowerModes;

    private bool accelerationLock;
    private float acceleratorLockValue = 1;

    private Mode currentMode = Mode.POWER;

    public bool IsIdling { get; private set; }
    public bool IsIdleModeActive { get; private set; }

    public HydraulicRPMControl(ExcavatorSettings _settings)
    {
        hasPowerModes = _settings.hasPowerModes;
    }

    public Mode PowerMode => currentMode;

    /// <summary>
    /// The call is ignored while the engine is off. HIGH_POWER is turned into POWER while the
    /// tracks move, and OnModeChanged only runs when the resulting mode differs from the current
    /// one.
    /// </summary>
    public void SetMode(Mode newMode)
    {
        if (Utils.IsEngineWorking(VPvehicle))
        {
            if (currentMode != GetInternalMode( newMode))
            {
                currentMode = GetInternalMode(newMode);
                OnModeChanged();
            }
        }
    }

    public void SetAccelerator(float value){
        // While the lock is on, the caller's value is replaced by the locked value.
        if (accelerationLock) value = acceleratorLockValue;
        // The throttle is stored as an integer scaled by 10000, and GetAccelerator divides by
        // 10000 again, so 0.5 is held as 5000.
        VPvehicle.data.Set(Channel.Input, InputData.Throttle, Utils.Float2ODBII(value, 10000));
    }

    public float GetAccelerator(){
        return ((float)VPvehicle.data.Get(Channel.Input, InputData.Throttle) / 10000);
    }

    public void SetBreakdownBehaviour(bool enable)
    {
        breakdown = enable;
        // Applies the breakdown RPM of 1600 at once, unless the machine is idling, which takes
        // priority.
        OnModeChanged();
    }

    public void LockAcceleratorToValue(bool isLocked, float value){
        accelerationLock = isLocked;
        acceleratorLockValue = value;
    }

    /// <summary>
    /// If there is a no movement from hyraulics and a engine is lent on Idle for 3s then the idling mode is enabled 
    /// </summary>
    public void UpdateIdlingMode(bool IdleMode)
    {
        if (IsIdleModeActive != IdleMode)
        {
            IsIdleModeActive = IdleMode;
        }

        // The timer only grows while the hydraulics are unloaded and idle mode is on. Any load, or
        // turning idle mode off, resets it and leaves idling, which restores the RPM for the
        // current mode.
        if (!AreHydraulicsWorking() & IdleMode) timeToIdling += Time.unscaledDeltaTime;
        else
        {
            timeToIdling = 0;
            if (IsIdling)
            {
                IsIdling = false;
                OnModeChanged();
            }
        }
        // Strictly more than 3 seconds is needed, e.g. about 181 frames at 60 fps, before the RPM
        // drops to 1400.
        if (timeToIdling > 3 && !IsIdling)
        {
            IsIdling = true;
            OnModeChanged();
        }
    }

    /// <summary>
    /// Skipped during breakdown, and on machines with power modes it is skipped unless HIGH_POWER
    /// is active. Under load the RPM is 1800. Unloaded it is 1900 without power modes or 1950 with
    /// them. While idling, the 1400 set by OnModeChanged is left untouched.
    /// </summary>
    public void UpdateHydraulicsRpmFeedback()
    {
        if (breakdown)
            return;

        if (hasPowerModes && currentMode != Mode.HIGH_POWER)
            return;

        if (AreHydraulicsWorking() )
        {
            VPvehicle.fastIdleRpm = 1800;
        }
        else if (!IsIdling)
        {
            if (!hasPowerModes)
                VPvehicle.fastIdleRpm = 1900;
            else
                VPvehicle.fastIdleRpm = 1950;
        }
    }

    private bool AreHydraulicsWorking()
    {
        // Hydraulics count as working when the delivered energy is above 1% of the maximum, e.g. 5
        // of 400 gives 0.0125.
        return energyProvider.sensorDeliveredEnergy / energyProvider.maxEnergy > 0.01f;
    }

    /// <summary>
    /// The cases are checked in priority order: idling 1400, breakdown 1600, no power modes 1900,
    /// otherwise by mode. The early returns mean the speed rates are only changed in the mode
    /// switch.
    /// </summary>
    private void OnModeChanged()
    {
        if (IsIdling)
        {
            VPvehicle.fastIdleRpm = 1400;
            return;
        }

        if (breakdown)
        {
            VPvehicle.fastIdleRpm = 1600;
            return;
        }

        if (!hasPowerModes)
        {
            VPvehicle.fastIdleRpm = 1900;
            return;
        }

        switch (currentMode) 
        {
            case Mode.ECO:
                
                VPvehicle.fastIdleRpm = 1600;
                excavator.SetOverallSpeedRate(this,0.7f);
                tracks.SetSpeedRate(this, 0.7f);
                break;
            case Mode.POWER:
                VPvehicle.fastIdleRpm = 1800;
                excavator.SetOverallSpeedRate(this, 0.9f);
                tracks.SetSpeedRate(this, 0.9f);
                break;
            case Mode.HIGH_POWER:
                VPvehicle.fastIdleRpm = 1950;
                excavator.SetOverallSpeedRate(this, 1f);
                tracks.SetSpeedRate(this, 1f);
                break;
        }
    }

    private Mode GetInternalMode(Mode modeFromInput) 
    {
        // HIGH_POWER cannot be entered while either track input is above 0.5 in magnitude.
        if (modeFromInput == Mode.HIGH_POWER && tracks.AreTracksMoving())
        {
            return Mode.POWER;
        }

        return modeFromInput;
    }

    public void SetVehiclePhysics(VehicleBase vehiclebase){
        VPvehicle = (VPHydraulicTrackedVehicleController)vehiclebase;
        GetInternalObject();
    }

    public void SetVehicle(Vehicle vehicle)
    {
        excavator = vehicle.GetInteriorComponent<IExcavator>();
        tracks = vehicle.GetInteriorComponent<ITracks>();
    }

    public void GetInternalObject()
    {
        // The `as` cast leaves energyProvider null if the returned object is not an
        // EnergyProvider.
        energyProvider = VPvehicle.GetInternalObject(typeof(EnergyProvider)) as EnergyProvider;
    }

    public enum Mode
    {
        ECO = 0, POWER = 1, HIGH_POWER = 2
    }
}
}
