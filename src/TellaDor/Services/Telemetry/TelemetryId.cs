/*
 * Telemetry channel identifiers. The values are implicit, starting at 0 in declaration order, so
 * inserting or reordering members changes the integer behind every later one.
 */
namespace TellaDor.Services.Telemetry
{
    public enum TelemetryId
    {
        BrakePedal,
        GasPedal,
        ClutchPedal,
        InchingPedal,
        Decelerator,
        FrontBrake,
        RearBrake,
        AverageFuelConsumption,
        FuelConsumption,
        FuelConsumptionLiterHour,
        AverageFuelConsumptionInKmPerLiter,
        FuelConsumptionInKmPerLiter,
        Emissions,
        WLBoomPosition,
        WLBucketPosition,
        BLBoomPosition,
        BLBucketPosition,
        CurrentLoadingPercent,
        RipperLift,
        BDZBoomPosition,
        BDZBucketPosition,
        SnowVolume
    }
}
