/*
 * Component pointing at the GameObject that parents camera pivots.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class CameraParentDescriptor : MonoBehaviour
    {
        public GameObject CameraPivotParent;
    }
}
