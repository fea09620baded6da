/*
 * Per-joint physics state for the excavator, with one struct field each for swing, boom, arm, rear
 * bucket and front bucket.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public partial class Excavator
    {
        /// <summary>
        /// Because this is a struct, a copy read into a local won't write back; update through the
        /// field itself, for example BoomValues.isWorking = true.
        /// </summary>
        protected struct JointPhysicsValues
        {
            public float baseExtendRate;
            public float baseContractRate;
            public float baseGravityFactor;
            public float modifiedSpeedRate;
            public float hydraulicCompressionLevel;
            public bool isWorking;
            public Transform directionTransform;
            public Vector3 collisionPoint;
            public Vector3 collisionNormal;
        }

        protected JointPhysicsValues SwingValues;
        protected JointPhysicsValues BoomValues;
        protected JointPhysicsValues ArmValues;
        protected JointPhysicsValues RearBucketValues;
        protected JointPhysicsValues FrontBucketValues;
    }
}
