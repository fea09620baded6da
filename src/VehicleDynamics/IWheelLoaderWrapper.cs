/*
 * Declares lift and tilt input setters, the inputs last stored, and the current lift and tilt
 * positions.
 */
namespace VehicleDynamics
{
    public interface IWheelLoaderWrapper
    {
        float LiftInput { get; }
        float TiltInput { get; }
        float LiftPosition { get; }
        float TiltPosition { get; }
        void SetLiftInput(float input);
        void SetTiltInput(float input);
    }
}
