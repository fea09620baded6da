/*
 * Declares left and right stabilizer input setters and their current inputs, a position ratio and
 * a Vector3 position for each side, and a query for whether any is moving.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IStabilizers
    {
        float LeftInput { get; }
        float RightInput { get; }
        float LeftPositionRatio { get; }
        float RightPositionRatio { get; }
        Vector3 LeftPosition { get; }
        Vector3 RightPosition { get; }
        void SetLeftInput(float input);
        void SetRightInput(float input);
        bool IsMoving();
    }
}
