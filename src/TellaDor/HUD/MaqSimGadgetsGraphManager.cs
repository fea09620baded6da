/*
 * Graphs eight implement telemetry channels: WL boom and bucket, BHL boom and bucket, load
 * percent, ripper lift, and BDZ boom and bucket. Each channel has its own toggle. A channel's
 * color comes from the first Image found under its toggle's parent, so the line color follows the
 * UI legend instead of being fixed in code. CreateChannels adds the channels in a fixed order, and
 * each handler uses that position as its ShowChannel index.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class MaqSimGadgetsGraphManager : TelemetryGraphManager
    {
        public Selectable WLBoomPositionToggle;
        public Selectable WLBucketPositionToggle;

        public Selectable BHLBoomPositionToggle;
        public Selectable BHLBucketPositionToggle;

        public Selectable LoadPercentToggle;
        public Selectable RipperLiftToggle;

        public Selectable BDZBoomPositionToggle;
        public Selectable BDZBucketToggle;

        /// <summary>
        /// All eight fields must hold Toggle components, because each is cast to Toggle before its
        /// listener is added.
        /// </summary>
        private void Start()
        {
            (WLBoomPositionToggle as Toggle).onValueChanged.AddListener(OnWLBoomValueChanged);
            (WLBucketPositionToggle as Toggle).onValueChanged.AddListener(OnWLBucketValueChanged);

            (BHLBoomPositionToggle as Toggle).onValueChanged.AddListener(OnBHLBoomValueChanged);
            (BHLBucketPositionToggle as Toggle).onValueChanged.AddListener(OnBHLBucketValueChanged);

            (LoadPercentToggle as Toggle).onValueChanged.AddListener(OnLoadPercentValueChanged);
            (RipperLiftToggle as Toggle).onValueChanged.AddListener(OnRipperLiftValueChanged);

            (BDZBoomPositionToggle as Toggle).onValueChanged.AddListener(OnBDZBoomValueChanged);
            (BDZBucketToggle as Toggle).onValueChanged.AddListener(OnBDZBucketValueChanged);
        }

        protected override void CreateChannels()
        {
            // GetComponentInChildren looks at the parent first and then its descendants, and the
            // first Image it finds gives the color. Changing the legend hierarchy can therefore
            // change which color is used.
            var color = WLBoomPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.WLBoomPosition, false);

            color = WLBucketPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.WLBucketPosition, false);

            color = BHLBoomPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            // The BHL toggles feed the BLBoomPosition and BLBucketPosition telemetry ids.
            AddChannel(color, TelemetryId.BLBoomPosition, false);

            color = BHLBucketPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.BLBucketPosition, false);

            color = LoadPercentToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            // Load percent is the only channel here that passes true as the third argument.
            AddChannel(color, TelemetryId.CurrentLoadingPercent, true);

            color = RipperLiftToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            // From here on the channel positions are ripper lift 5, BDZ boom 6 and BDZ bucket 7.
            AddChannel(color, TelemetryId.RipperLift, false);

            color = BDZBoomPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.BDZBoomPosition, false);

            color = BDZBucketToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(color, TelemetryId.BDZBucketPosition, false);
        }

        private void OnWLBoomValueChanged(bool status)
        {
            // The index order is 0 WL boom, 1 WL bucket, 2 BHL boom, 3 BHL bucket and 4 load
            // percent, matching the order of the AddChannel calls.
            ShowChannel(0, (WLBoomPositionToggle as Toggle).isOn);
        }
        private void OnWLBucketValueChanged(bool status)
        {
            ShowChannel(1, (WLBucketPositionToggle as Toggle).isOn);
        }
        
        private void OnBHLBoomValueChanged(bool status)
        {
            ShowChannel(2, (BHLBoomPositionToggle as Toggle).isOn);
        }
        private void OnBHLBucketValueChanged(bool status)
        {
            ShowChannel(3, (BHLBucketPositionToggle as Toggle).isOn);
        }

        private void OnLoadPercentValueChanged(bool status)
        {
            ShowChannel(4, (LoadPercentToggle as Toggle).isOn);
        }

        /// <summary>
        /// These handlers are listed out of order, but their indices 7, 6 and 5 follow the
        /// AddChannel order, not their place in this file.
        /// </summary>
        private void OnBDZBucketValueChanged(bool status)
        {
            ShowChannel(7, (BDZBucketToggle as Toggle).isOn);
        }
        private void OnBDZBoomValueChanged(bool status)
        {
            ShowChannel(6, (BDZBoomPositionToggle as Toggle).isOn);
        }
        private void OnRipperLiftValueChanged(bool status)
        {
            ShowChannel(5, (RipperLiftToggle as Toggle).isOn);
        }
    }
}
