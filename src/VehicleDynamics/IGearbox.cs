/*
 * Automatic gear positions and the gearbox contract; the gears carry explicit values 1 to 4, which
 * Gearbox writes to vehicle input data.
 */
namespace VehicleDynamics
{
    public enum GearboxAutomaticGear
    {
        P = 1,
        R = 2,
        N = 3,
        D = 4
    }

    public interface IGearbox
    {
        bool IsBlocked { get; }
        GearboxAutomaticGear GetAutomaticMode();
        void SetAutomaticMode(GearboxAutomaticGear gear);
        void SetBlocked(bool isBlocked);
    }
}
