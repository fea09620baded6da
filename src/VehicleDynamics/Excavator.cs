/*
 * Shared joint logic for the excavator variants: it binds to a vehicle's ExcavatorLoaderControl,
 * caches each joint's base rates and gravity factors, and scales or restores them.
 * SetVehicleInParent must run before anything else, since it fills excavatorControl, the collision
 * checkers and the cached values the rest reads. Collision checkers push contact points into the
 * per-joint values through OnCollision, and subclasses ask IsAffectedByCollision before passing a
 * joint input on. Blockers and speed-rate modifiers are kept per caller object, so several systems
 * can block the machine or slow it without overwriting one another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public partial class Excavator
    { 
        public enum ShovelType
        {
            Backhoe,
            FaceShovel
        }

        protected enum Joint
        {
            Swing,
            Boom,
            Arm,
            Bucket
        }

        protected ExcavatorLoaderControl excavatorControl;
        /// <summary>
        /// True while at least one blocker is registered; subclasses then zero every input.
        /// </summary>
        protected bool isBlocked;
        public bool Enabled { get; set; } = true;

        private ExcavatorSettings settings;
        private IEngine engine;
        private Vehicle vehicle;

        /// <summary>
        /// Indexed by joint: 0 swing, 1 boom, 2 arm, 3 bucket, with an optional 4 merged into the
        /// bucket; OnCollision needs at least four.
        /// </summary>
        private CollisionChecker[] collisionCheckers;
        /// <summary>
        /// Both collections are keyed by caller object, so each caller adds and releases only its
        /// own block or rate.
        /// </summary>
        private List<object> blockersList;
        private Dictionary<object, float> rateModifiersDict;

        /// <summary>
        /// Order matters: excavatorControl must be set before CacheJointsInfo reads its rates.
        /// Checkers are searched including inactive children, and each one reports into
        /// OnCollision.
        /// </summary>
        protected void SetVehicleInParent(Vehicle _vehicle)
        { 
            engine = _vehicle.GetInteriorComponent<IEngine>();
            excavatorControl = _vehicle.VehicleBase.GetComponent<ExcavatorLoaderControl>();
            collisionCheckers = _vehicle.VehicleBase.GetComponentsInChildren<CollisionChecker>(true);
            foreach (var checker in collisionCheckers)
            {
                checker.OnCollision += OnCollision;
            }

            blockersList = new List<object>();
            rateModifiersDict = new Dictionary<object, float>();
            vehicle = _vehicle;
            CacheJointsInfo(vehicle);
        }

        protected void SetSettings(ExcavatorSettings _settings)
        {
            settings = _settings;
            
        }

        /// <summary>
        /// Swing has a single rate, taken from baseExtendRate and multiplied by this value and the
        /// overall rate. While parameters are being edited the value is only stored, and it is
        /// applied on the next rate update.
        /// </summary>
        public void SetSwingSpeedRate(float value)
        {
            SwingValues.modifiedSpeedRate = value;
            if (enablePhysicsModify)
                excavatorControl.swingRate = SwingValues.baseExtendRate * SwingValues.modifiedSpeedRate * overallSpeedRate;
        }

        public void SetBoomSpeedRate(float value)
        {
            BoomValues.modifiedSpeedRate = value;
            if (enablePhysicsModify)
            {
                excavatorControl.boomContractRate = BoomValues.baseContractRate * BoomValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.boomExtendRate = BoomValues.baseExtendRate * BoomValues.modifiedSpeedRate * overallSpeedRate;
            }
        }

        public void SetArmSpeedRate(float value)
        {
            ArmValues.modifiedSpeedRate = value;
            if (enablePhysicsModify)
            {
                excavatorControl.armContractRate = ArmValues.baseContractRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.armExtendRate = ArmValues.baseExtendRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
            }
        }

        public bool AguilonMode { get; private set; }
        public void SetAguilonMode(bool _enable)
        {
            AguilonMode = _enable;
        }

        /// <summary>
        /// Works like a set: adding a blocker twice or removing an absent one changes nothing, and
        /// the machine stays blocked until every blocker has released itself.
        /// </summary>
        public void SetBlocked(object blocker, bool blocked)
        {
            if (blocked)
            {
                if (!blockersList.Contains(blocker))
                {
                    blockersList.Add(blocker);
                }
            }
            else
            {
                if (blockersList.Contains(blocker))
                {
                    blockersList.Remove(blocker);
                } 
            }

            if (isBlocked != blockersList.Count > 0)
                isBlocked = blockersList.Count > 0;
        }

        private float overallSpeedRate = 1f;
        /// <summary>
        /// The overall rate is the product of every caller's rate, e.g. 0.5 and 0.8 give 0.4.
        /// Entries are never removed, so a caller lifts its effect by passing 1.
        /// </summary>
        public void SetOverallSpeedRate(object identity, float rate)
        {
            if (!rateModifiersDict.ContainsKey(identity))
                rateModifiersDict.Add(identity, rate);
            else
                rateModifiersDict[identity] = rate;

            overallSpeedRate = 1f;
            foreach (var tempRate in rateModifiersDict.Values)
                overallSpeedRate *= tempRate;

            // Only swing, boom and arm are rescaled; the bucket rates keep their base values.
            if (enablePhysicsModify)
            {
                excavatorControl.swingRate = SwingValues.baseExtendRate * SwingValues.modifiedSpeedRate * overallSpeedRate;

                excavatorControl.boomContractRate = BoomValues.baseContractRate * BoomValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.boomExtendRate = BoomValues.baseExtendRate * BoomValues.modifiedSpeedRate * overallSpeedRate;

                excavatorControl.armContractRate = ArmValues.baseContractRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.armExtendRate = ArmValues.baseExtendRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
            }
        }

        private bool enablePhysicsModify = true;
        /// <summary>
        /// Passing true hands the rates to outside editing: this class stops writing to the control
        /// and restores the cached base values. Passing false resumes control and re-caches
        /// whatever the control holds at that moment, so edits made in between become the new base.
        /// </summary>
        public void EnableParametersEditing(bool enable)
        {
            enablePhysicsModify = !enable;
            if (enable)
            {
                ResetJointsValuesToBaseState();
            }
            else
            {
                CacheJointsInfo(vehicle);
            }
        }

        public float GetSwingInput()
        {
            return excavatorControl.swingInput;
        }
        public float GetBoomInput()
        {
            return excavatorControl.boomInput;
        }
        public float GetArmInput()
        {
            return excavatorControl.armInput;
        }

        public float SwingPosition => excavatorControl.swingPosition;
        public float BoomPosition => excavatorControl.boomPosition;
        public float ArmPosition => excavatorControl.armPosition;

        public Quaternion SwingLocalRotation => excavatorControl.swingJoint.transform.localRotation;
        public Quaternion BoomLocalRotation => excavatorControl.boomJoint.transform.localRotation;
        public Quaternion ArmLocalRotation => excavatorControl.armJoint.transform.localRotation;

        public bool IsSwingWorking()
        {
            return SwingValues.isWorking;
        }

        public bool IsBoomWorking()
        {
            return BoomValues.isWorking;
        }

        public bool IsArmWorking()
        {
            return ArmValues.isWorking;
        }

        public bool IsBucketWorking()
        {
            return RearBucketValues.isWorking;
        }
        
        protected bool IsOn()
        {
            return engine.IsWorking();
        }

        /// <summary>
        /// The settings flag forces the mode on regardless of SetAguilonMode.
        /// </summary>
        protected bool IsAguilonModeResolve()
        {
            if (settings.isAguilonModeAlwaysActive)
                return true;
            return AguilonMode;
        }

        /// <summary>
        /// Components within 0.1 of zero become 0, e.g. (0.05, -0.3, 0.1) gives (0, -0.3, 0).
        /// </summary>
        protected Vector3 RoundToZero(Vector3 value)
        {
            return new Vector3(
                RoundToZero(value.x),
                RoundToZero(value.y),
                RoundToZero(value.z));
        }

        /// <summary>
        /// Returns a 0..1 factor that ramps up while an input is held: the level grows by |input|
        /// per second, resets when |input| is below 0.1, and is squared. For example, full input at
        /// 0.02 s per frame reaches 0.5 after 25 frames, giving 0.25.
        /// </summary>
        protected float HydraulicCompresionFactor(float input, ref JointPhysicsValues joint)
        {
            input = Mathf.Abs(input);
            if (input < 0.1f)
            {
                joint.hydraulicCompressionLevel = 0;
            }
            else
            {
                joint.hydraulicCompressionLevel = Mathf.Clamp01(joint.hydraulicCompressionLevel + input * Time.deltaTime);
            }

            return Mathf.Pow(joint.hydraulicCompressionLevel, 2);
        }

        /// <summary>
        /// Takes the control's current rates and gravities as base values and binds the direction
        /// transforms of swing, boom, arm and rear bucket to VPPIntegration miscellaneousTransforms
        /// 0 to 3. The speed-rate calls reset each modified rate to 1.
        /// </summary>
        private void CacheJointsInfo(Vehicle vehicle)
        {
            SwingValues.baseExtendRate = excavatorControl.swingRate;
            SwingValues.baseGravityFactor = excavatorControl.swingInputGravity;
            SwingValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[0];
            SetSwingSpeedRate(1);

            BoomValues.baseExtendRate = excavatorControl.boomExtendRate;
            BoomValues.baseContractRate = excavatorControl.boomContractRate;
            BoomValues.baseGravityFactor = excavatorControl.boomInputGravity;
            BoomValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[1];
            SetBoomSpeedRate(1);

            ArmValues.baseExtendRate = excavatorControl.armExtendRate;
            ArmValues.baseContractRate = excavatorControl.armContractRate;
            ArmValues.baseGravityFactor = excavatorControl.armInputGravity;
            ArmValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[2];
            SetArmSpeedRate(1);

            RearBucketValues.baseExtendRate = excavatorControl.rearBucketExtendRate;
            RearBucketValues.baseContractRate = excavatorControl.rearBucketContractRate;
            RearBucketValues.baseGravityFactor = excavatorControl.rearBucketInputGravity;
            RearBucketValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[3];

            // No direction transform is cached for the front bucket.
            FrontBucketValues.baseExtendRate = excavatorControl.frontBucketExtendRate;
            FrontBucketValues.baseContractRate = excavatorControl.frontBucketContractRate;
            FrontBucketValues.baseGravityFactor = excavatorControl.frontBucketInputGravity;
        }

        /// <summary>
        /// Writes the cached base rates and gravities back to the control for every joint and
        /// resets the modified speed rates to 1.
        /// </summary>
        private void ResetJointsValuesToBaseState()
        {
            excavatorControl.swingRate = SwingValues.baseExtendRate;
            excavatorControl.swingInputGravity = SwingValues.baseGravityFactor;

            excavatorControl.boomExtendRate = BoomValues.baseExtendRate;
            excavatorControl.boomContractRate = BoomValues.baseContractRate;
            excavatorControl.boomInputGravity = BoomValues.baseGravityFactor;

            excavatorControl.armExtendRate = ArmValues.baseExtendRate;
            excavatorControl.armContractRate = ArmValues.baseContractRate;
            excavatorControl.armInputGravity = ArmValues.baseGravityFactor;

            excavatorControl.rearBucketExtendRate = RearBucketValues.baseExtendRate;
            excavatorControl.rearBucketContractRate = RearBucketValues.baseContractRate;
            excavatorControl.rearBucketInputGravity = RearBucketValues.baseGravityFactor;

            excavatorControl.frontBucketExtendRate = FrontBucketValues.baseExtendRate;
            excavatorControl.frontBucketContractRate = FrontBucketValues.baseContractRate;
            excavatorControl.frontBucketInputGravity = FrontBucketValues.baseGravityFactor;

            SetSwingSpeedRate(1);
            SetBoomSpeedRate(1);
            SetArmSpeedRate(1);
        }

        /// <summary>
        /// Copies each checker's latest point and normal into its joint, so a zero point means that
        /// joint has no contact.
        /// </summary>
        private void OnCollision()
        {
            SwingValues.collisionPoint = collisionCheckers[0].CollisionPoint;
            SwingValues.collisionNormal = collisionCheckers[0].CollisionNormal;
            BoomValues.collisionPoint = collisionCheckers[1].CollisionPoint;
            BoomValues.collisionNormal = collisionCheckers[1].CollisionNormal;
            ArmValues.collisionPoint = collisionCheckers[2].CollisionPoint;
            ArmValues.collisionNormal = collisionCheckers[2].CollisionNormal;
            RearBucketValues.collisionPoint = collisionCheckers[3].CollisionPoint;
            RearBucketValues.collisionNormal = collisionCheckers[3].CollisionNormal;
            // A fifth checker is merged into the bucket: its point is averaged with checker 3's,
            // and the two normals are summed and normalized.
            if(collisionCheckers.Length == 5)
            {
                RearBucketValues.collisionPoint = CalculateMidPoint(collisionCheckers[3].CollisionPoint, collisionCheckers[4].CollisionPoint);
                RearBucketValues.collisionNormal += collisionCheckers[4].CollisionNormal;
                RearBucketValues.collisionNormal.Normalize();
            }
            

            // A non-zero sum of the contact points turns collision friction on; a zero sum turns
            // it off.
            var anyJointCollides = SwingValues.collisionPoint + BoomValues.collisionPoint + ArmValues.collisionPoint + RearBucketValues.collisionPoint != Vector3.zero;
            CollisionFriction(anyJointCollides);
        }

        /// <summary>
        /// Checks the joint's own contact and every link beyond it, working from the bucket inward.
        /// The bucket sees only its own contact, the arm adds the bucket, the boom adds the arm and
        /// bucket, and swing checks all four.
        /// </summary>
        protected bool IsAffectedByCollision(Vector3 directionToCheck, Joint checkingJoint, Transform directionTransform)
        {
            if (JointAffectedByCollision(directionToCheck, RearBucketValues.collisionPoint, RearBucketValues.collisionNormal, directionTransform))
            {
                return true;
            }

            if (checkingJoint == Joint.Bucket)
            {
                return false;
            }

            if (JointAffectedByCollision(directionToCheck, ArmValues.collisionPoint, ArmValues.collisionNormal, directionTransform))
            {
                return true;
            }

            if (checkingJoint == Joint.Arm)
            {
                return false;
            }

            if (JointAffectedByCollision(directionToCheck, BoomValues.collisionPoint, BoomValues.collisionNormal, directionTransform))
            {
                return true;
            }

            if (checkingJoint == Joint.Boom)
            {
                return false;
            }

            if (JointAffectedByCollision(directionToCheck, SwingValues.collisionPoint, SwingValues.collisionNormal, directionTransform))
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// A zero point means no contact. The direction from the joint to the contact, bent away
        /// from the normal, is converted into the joint's local space and its sign compared with
        /// the requested move. For example, up (0,1,0) is blocked when the local y is positive, and
        /// right is blocked when local x times z is positive.
        /// </summary>
        private bool JointAffectedByCollision(Vector3 _direction, Vector3 _collisionPoint, Vector3 _collisionNormal, Transform _transform)
        {
            if (_collisionPoint == Vector3.zero)
            {
                return false;
            }
            
            Vector3 _originDirection = Vector3.Normalize(_collisionPoint - _transform.position);
            Vector3 _normalCollisionDirection = Vector3.Normalize(_originDirection - _collisionNormal);
            // The debug rays show the bent direction in blue, the joint-to-contact direction in
            // red and the reversed normal in yellow.
            Debug.DrawRay(_transform.position, _normalCollisionDirection, Color.blue);
            Debug.DrawRay(_transform.position, _originDirection, Color.red);
            Debug.DrawRay(_transform.position, -_collisionNormal, Color.yellow);
            _normalCollisionDirection = _transform.InverseTransformDirection(_normalCollisionDirection);
            if (_normalCollisionDirection.x * _normalCollisionDirection.z * _direction.x > 0)
            {
                return true;
            }
            else if (_normalCollisionDirection.y * _direction.y > 0)
            {
                return true;
            }
            else if (_normalCollisionDirection.z * _direction.z > 0)
            {
                return true;
            }   
            return false;
        }

        /// <summary>
        /// While any contact exists, every joint's input gravity is raised to 100; otherwise it is
        /// restored to the cached base values. This step is skipped while parameters are being
        /// edited.
        /// </summary>
        private void CollisionFriction(bool enable)
        {
            if (enablePhysicsModify)
            {
                excavatorControl.swingInputGravity = enable ? 100 : SwingValues.baseGravityFactor;
                excavatorControl.armInputGravity = enable ? 100 : ArmValues.baseGravityFactor;
                excavatorControl.boomInputGravity = enable ? 100 : BoomValues.baseGravityFactor;
                excavatorControl.rearBucketInputGravity = enable ? 100 : RearBucketValues.baseGravityFactor;
                excavatorControl.frontBucketInputGravity = enable ? 100 : FrontBucketValues.baseGravityFactor;
            }

            // Each contact also restarts the compression ramp of every joint except swing, so a
            // blocked boom creeps up again from zero.
            if (enable)
            {
                ArmValues.hydraulicCompressionLevel = 0;
                BoomValues.hydraulicCompressionLevel = 0;
                RearBucketValues.hydraulicCompressionLevel = 0;
                FrontBucketValues.hydraulicCompressionLevel = 0;
            }
        }

        private float RoundToZero(float value) { return Mathf.Abs(value) > 0.1f ? value : 0; }

        /// <summary>
        /// Averages only the non-zero points: (2,0,0) with zero gives (2,0,0), (2,0,0) with (0,2,0)
        /// gives (1,1,0), and two zeros give zero.
        /// </summary>
        private Vector3 CalculateMidPoint(Vector3 vectorOne, Vector3 VectorTwo)
        {
            float counter = 0;
            counter += (vectorOne != Vector3.zero) ? 1 : 0;
            counter += (VectorTwo != Vector3.zero) ? 1 : 0;
            if (counter <= 0)
            {
                return Vector3.zero;
            }
            return ((vectorOne + VectorTwo) / counter);
        }
    }
}
