/*
 * Graphs snow volume telemetry as a single blue channel, with no toggle to show or hide it.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class SnowVolumeGraphManager : TelemetryGraphManager
    {
        protected override void CreateChannels()
        {
            AddChannel(Color.blue, TelemetryId.SnowVolume, false);
        }
    }
}
