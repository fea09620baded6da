/*
 * Scenery settings object carrying the infraction filter for that scenery.
 */
using TellaDor.Services.Infraction;

namespace TellaDor.Services.SceneryService
{
    public class BasicScenerySetting
    {
        public InfractionFilter InfractionFilter { get; set; }
    }
}
