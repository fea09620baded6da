/*
 * Wraps a vehicle's StabilizersControl. The factory returns null when the vehicle base has no such
 * component. Inputs are written as zero while the engine is not working, and positions are read
 * back both as ratios and as world positions of the joints.
 */
using VehiclePhysics.Specialized;
using UnityEngine;



namespace VehicleDynamics {
public class Stabilizers : IStabilizers
{
    public float LeftInput { get; private set; }
    public float RightInput { get; private set; }
    private StabilizersControl stabilizersControl;
    private IEngine engine;

    public static Stabilizers CreateIfVehicleHasStabilizers(Vehicle vehicle){
        StabilizersControl stabilizersControl = vehicle.VehicleBase.GetComponent<StabilizersControl>();
        if (stabilizersControl != null){
            IEngine engine = vehicle.GetInteriorComponent<IEngine>();
            return new Stabilizers(stabilizersControl, engine);
        }
        return null;
    }

    /// <summary>
    /// The constructor is private, so instances only come from the factory, which guarantees a
    /// control.
    /// </summary>
    private Stabilizers(StabilizersControl stabilizersControl, IEngine engine){
        this.stabilizersControl = stabilizersControl;
        this.engine = engine;
    }

    public void SetLeftInput(float input){
        LeftInput = (engine.IsWorking()) ? input : 0;
        stabilizersControl.leftInput = LeftInput;
    }

    public void SetRightInput(float input){
        RightInput = (engine.IsWorking()) ? input : 0;
        stabilizersControl.rightInput = RightInput;
    }

    public float LeftPositionRatio => stabilizersControl.leftPosition;
    public float RightPositionRatio => stabilizersControl.rightPosition;
    public Vector3 LeftPosition => stabilizersControl.leftStabilizer.joint.transform.position;
    public Vector3 RightPosition => stabilizersControl.rightStabilizer.joint.transform.position;

    public bool IsMoving()
    {
        // A side counts as moving when its input pushes toward an end it has not reached, treating
        // the ratio as 0 to 1. Input 0.5 at ratio 1 is not moving, while input 0.5 at ratio 0.4
        // is.
        bool leftMoving = ((LeftInput > 0 && LeftPositionRatio < 1) || (LeftInput < 0 && LeftPositionRatio > 0));
        bool rightMoving = ((RightInput > 0 && RightPositionRatio < 1) || (RightInput < 0 && RightPositionRatio > 0));
        return leftMoving || rightMoving;
    }
}
}
