/*
 * In-memory telemetry store. GetValue returns 0 for an id that was never set, so unset and zero
 * read the same; SetValue overwrites.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryService : ITelemetryService
    {
        private readonly Dictionary<TelemetryId, float> _values = new Dictionary<TelemetryId, float>();

        public float GetValue(TelemetryId id)
        {
            return _values.TryGetValue(id, out var value) ? value : 0f;
        }

        public void SetValue(TelemetryId id, float value)
        {
            _values[id] = value;
        }
    }
}
