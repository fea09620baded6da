/*
 * Contract exposing one read-only prelubrication flag.
 */
namespace VehicleDynamics
{
    public interface IHydraulicsPrelubrication
    {
        bool IsPrelubricating { get; }
    }
}
