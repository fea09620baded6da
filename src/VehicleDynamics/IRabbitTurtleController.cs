/*
 * Declares a two-mode switch: a query for each mode, setters for each, a toggle, and an
 * argument-less event named OnModeChanged.
 */
using System;

namespace VehicleDynamics
{
    public interface IRabbitTurtleController
    {
        bool IsTurtle { get; }
        bool IsRabbit { get; }
        event Action OnModeChanged;
        void SetRabbitMode();
        void SetTurtleMode();
        void ToggleMode();
    }
}
