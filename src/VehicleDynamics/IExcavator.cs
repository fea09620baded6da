/*
 * Excavator control contract over swing, boom, arm and bucket. Each joint has an input setter and
 * getter, a position, a local rotation and a working query. Speed-rate setters and mode, block and
 * enable switches complete the contract.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavator : IVehicleReliant
    {
        bool Enabled { get; set; }
        bool AguilonMode { get; }
        Excavator.ShovelType ExcavatorType();
        void SetSwingSpeedRate(float value);
        void SetBoomSpeedRate(float value);
        void SetArmSpeedRate(float value);
        void SetAguilonMode(bool _enable);
        /// <summary>
        /// Blocking and the overall speed rate each take an owner object alongside the value.
        /// </summary>
        void SetBlocked(object blocker, bool isBlocked);
        void SetOverallSpeedRate(object identity, float rate);
        void EnableParametersEditing(bool enable);
        void SetSwingInput(float input);
        void SetBoomInput(float input);
        void SetArmInput(float input);
        void SetBucketInput(float input);
        float GetSwingInput();
        float GetBoomInput();
        float GetArmInput();
        float GetBucketInput();
        float SwingPosition { get; }
        float BoomPosition { get; }
        float ArmPosition { get; }
        float BucketPosition { get; }
        Quaternion SwingLocalRotation { get; }
        Quaternion BoomLocalRotation { get; }
        Quaternion ArmLocalRotation { get; }
        Quaternion BucketLocalRotation { get; }
        bool IsSwingWorking();
        bool IsBoomWorking();
        bool IsArmWorking();
        bool IsBucketWorking();
    }
}
