/*
 * Base for telemetry graph panels. Awake calls CreateChannels so a subclass can register channels
 * and text fields. Each Update then appends the current telemetry value to every channel, visible
 * or not, and rewrites each registered text field.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    public abstract class TelemetryGraphManager : MonoBehaviour
    {
        public class Channel
        {
            public Color Color;
            public TelemetryId Id;
            public bool SecondaryAxis;
            public bool Visible = true;
            public List<float> Samples = new List<float>();
        }

        /// <summary>
        /// Rolling window per channel: when the 601st sample arrives, the oldest is dropped. At 60
        /// frames per second that covers ten seconds.
        /// </summary>
        public const int MaxSamples = 600;

        [Inject]
        private ITelemetryService _telemetry;

        public List<Channel> Channels { get; } = new List<Channel>();
        private readonly List<(Text text, TelemetryId id)> _values = new List<(Text, TelemetryId)>();

        protected abstract void CreateChannels();

        protected void AddChannel(Color color, TelemetryId id, bool secondaryAxis)
        {
            Channels.Add(new Channel { Color = color, Id = id, SecondaryAxis = secondaryAxis });
        }

        protected void AddValue(Text text, TelemetryId id)
        {
            _values.Add((text, id));
        }

        /// <summary>
        /// The index follows the order of AddChannel calls; an index out of range throws.
        /// </summary>
        protected void ShowChannel(int index, bool show)
        {
            Channels[index].Visible = show;
        }

        private void Awake()
        {
            CreateChannels();
        }

        private void Update()
        {
            foreach (var channel in Channels)
            {
                channel.Samples.Add(_telemetry.GetValue(channel.Id));
                if (channel.Samples.Count > MaxSamples) channel.Samples.RemoveAt(0);
            }
            foreach (var (text, id) in _values)
            {
                // Formats to one decimal with the invariant culture, so 3.26 shows as 3.3 with a
                // dot separator in any locale.
                text.text = _telemetry.GetValue(id).ToString("F1", CultureInfo.InvariantCulture);
            }
        }
    }
}
