/*
 * Wraps the scene's ExcavatorControl component for a backhoe with a sideshift. Joystick values
 * pass through a gate and are written into the control's input fields, while positions and joint
 * rotations are read back from the same component. A value only reaches the control when it is
 * non-zero, the engine is working, Enabled is true and no blocker is registered; otherwise that
 * channel is written as zero. SetVehicle must run before any other call, because it looks up the
 * control and the engine and creates the blocker list.
 */
using UnityEngine;
using VehiclePhysics.Specialized;
using VehicleDynamics;
using System.Collections.Generic;

namespace VehicleDynamics {
public class ExcavatorSideshiftBackhoe : IExcavatorSideshiftBackhoe,IVehicleReliant
{
    private bool _enabled = true;
    private bool _aguilonMode;
    private float _swingPosition, _boomPosition, _armPosition, _bucketPosition,_sideshiftPosition;
    private ExcavatorBackhoeSettings _settings;
    private ExcavatorControl excavatorControl;
    private IEngine _engine;
    private bool _isBlocked;
    /// <summary>
    /// Objects that currently hold the arm blocked. Each object appears at most once and is
    /// released by passing the same reference.
    /// </summary>
    private List<object> _blockersList;

    public ExcavatorSideshiftBackhoe(ExcavatorBackhoeSettings settings)
    {
        _settings = settings;
    }

    public Excavator.ShovelType ExcavatorType()
    {
        return Excavator.ShovelType.Backhoe;
    }

    public bool Enabled { get => _enabled; set => _enabled = value; }

    public void SetSwingSpeedRate(float value)
    {
    }

    public void SetBoomSpeedRate(float value)
    {
    }

    public void SetArmSpeedRate(float value)
    {
    }

    public bool AguilonMode => _aguilonMode;

    public void SetAguilonMode(bool _enable)
    {
    }

    /// <summary>
    /// Blocking a second time with the same object, or releasing an object that was never added,
    /// changes nothing. The arm stays blocked while any blocker remains: if two callers block and
    /// one releases, inputs are still zeroed.
    /// </summary>
    public void SetBlocked(object blocker, bool isBlocked)
    {
        if (isBlocked)
        {
            if (!_blockersList.Contains(blocker)) _blockersList.Add(blocker);
        }
        else
        {
            if (_blockersList.Contains(blocker)) _blockersList.Remove(blocker);
        }
        // The flag is recomputed from the list size, so the result does not depend on the order of
        // block and release calls.
        if (_isBlocked != (_blockersList.Count > 0)) _isBlocked = _blockersList.Count > 0;
    }
    public void SetOverallSpeedRate(object identity, float rate)
    {
 
    }
    public void EnableParametersEditing(bool enable)
    {
    }

    #region Inputs
    public void SetSwingInput(float input)
    {
        // Blocking does not clear a value already stored. It is zeroed on the next call of this
        // setter, so callers are expected to keep feeding inputs.
        if (input != 0 && _engine.IsWorking() && Enabled && !_isBlocked) excavatorControl.swingInput = input;
        else excavatorControl.swingInput = 0;
    }

    public void SetBoomInput(float input)
    {
        if (input != 0 && _engine.IsWorking() && Enabled && !_isBlocked) excavatorControl.boomInput = input;
        else excavatorControl.boomInput = 0;
    }

    public void SetArmInput(float input)
    { 
        // Arm input and position map onto the control's stick fields.
        if (input != 0 && _engine.IsWorking() && Enabled && !_isBlocked) excavatorControl.stickInput = input;
        else excavatorControl.stickInput = 0;
    }

    public void SetBucketInput(float input)
    {
        if (input != 0 && _engine.IsWorking() && Enabled && !_isBlocked) excavatorControl.bucketInput = input;
        else excavatorControl.bucketInput = 0;
    }
    public void SetSideshiftInput(float input)
    {
        if (input != 0 && _engine.IsWorking() && Enabled && !_isBlocked) excavatorControl.sideshiftInput = input;
        else excavatorControl.sideshiftInput = 0;
    }

    /// <summary>
    /// These getters return the gated value stored in the control, not the raw value the caller
    /// passed in.
    /// </summary>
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
        return excavatorControl.stickInput;
    }

    public float GetBucketInput()
    {
        return excavatorControl.bucketInput;
    }
    #endregion

    #region Position
    public float SwingPosition => excavatorControl.swingPosition;
    public float BoomPosition => excavatorControl.boomPosition;
    public float ArmPosition => excavatorControl.stickPosition;
    public float BucketPosition => excavatorControl.bucketPosition;
    public float SideshiftPosition => excavatorControl.sideshiftPosition;
    /// <summary>
    /// The sideshift is reported both as a local position and as a world position of its joint,
    /// plus a local rotation. The other joints only expose local rotations.
    /// </summary>
    public Vector3 SideshiftLocalPosition => excavatorControl.sideshiftJoint.transform.localPosition;
    public Vector3 SideshiftWorldPosition => excavatorControl.sideshiftJoint.transform.position;
    public Quaternion SwingLocalRotation => excavatorControl.swingJoint.transform.localRotation;
    public Quaternion BoomLocalRotation => excavatorControl.boomJoint.transform.localRotation;
    public Quaternion ArmLocalRotation => excavatorControl.stickJoint.transform.localRotation;
    public Quaternion BucketLocalRotation => excavatorControl.bucketJoint.transform.localRotation;
    public Quaternion SideshiftLocalRotation => excavatorControl.sideshiftJoint.transform.localRotation;
    #endregion

    /// <summary>
    /// These checks look only at the stored input being non-zero. A joint pushed against its limit
    /// still counts as working.
    /// </summary>
    public bool IsSwingWorking()
    {
        return excavatorControl.swingInput != 0;
    }

    public bool IsBoomWorking()
    {
        return excavatorControl.boomInput != 0;
    }

    public bool IsArmWorking()
    {
        return excavatorControl.stickInput != 0;
    }
    public bool IsBucketWorking()
    {
        return excavatorControl.bucketInput != 0;
    }
    public bool IsSideshiftWorking()
    {
        return excavatorControl.sideshiftInput != 0;
    }

    /// <summary>
    /// Creating the blocker list here means that calling SetVehicle again discards any blockers
    /// registered before.
    /// </summary>
    public void SetVehicle(Vehicle vehicle)
    {
        excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorControl>();
        _blockersList = new List<object>();
        _engine = vehicle.GetInteriorComponent<IEngine>();
    }
}
}
