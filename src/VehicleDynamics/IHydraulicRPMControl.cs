/*
 * Hydraulic RPM control contract: power mode and idling state, setting and reading the
 * accelerator, locking the accelerator to a given value, breakdown behaviour, and updates for idle
 * mode and RPM feedback.
 */
namespace VehicleDynamics
{
    public interface IHydraulicRPMControl
    {
        HydraulicRPMControl.Mode PowerMode { get; }
        bool IsIdling { get; }
        bool IsIdleModeActive { get; }
        void SetMode(HydraulicRPMControl.Mode newMode);
        void SetAccelerator(float value);
        float GetAccelerator();
        void SetBreakdownBehaviour(bool enable);
        void LockAcceleratorToValue(bool isLocked, float value);
        void UpdateIdlingMode(bool IdleMode);
        void UpdateHydraulicsRpmFeedback();
    }
}
