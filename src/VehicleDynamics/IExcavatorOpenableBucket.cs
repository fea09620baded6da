/*
 * Excavator contract extended with sideshift and front bucket inputs, open and close bucket pedal
 * reads, the front bucket's pose, and a query for whether opening is working.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavatorOpenableBucket : IExcavator
    {
        void SetSideshiftInput(float input);
        void SetFrontBucketInput(float input);
        float GetFrontBucketInput();
        float GetOpenBucketPedal();
        float GetCloseBucketPedal();
        float FrontBucketPosition { get; }
        Quaternion FrontBucketLocalRotation { get; }
        bool IsBucketOpeningWorking();
    }
}
