/*
 * Infraction categories and IDs. The IDs carry explicit, non-contiguous integer values, so any
 * stored or cast integer must match them exactly.
 */
namespace TellaDor.Services.Infraction
{
    public enum Category
    {
        Security,
        Efficiency
    }

    public enum InfractionId
    {
        WrongGearShift = 12,
        GeneralCollision = 32,
        CollisionWithVehicle = 33,
        CollisionWithPedestrian = 36,
        CollisionWithBuilding = 37,
        CollisionWithLoad = 38,
        WrongIgnition = 45,
        CollisionWithMachine = 317
    }
}
