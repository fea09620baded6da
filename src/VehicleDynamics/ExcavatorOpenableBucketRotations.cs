/*
 * Stored quaternions for the openable bucket's sideshift rotation and its initial bucket rotation.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public partial class ExcavatorOpenableBucket
    {
        private Quaternion _sideshiftLocalRotation;
        private Quaternion initialBucketRotation;
    }
}
