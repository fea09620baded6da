/*
 * Graphs brake, gas and inching pedal telemetry as three channels with fixed colors, and each has
 * a toggle that shows or hides its line. Each handler passes ShowChannel the position its pedal
 * takes in CreateChannels.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LogSimPedalsGraphManager : TelemetryGraphManager
    {

        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable InchingPedalToggle;

        /// <summary>
        /// Each field must hold a Toggle, because it is cast to Toggle before its listener is
        /// added.
        /// </summary>
        private void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (InchingPedalToggle as Toggle).onValueChanged.AddListener(OnInchingValueChanged);
        }

        private void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }
        private void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }
        private void OnInchingValueChanged(bool status)
        {
            ShowChannel(2, (InchingPedalToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // The call order gives brake 0, gas 1 and inching 2, which are the indices the three
            // handlers use.
            AddChannel(Color.red, TelemetryId.BrakePedal, false);
            AddChannel(Color.green, TelemetryId.GasPedal, false);
            AddChannel(Color.yellow, TelemetryId.InchingPedal, false);
        }
    }
}
