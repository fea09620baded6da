/*
 * Face-shovel variant of Excavator with an openable front bucket. Swing, boom, arm and bucket
 * inputs pass only with the engine running, Enabled set and no blockers, and are then checked
 * against the shared collision logic before reaching ExcavatorLoaderControl. The front bucket
 * skips the collision check but is held shut while the tracks move, if the settings ask for it.
 * SetVehicle must run before any input, since it binds the control, the tracks and the bucket's
 * starting rotation.
 */
using UnityEngine;
using Vehicles;

namespace VehicleDynamics
{
    public partial class ExcavatorOpenableBucket : Excavator, IExcavatorOpenableBucket
    {
        private ExcavatorLoaderSettings settings;

        private ITracks tracks;

        private float _sideshiftPosition;

        public ExcavatorOpenableBucket(ExcavatorLoaderSettings _settings)
        {
            _sideshiftLocalRotation = Quaternion.identity;
            settings = _settings;
            SetSettings(_settings);
        }

        /// <summary>
        /// SetVehicleInParent comes first because the auto-leveling flag and the initial bucket
        /// rotation rely on what it binds. The rotation is kept so SetBucketInput can undo the
        /// flattening done by SetArmInput.
        /// </summary>
        public void SetVehicle(Vehicle vehicle)
        {
            SetVehicleInParent(vehicle);
            excavatorControl.autoLeveling = settings.usesLevelCylinder;
            initialBucketRotation = RearBucketValues.directionTransform.localRotation;
            tracks = vehicle.GetInteriorComponent<ITracks>();
        }

        public void SetSwingInput(float input)
        {
            var enableCondition = input != 0 && IsOn() && Enabled && !isBlocked;
            if (enableCondition)
            {
                SwingValues.isWorking = true;
                SwingValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                if ((input > 0 && !IsAffectedByCollision(Vector3.right, Joint.Swing, SwingValues.directionTransform))
                    || (input < 0 && !IsAffectedByCollision(-Vector3.right, Joint.Swing, SwingValues.directionTransform))
                    || (input == 0))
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
        /// Same blocking rule as the backhoe: a blocked boom stops in Aguilon mode and otherwise
        /// creeps with the compression ramp.
        /// </summary>
        public void SetBoomInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                BoomValues.isWorking = true;
                BoomValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Boom, BoomValues.directionTransform))
                    || (input < 0 && !IsAffectedByCollision(-1f * Vector3.up, Joint.Boom, BoomValues.directionTransform))
                    || (input == 0))
                {
                    excavatorControl.boomInput = input;
                }
                else if(IsAguilonModeResolve())
                    excavatorControl.boomInput = 0f;
                else
                    excavatorControl.boomInput = input * HydraulicCompresionFactor(input, ref BoomValues);
            }
            else
            {
                BoomValues.isWorking = false;
                excavatorControl.boomInput = 0;
            }
        }

        public void SetArmInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                ArmValues.isWorking = true;
                // With a level cylinder, the bucket transform is flattened to yaw only, and a
                // contact in front of or behind the bucket also blocks the arm. Positive input
                // checks up and forward, negative input checks down and backward.
                if (settings.usesLevelCylinder)
                {
                    ArmValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                    RearBucketValues.directionTransform.eulerAngles = new Vector3(0, RearBucketValues.directionTransform.eulerAngles.y, 0);
                     
                    if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Arm, ArmValues.directionTransform) 
                         && !IsAffectedByCollision(Vector3.forward, Joint.Bucket, RearBucketValues.directionTransform))
                        || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Arm, ArmValues.directionTransform) 
                        && !IsAffectedByCollision(-Vector3.forward, Joint.Bucket, RearBucketValues.directionTransform))
                        || (input == 0))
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
                    if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Arm, ArmValues.directionTransform)) 
                        || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Arm, ArmValues.directionTransform))
                        || (input == 0))
                    {
                        excavatorControl.armInput = input;
                    }
                    else
                    {
                        excavatorControl.armInput = 0f;
                    }
                }
            }
            else
            {
                ArmValues.isWorking = false;
                excavatorControl.armInput = 0;
            }
        }
        
        /// <summary>
        /// The bucket transform is first reset to its starting local rotation, undoing the
        /// flattening from SetArmInput, so the up and down check uses the bucket's own axes.
        /// </summary>
        public void SetBucketInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                RearBucketValues.isWorking = true;
                RearBucketValues.directionTransform.localRotation = initialBucketRotation;

                if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                    || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                    || (input == 0))
                {
                    excavatorControl.rearBucketInput = input;
                }
                else
                {
                    excavatorControl.rearBucketInput = 0f;
                }

            }
            else
            {
                RearBucketValues.isWorking = false;
                excavatorControl.rearBucketInput = 0;
            }
        }

        public void SetSideshiftInput(float input)
        {
        }

        /// <summary>
        /// No collision check applies here; opening also needs CanBucketBeOpened.
        /// </summary>
        public void SetFrontBucketInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && CanBucketBeOpened() && !isBlocked)
            {
                FrontBucketValues.isWorking = true;
                excavatorControl.frontBucketInput = input;
            }
            else
            {
                FrontBucketValues.isWorking = false;
                excavatorControl.frontBucketInput = 0;
            }
        }

        public float GetBucketInput() { return excavatorControl.rearBucketInput; }

        public float GetFrontBucketInput(){ return excavatorControl.frontBucketInput; }

        public float BucketPosition => excavatorControl.rearBucketPosition;

        public float SideshiftPosition => _sideshiftPosition;

        public float FrontBucketPosition => excavatorControl.frontBucketPosition;

        /// <summary>
        /// The front bucket input splits into two pedal values: positive input is the open pedal
        /// and the magnitude of negative input is the close pedal, e.g. -0.7 gives open 0 and close
        /// 0.7.
        /// </summary>
        public float GetOpenBucketPedal()
        {
            float tempValue = 0;
            if (excavatorControl.frontBucketInput > 0)
            {
                tempValue = excavatorControl.frontBucketInput;
            }
            return tempValue;
        }

        public float GetCloseBucketPedal()
        {
            float tempValue = 0;
            if (excavatorControl.frontBucketInput < 0)
            {
                tempValue = Mathf.Abs(excavatorControl.frontBucketInput);
            }
            return tempValue;
        }

        public Quaternion BucketLocalRotation => excavatorControl.rearBucketJoint.transform.localRotation;

        public Quaternion SideshiftLocalRotation => _sideshiftLocalRotation;

        public bool IsSideshiftWorking()
        {
            return false;
        }

        public Quaternion FrontBucketLocalRotation => excavatorControl.frontBucketJoint.transform.localRotation;

        public bool IsBucketOpeningWorking(){ return FrontBucketValues.isWorking; }

        public ShovelType ExcavatorType()
        {
            return ShovelType.FaceShovel;
        }
        
        /// <summary>
        /// Tracks block opening only when the setting asks for it; with the setting off, the bucket
        /// opens even while moving.
        /// </summary>
        private bool CanBucketBeOpened()
        {
            return !settings.areTracksBlockingBucketOpening || !tracks.AreTracksMoving();
        }
    }
}
