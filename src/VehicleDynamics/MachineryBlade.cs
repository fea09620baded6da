/*
 * Exposes the frontmost wheel-loader rig of a vehicle as a blade, with lift mapped to boom and
 * tilt mapped to bucket. The factory searches every WheelLoaderControl under the vehicle base,
 * including inactive ones, and picks the one whose boom joint lies furthest forward along the
 * vehicle's local z. It returns null when there is none.
 */
using VehiclePhysics.Specialized;
using UnityEngine;

namespace VehicleDynamics {
/// <summary>
/// It works the same as a wheel loader
/// Front Wheel Loader = the furthest (along z) boom joint for boom and boom-stick joint
/// </summary>
public class MachineryBlade : WheelLoaderWrapperBase, IMachineryBlade
{
    public static MachineryBlade CreateIfMachineryBlade(Vehicle vehicle) {
        WheelLoaderControl frontWheelLoader = GetFrontWheelLoader(vehicle.VehicleBase);
        if (frontWheelLoader != null) {
            IEngine engine = vehicle.GetInteriorComponent<IEngine>();
            return new MachineryBlade(frontWheelLoader, engine);
        }

        return null;
    }

    private static WheelLoaderControl GetFrontWheelLoader(VehiclePhysics.VehicleBase vehicleBase){
        WheelLoaderControl frontWheelLoader = null;
        // Starting at negative infinity lets the first loader always win. The strict comparison
        // keeps the earlier one on ties.
        float furthestZ = Mathf.NegativeInfinity;
        foreach (WheelLoaderControl wheelLoader in vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true)) {
            Transform boomTransform = wheelLoader.boomJoint.transform;
            // Converting into vehicle space makes the choice independent of how the vehicle is
            // rotated in the world.
            Vector3 localPosition = vehicleBase.transform.InverseTransformPoint(boomTransform.position);
            if (localPosition.z > furthestZ)  {
                furthestZ = localPosition.z;
                frontWheelLoader = wheelLoader;
            }
        }

        return frontWheelLoader;
    }

    public MachineryBlade(WheelLoaderControl backLoaderControl, IEngine engine) : base(backLoaderControl, engine)
    {   
    }

    public float BoomPosition => LiftPosition;
    public float BucketPosition => TiltPosition;
}
}
