/*
 * Graphs car pedal telemetry as three colored channels: brake in red, accelerator in green and
 * clutch in yellow. Each channel has a UI toggle that shows or hides its line. CreateChannels
 * fixes each channel's position, and each toggle handler passes that same position to ShowChannel.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class CarPedalsGraphManager : TelemetryGraphManager
    {

        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;

        /// <summary>
        /// Each pedal field must hold a Toggle, because it is cast to Toggle before its
        /// onValueChanged listener is added.
        /// </summary>
        private void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (ClutchToggle as Toggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        private void OnBrakeValueChanged(bool status)
        {
            // The handler reads isOn from the toggle instead of using the event argument, so the
            // channel follows the toggle's current state.
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }
        private void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }
        private void OnClutchValueChanged(bool status)
        {
            ShowChannel(2, (ClutchToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // The order of these calls sets the indices the handlers use: brake 0, gas 1, clutch
            // 2.
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
