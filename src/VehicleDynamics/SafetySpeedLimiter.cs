/*
 * Rewrites a diesel-electric controller's speed limits on each Update. The forward limit value is
 * 5 kph with speed control enabled and 10 kph without. Forward limiting is switched on and the
 * reverse limit set to 0 unless the dumper is in floating dump, where forward limiting is off and
 * the original reverse limit is restored. SetVehiclePhysics must precede Update.
 */
using UnityEngine;
using VehiclePhysics.Specialized;
using VehiclePhysics;

namespace VehicleDynamics {
public class SafetySpeedLimiter : ISafetySpeedLimiter, IVehiclePhysicsReliant
{

    private float maxSpeedWhenSpeedControlEnabled = 5f;
    private float maxSpeedWhenSpeedControlDisabled = 10f;

    private float reverseSpeed;
    private bool isSpeedControlEnabled;

    private VPDieselElectricController VPvehicle;
    private IDumper dumper;

    public SafetySpeedLimiter(IDumper _dumper)
    {
        dumper = _dumper;
    }

    public void Update()
    {
        if(isSpeedControlEnabled)
            VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlEnabled;
        else
            VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlDisabled;

        if (dumper.FloatingDump == false)
        {
            VPvehicle.forwardSpeedLimit = true;
            VPvehicle.reverseSpeedLimitKph = 0;
        }
        else 
        {
            VPvehicle.forwardSpeedLimit = false;
            VPvehicle.reverseSpeedLimitKph = reverseSpeed;
        }
    }

    public void SetVehiclePhysics(VehicleBase vehiclebase) {
        VPvehicle = (VPDieselElectricController)vehiclebase;
        VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlEnabled;
        // The reverse limit is captured once, so floating dump always restores the value the
        // controller had at this point.
        reverseSpeed = VPvehicle.reverseSpeedLimitKph;
    }

    public float GetSpeedLimitWhenSpeedControlEnabled => maxSpeedWhenSpeedControlEnabled;
    public float GetSpeedLimitWhenSpeedControlDisabled => maxSpeedWhenSpeedControlDisabled;
    public bool IsSpeedControlEnabled { get => isSpeedControlEnabled; set => isSpeedControlEnabled = value; }
}
}
