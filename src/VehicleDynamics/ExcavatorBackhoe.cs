/*
 * Backhoe variant of Excavator. Each input setter checks the lever value against a running engine,
 * Enabled and the absence of blockers, then asks the shared collision check whether moving in that
 * direction pushes into a contact. Inputs that pass go straight to ExcavatorLoaderControl; blocked
 * ones become zero, except the boom's, which can creep. SetVehicle must be called before any
 * input, since it binds the control and the joint values.
 */
using UnityEngine;
using Vehicles;

namespace VehicleDynamics
{
    public class ExcavatorBackhoe : Excavator, IExcavatorBackhoe
    {
        private ExcavatorBackhoeSettings settings;


        public ExcavatorBackhoe(ExcavatorBackhoeSettings _settings)
        {
            settings = _settings;
            SetSettings(_settings);
        }

        public void SetVehicle(Vehicle vehicle)
        {
            SetVehicleInParent(vehicle);
        }

        /// <summary>
        /// Before the check, the swing transform is turned toward the bucket transform so its local
        /// axes follow the linkage. Positive input is checked against local right and negative
        /// input against local left. When any condition fails, the joint is marked idle and its
        /// input cleared.
        /// </summary>
        public void SetSwingInput(float input)
        {
            var enableCondition = input != 0 && IsOn() && Enabled && !isBlocked;
            if (enableCondition)
            {
                SwingValues.isWorking = true;
                SwingValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                if ((input > 0f && !IsAffectedByCollision(Vector3.right, Joint.Swing, SwingValues.directionTransform))
                    || (input < 0f && !IsAffectedByCollision(-Vector3.right, Joint.Swing, SwingValues.directionTransform))
                    || (input == 0f))
                {
                    excavatorControl.swingInput = input;
                }
                else
                {
                    excavatorControl.swingInput = 0;
                }
            }
            else
            {
                SwingValues.isWorking = false;
                excavatorControl.swingInput = 0;
            }
        }

        /// <summary>
        /// When the move is blocked, Aguilon mode stops the boom; otherwise the input is scaled by
        /// the compression ramp, e.g. full input at a 0.25 factor gives 0.25.
        /// </summary>
        public void SetBoomInput(float input)
        {
            var enableCondition = input != 0 && IsOn() && Enabled && !isBlocked;
            if (enableCondition)
            {
                BoomValues.isWorking = true;
                BoomValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                if ((input > 0f && !IsAffectedByCollision(Vector3.up, Joint.Boom, BoomValues.directionTransform))
                    || (input < 0f && !IsAffectedByCollision(-Vector3.up, Joint.Boom, BoomValues.directionTransform))
                    || (input == 0f))
                {
                    excavatorControl.boomInput = input;
                }
                else if (IsAguilonModeResolve())
                    excavatorControl.boomInput = 0f;
                else
                {
                    excavatorControl.boomInput = input * HydraulicCompresionFactor(input, ref BoomValues);}
            }
            else
            {
                BoomValues.isWorking = false;
                excavatorControl.boomInput = 0;
            }
        }

        public void SetArmInput(float input)
        {
            var enableCondition = input != 0 && IsOn() && Enabled && !isBlocked;
            if (enableCondition)
            {
                ArmValues.isWorking = true;
                ArmValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                if ((input > 0f && !IsAffectedByCollision(Vector3.up, Joint.Arm, ArmValues.directionTransform))
                    || (input < 0f && !IsAffectedByCollision(-Vector3.up, Joint.Arm, ArmValues.directionTransform))
                    || (input == 0f))
                {
                    excavatorControl.armInput = input;
                }
                else
                {
                    excavatorControl.armInput = 0f;
                }
            }
            else
            {
                ArmValues.isWorking = false;
                excavatorControl.armInput = 0;
            }
        }

        /// <summary>
        /// The lever sign is flipped and the result drives the control's front bucket channel,
        /// while the rear bucket values hold its working state and transform for the collision
        /// check.
        /// </summary>
        public void SetBucketInput(float input)
        {
            input = -input;
            var enableCondition = input != 0 && IsOn() && Enabled && !isBlocked;
            if (enableCondition)
            {
                RearBucketValues.isWorking = true;
                if ((input > 0f && !IsAffectedByCollision(Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                    || (input < 0f && !IsAffectedByCollision(-Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                    || (input == 0f))
                {
                    excavatorControl.frontBucketInput = input;
                }
                else
                {
                    excavatorControl.frontBucketInput = 0f;
                }
            }
            else
            {
                RearBucketValues.isWorking = false;
                excavatorControl.frontBucketInput = 0;
            }
        }

        /// <summary>
        /// Reads the front bucket channel, which SetBucketInput writes.
        /// </summary>
        public float GetBucketInput(){ return excavatorControl.frontBucketInput; }

        public float BucketPosition => excavatorControl.frontBucketPosition;

        public Quaternion BucketLocalRotation => excavatorControl.frontBucketJoint.transform.localRotation;

        public ShovelType ExcavatorType()
        {
            return ShovelType.Backhoe;
        }
    }
}
