/*
 * Graphs fuel consumption in liters per hour and emissions. Each channel is added only when its
 * toggle's GameObject is active in the hierarchy at the time CreateChannels runs. Because either
 * channel can be missing, the channel count and positions vary.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LogSimConsumptionEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable FuelToggle;
        public Selectable EmissionToggle;

        private void Start()
        {
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        private void OnFuelValueChanged(bool status)
        {
            // Index 0 is the fuel channel only when that channel was added, since fuel is always
            // added first.
            ShowChannel(0, (FuelToggle as Toggle).isOn);
        }
        private void OnEmissionValueChanged(bool status)
        {
            // The emissions index is looked up by telemetry id, because it is 0 when fuel is
            // absent and 1 otherwise. FindIndex gives -1 when no emissions channel was added.
            ShowChannel(Channels.FindIndex(channel => channel.Id == TelemetryId.Emissions), (EmissionToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            if (FuelToggle.gameObject.activeInHierarchy)
            {
                AddChannel(Color.cyan, TelemetryId.FuelConsumptionLiterHour, false);
            }
            if (EmissionToggle.gameObject.activeInHierarchy)
            {
                AddChannel(Color.red, TelemetryId.Emissions, true);
            }
        }
    }
}
