/*
 * Graphs brake, accelerator and decelerator pedal telemetry as three toggleable channels. Each
 * line's color is read from the first Image under its toggle's parent, so it matches the UI
 * legend. CreateChannels fixes the positions as brake 0, accelerator 1 and decelerator 2, and the
 * handlers pass those positions to ShowChannel.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    class MaqSimPedalsGraphManager : TelemetryGraphManager
    {

        public Selectable BrakeToggle;
        public Selectable AcceleratorToggle;
        public Selectable DeceleratorToggle;

        /// <summary>
        /// Each field must hold a Toggle, because it is cast to Toggle before its listener is
        /// added.
        /// </summary>
        private void Start()
        {
            (BrakeToggle as Toggle).onValueChanged.AddListener(OnBrakeValueChanged);
            (AcceleratorToggle as Toggle).onValueChanged.AddListener(OnAcceleratorValueChanged);
            (DeceleratorToggle as Toggle).onValueChanged.AddListener(OnDeceleratorValueChanged);
        }

        private void OnDeceleratorValueChanged(bool status)
        {
            // The decelerator handler comes first in this file, but it uses index 2 because its
            // channel is added last.
            ShowChannel(2, (DeceleratorToggle as Toggle).isOn);
        }

        private void OnBrakeValueChanged(bool status)
        {
            ShowChannel(0, (BrakeToggle as Toggle).isOn);
        }
        private void OnAcceleratorValueChanged(bool status)
        {
            ShowChannel(1, (AcceleratorToggle as Toggle).isOn);
        }

        protected override void CreateChannels()
        {
            // GetComponentInChildren searches the parent and then its descendants, so the first
            // Image in that subtree sets the color.
            var color = BrakeToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.BrakePedal, false);

            color = AcceleratorToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.GasPedal, false);

            color = DeceleratorToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            // The decelerator channel uses TelemetryId.Decelerator and is added last.
            AddChannel(color, TelemetryId.Decelerator, false);
        }
    }
}
