/*
 * Exposes the rearmost wheel-loader rig of a vehicle as a ripper. The factory searches every
 * WheelLoaderControl under the vehicle base, including inactive ones, picks the one whose boom
 * joint has the smallest local z, and returns null when there is none. With only one such
 * component, this and MachineryBlade's factory pick the same rig.
 */
using VehiclePhysics.Specialized;
using UnityEngine;

namespace VehicleDynamics {
/// <summary>
/// It works the same as a wheel loader
/// Back Wheel Loader = the closest (along z coordinate) boom joint for boom and boom-stick joint
/// </summary>
public class Ripper : WheelLoaderWrapperBase, IRipper
{
    public static Ripper CreateIfRipper(Vehicle vehicle) {
        WheelLoaderControl backWheelLoader = GetBackWheelLoader(vehicle.VehicleBase);
        if (backWheelLoader != null) {
            IEngine engine = vehicle.GetInteriorComponent<IEngine>();
            return new Ripper(backWheelLoader, engine);
        }

        return null;
    }

    #region Static functions for constructor

    private static WheelLoaderControl GetBackWheelLoader(VehiclePhysics.VehicleBase vehicleBase)
    {
        WheelLoaderControl backWheelLoader = null;
        // Starting at positive infinity lets the first loader always win, and the strict
        // comparison keeps the earlier one on ties.
        float closestZ = Mathf.Infinity;
        foreach (WheelLoaderControl wheelLoader in vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true))
        {
            Transform boomTransform = wheelLoader.boomJoint.transform;
            Vector3 localPosition = vehicleBase.transform.InverseTransformPoint(boomTransform.position);
            if (localPosition.z < closestZ)
            {
                closestZ = localPosition.z;
                backWheelLoader = wheelLoader;
            }
        }

        return backWheelLoader;
    }

    #endregion

    #region Constructor

    /// <summary>
    /// The constructor is private, so instances only come from CreateIfRipper.
    /// </summary>
    private Ripper(WheelLoaderControl wheelLoaderControl, IEngine engine) : base(wheelLoaderControl, engine)
    {
    }

    #endregion
}
}
