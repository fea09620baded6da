/*
 * Holds a single drying flag: SetDryer stores it and GrillsAreDrying returns it, and the physics
 * hook does nothing.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
public class GrillDryControl : MonoBehaviour, IGrillDryControl
{
    private bool _isDrying;

    public bool GrillsAreDrying(){
        return _isDrying;
    }

    public void SetDryer(bool dryerEnabled){
        _isDrying = dryerEnabled;
    }

    public void SetVehiclePhysics (VehicleBase vehiclebase) {
    }
}
}
