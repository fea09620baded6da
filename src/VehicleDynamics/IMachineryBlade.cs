/*
 * Extends the lift-and-tilt wrapper contract with read-only boom and bucket positions.
 */
namespace VehicleDynamics
{
    public interface IMachineryBlade : IWheelLoaderWrapper
    {
        float BoomPosition { get; }
        float BucketPosition { get; }
    }
}
