/*
 * Extends ignition control so that any object can mark itself as blocking or not.
 */
namespace VehicleDynamics
{
    public interface IIgnitionControllerWithBlocker : IIgnitionController
    {
        void SetBlocked(object blocker, bool isBlocked);
    }
}
