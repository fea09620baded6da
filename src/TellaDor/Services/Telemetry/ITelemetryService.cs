/*
 * Reads and writes float telemetry values keyed by TelemetryId.
 */
namespace TellaDor.Services.Telemetry
{
    public interface ITelemetryService
    {
        float GetValue(TelemetryId id);
        void SetValue(TelemetryId id, float value);
    }
}
