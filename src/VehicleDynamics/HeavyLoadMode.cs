using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics {
/// <summary>
/// In heavy load mode the hydraulic system gets a lower top speed.
/// </summary>
public class HeavyLoadMode : IHeavyLoadMode, IVehicleReliant
{
    private IExcavator excavator;
    /// <summary>
    /// If is in heavy load mode, its moving slower 
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// Only a real state change is forwarded. The rate is 0.85 while active and 1 to restore it,
    /// and both are passed with this object as identity.
    /// </summary>
    public void SetActive(bool _enable){
        if (IsActive != _enable){
            IsActive = _enable;
            float newRate = IsActive ? 0.85f : 1f;
            excavator.SetOverallSpeedRate(this, newRate);
        }
    }

    public void SetVehicle(Vehicle vehicle)
    {
        excavator = vehicle.GetInteriorComponent<IExcavator>();
    }
}
}
