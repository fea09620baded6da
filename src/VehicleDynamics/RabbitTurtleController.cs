/*
 * Switches a vehicle between two differential ratios. Rabbit uses the ratio read in
 * SetVehiclePhysics, and turtle multiplies it by turtleRatioModifier, so with the default of 2 a
 * ratio of 3.5 becomes 7. The ratio is rewritten on every setter call, but OnModeChanged fires
 * only on an actual switch. SetVehiclePhysics must come first, and it resets the mode to rabbit.
 */
using UnityEngine;
using VehiclePhysics;
using System;

namespace VehicleDynamics {
/// <summary>
/// This class is about rabbit turtle sellers which can set gear as fast or as slow as possible for rabbit
/// </summary>
[Obsolete("Use RabbitTurtleControl")]
public class RabbitTurtleController : MonoBehaviour, IRabbitTurtleController, IVehiclePhysicsReliant
{
    [SerializeField]
    private float turtleRatioModifier = 2f;

    private float rabbitDifferentialRatio;
    private bool isTurtle;
    private VPVehicleController vehicleController;

    public bool IsTurtle => isTurtle;
    public bool IsRabbit => !isTurtle;

    public event Action OnModeChanged;

    #region Vehicle physics

    public void SetVehiclePhysics (VehicleBase vehiclebase) {
        vehicleController = (VPVehicleController)vehiclebase;
        // The rabbit ratio is captured once, so both modes derive from the value present at this
        // moment.
        rabbitDifferentialRatio = vehicleController.differential.gearRatio;
        isTurtle = false;
    }

    #endregion

    #region Mode setters

    public void SetRabbitMode()
    {
        // Holds whether the mode was turtle before, which is exactly when switching to rabbit is a
        // change.
        bool wasModeChanged = isTurtle;
        isTurtle = false;
        vehicleController.differential.gearRatio = rabbitDifferentialRatio;
        if(wasModeChanged) OnModeChanged?.Invoke();
    }

    public void SetTurtleMode(){ 
        bool wasModeChanged = IsRabbit;
        isTurtle = true;
        vehicleController.differential.gearRatio = rabbitDifferentialRatio * turtleRatioModifier;
        if(wasModeChanged) OnModeChanged?.Invoke();
    }

    public void ToggleMode(){
        if (IsTurtle)SetRabbitMode();
        else SetTurtleMode();
    }

    #endregion
}
}
