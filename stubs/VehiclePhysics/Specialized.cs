// Stand-in for Vehicle Physics Pro's tracked vehicles and specialized machinery controls: inputs the project writes, rates and
// positions it reads, and the joints whose transforms it uses. Fields only, but for the energy provider that the hydraulic
// controller builds for each vehicle.
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    public class VPTrackedVehicleController : VehicleBase
    {
        public float leftTrackInput;
        public float rightTrackInput;
    }

    public class VPHydraulicTrackedVehicleController : VehicleBase
    {
        public float leftTrackInput;
        public float rightTrackInput;
        public float fastIdleRpm;

        public VPHydraulicTrackedVehicleController()
        {
            AddInternalObject(new EnergyProvider());
        }
    }

    public class ExcavatorLoaderControl : MonoBehaviour
    {
        public Transform swingJoint, boomJoint, armJoint, rearBucketJoint, frontBucketJoint;
        public float swingInput, boomInput, armInput, rearBucketInput, frontBucketInput;
        public float swingPosition, boomPosition, armPosition, rearBucketPosition, frontBucketPosition;
        public float swingRate = 1f, swingInputGravity = 1f;
        public float boomExtendRate = 1f, boomContractRate = 1f, boomInputGravity = 1f;
        public float armExtendRate = 1f, armContractRate = 1f, armInputGravity = 1f;
        public float rearBucketExtendRate = 1f, rearBucketContractRate = 1f, rearBucketInputGravity = 1f;
        public float frontBucketExtendRate = 1f, frontBucketContractRate = 1f, frontBucketInputGravity = 1f;
        public bool autoLeveling;
    }

    public class ExcavatorControl : MonoBehaviour
    {
        public Transform swingJoint, boomJoint, stickJoint, bucketJoint, sideshiftJoint;
        public float swingInput, boomInput, stickInput, bucketInput, sideshiftInput;
        public float swingPosition, boomPosition, stickPosition, bucketPosition, sideshiftPosition;
    }

    public class WheelLoaderControl : MonoBehaviour
    {
        public Transform boomJoint;
        public float liftInput, tiltInput;
        public float liftPosition, tiltPosition;
    }

    public class StabilizersControl : MonoBehaviour
    {
        [System.Serializable]
        public class Stabilizer
        {
            public Transform joint;
        }

        public Stabilizer leftStabilizer = new Stabilizer(), rightStabilizer = new Stabilizer();
        public float leftInput, rightInput;
        public float leftPosition, rightPosition;
    }
}
