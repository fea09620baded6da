/*
 * Replays recorded infraction events against its own clock, which advances by frame time.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayInfractionPlayer : MonoBehaviour
    {
        public List<InfractionEventData> InfractionEventDataList = new List<InfractionEventData>();
        public float ReplayTime;
        public event Action<InfractionEventData> OnAnyInfraction;

        private void Update()
        {
            float previousTime = ReplayTime;
            ReplayTime += Time.deltaTime;
            foreach (var infraction in InfractionEventDataList)
            {
                // Each event fires when its Time lies in the window (previous, current]. A frame
                // that moves the clock from 1.0 to 1.5 fires events at 1.2 and 1.5, but not one at
                // 1.0, which the prior frame fired.
                if (infraction.Time > previousTime && infraction.Time <= ReplayTime) OnAnyInfraction?.Invoke(infraction);
            }
        }
    }
}
