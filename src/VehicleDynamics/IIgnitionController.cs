/*
 * Ignition key states Off -1, Contact 0 and Ignite 1, and a contract for setting the key that also
 * exposes a blocked flag.
 */
namespace VehicleDynamics
{
    public enum IgnitionState
    {
        Off = -1,
        Contact = 0,
        Ignite = 1
    }

    public interface IIgnitionController
    {
        IgnitionState KeyStatus { get; }
        bool IsBlocked { get; }
        void SetKeyStatus(IgnitionState keyStatus);
    }
}
