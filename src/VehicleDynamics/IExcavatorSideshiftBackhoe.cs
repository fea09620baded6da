/*
 * Excavator contract extended with sideshift input, position, local rotation and a working query.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavatorSideshiftBackhoe : IExcavator
    {
        void SetSideshiftInput(float input);
        float SideshiftPosition { get; }
        Quaternion SideshiftLocalRotation { get; }
        bool IsSideshiftWorking();
    }
}
