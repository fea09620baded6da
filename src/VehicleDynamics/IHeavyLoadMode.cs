/*
 * Contract for a mode that can be switched on or off and queried.
 */
namespace VehicleDynamics
{
    public interface IHeavyLoadMode
    {
        bool IsActive { get; }
        void SetActive(bool _enable);
    }
}
