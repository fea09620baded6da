/*
 * Drives the left and right tracks of a hydraulic tracked vehicle controller. Each input is scaled
 * by a combined speed rate and written as zero when the engine is off or any blocker is
 * registered. The speed rate is the product of one factor per identity passed to SetSpeedRate.
 * SetVehicle must run first, because it creates the collections and looks up the controller and
 * the engine.
 */
using System.Collections.Generic;
using VehiclePhysics.Specialized;
using System;

namespace VehicleDynamics {
public class HydraulicTracks : IVehicleReliant , ITracks
{
    public float LeftTrack { get; private set; }
    public float RightTrack { get; private set; }
    public bool IsBlocked { get; private set; }

    private VPHydraulicTrackedVehicleController trackVehicleController;
    private IEngine engine;
    private List<object> blockersList;

    //tracker speed
    private Dictionary<object, float> rateModifiersDict;
    private float _speedRate = 1f;

   
    public void SetLeftTrackInput(float input){
        // Scaling happens before gating, and LeftTrack keeps the scaled value, so AreTracksMoving
        // sees the reduced speed.
        input *= _speedRate;
        LeftTrack = (IsOn() && !IsBlocked) ? input : 0f;
        trackVehicleController.leftTrackInput = LeftTrack;
    }

    public void SetRightTrackInput(float input){
        input *= _speedRate;
        RightTrack = (IsOn() && !IsBlocked) ? input : 0f;
        trackVehicleController.rightTrackInput = RightTrack;
    }

    public bool AreTracksMoving()
    {
        // Full input 1 at a rate of 0.7 gives 0.7 and counts as moving. An input of 0.6 at the
        // same rate gives 0.42 and does not.
        if (Math.Abs(LeftTrack) > 0.5f || Math.Abs(RightTrack) > 0.5f)return true;
        return false;
    }

    public void SetVehicle(Vehicle vehicle)
    {
        blockersList = new List<object>();
        rateModifiersDict = new Dictionary<object, float>();
        trackVehicleController = (VPHydraulicTrackedVehicleController)vehicle.VehicleBase;
        engine = vehicle.GetInteriorComponent<IEngine>();
    }

    private bool IsOn()
    {
        return engine.IsWorking();
    }

    public void SetBlocked(object blocker, bool isBlocked)
    {
        if (isBlocked) 
        { 
            if (!blockersList.Contains(blocker)) blockersList.Add(blocker); 
        }
        else 
        { 
            if (blockersList.Contains(blocker)) blockersList.Remove(blocker); 
        }
        if (IsBlocked != blockersList.Count > 0) IsBlocked = blockersList.Count > 0;
    }

    /// <summary>
    /// Each identity owns one factor, and a repeated call replaces it instead of stacking. The
    /// product is rebuilt from scratch: factors 0.85 and 0.7 give 0.595. The new rate only affects
    /// the next track input call.
    /// </summary>
    public void SetSpeedRate(object identity, float rate)
    {
        if (!rateModifiersDict.ContainsKey(identity)) rateModifiersDict.Add(identity, rate);
        else rateModifiersDict[identity] = rate;
        _speedRate = 1;
        foreach(float speedModifier in rateModifiersDict.Values){
            _speedRate *= speedModifier;
        }
    }
}
}
