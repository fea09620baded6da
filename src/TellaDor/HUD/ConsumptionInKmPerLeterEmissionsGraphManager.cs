/*
 * Does the same as the consumption graph, but with average fuel consumption and fuel consumption
 * read in kilometers per liter, next to emissions. There are three toggleable channels at fixed
 * positions: 0 average, 1 fuel, 2 emissions. The average also appears as a value in a Text field.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class ConsumptionInKmPerLeterEmissionsGraphManager : TelemetryGraphManager
    {
        public Selectable AverageFuelToggle;
        public Selectable FuelToggle;
        public Selectable EmissionToggle;

        public Text AverageFuelText;

        /// <summary>
        /// The fields must hold Toggle components, since each is cast to Toggle before its listener
        /// is added.
        /// </summary>
        private void Start()
        {
            (AverageFuelToggle as Toggle).onValueChanged.AddListener(OnAverageFuelValueChanged);
            (FuelToggle as Toggle).onValueChanged.AddListener(OnFuelValueChanged);
            (EmissionToggle as Toggle).onValueChanged.AddListener(OnEmissionValueChanged);
        }

        private void OnAverageFuelValueChanged(bool status)
        {
            ShowChannel(0, (AverageFuelToggle as Toggle).isOn);
        }
        private void OnFuelValueChanged(bool status)
        {
            ShowChannel(1, (FuelToggle as Toggle).isOn);
        }
        private void OnEmissionValueChanged(bool status)
        {
            ShowChannel(2, (EmissionToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            AddChannel(Color.blue, TelemetryId.AverageFuelConsumptionInKmPerLiter, false);
            AddChannel(Color.yellow, TelemetryId.FuelConsumptionInKmPerLiter, false);
            // Only the emissions channel passes true as the third argument.
            AddChannel(Color.red, TelemetryId.Emissions, true);
            // The text value uses the same km-per-liter id as channel 0, not the per-distance id
            // from the other consumption graph.
            AddValue(AverageFuelText, TelemetryId.AverageFuelConsumptionInKmPerLiter);
        }
    }
}
