/*
 * Graphs motorbike control telemetry as four toggleable channels with fixed colors: front brake,
 * rear brake, accelerator and clutch. Each toggle handler passes ShowChannel the position that
 * CreateChannels gives its channel.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class MotorbikePedalsGraphManager : TelemetryGraphManager
    {

        public Selectable FrontBrakeToggle;
        public Selectable BackBrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable ClutchToggle;

        /// <summary>
        /// All four fields must hold Toggle components, because each is cast to Toggle before its
        /// listener is added.
        /// </summary>
        private void Start()
        {
            (FrontBrakeToggle as Toggle).onValueChanged.AddListener(OnFrontBrakeValueChanged);
            (BackBrakeToggle as Toggle).onValueChanged.AddListener(OnBackBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (ClutchToggle as Toggle).onValueChanged.AddListener(OnClutchValueChanged);
        }

        private void OnFrontBrakeValueChanged(bool status)
        {
            ShowChannel(0, (FrontBrakeToggle as Toggle).isOn);
        }
        private void OnBackBrakeValueChanged(bool status)
        {
            // BackBrakeToggle controls channel 1, which CreateChannels fills with
            // TelemetryId.RearBrake.
            ShowChannel(1, (BackBrakeToggle as Toggle).isOn);
        }
        private void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(2, (AcceleratorToggle as Toggle).isOn);
        }
        private void OnClutchValueChanged(bool status)
        {
            ShowChannel(3, (ClutchToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // The call order sets the indices: front brake 0 in blue, rear brake 1 in red, gas 2
            // in green and clutch 3 in yellow.
            AddChannel(Color.blue, TelemetryId.FrontBrake, false);
            AddChannel(Color.red, TelemetryId.RearBrake, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.ClutchPedal, false);
        }
    }
}
