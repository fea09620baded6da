/*
 * Backhoe excavator contract; it adds nothing to IExcavator.
 */
namespace VehicleDynamics
{
    public interface IExcavatorBackhoe : IExcavator
    {
    }
}
