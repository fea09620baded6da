/*
 * Marks a ripper as a lift-and-tilt wrapper and adds no members.
 */
namespace VehicleDynamics
{
    public interface IRipper : IWheelLoaderWrapper
    {
    }
}
