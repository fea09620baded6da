/*
 * Replays recorded point totals keyed by time, advancing its clock by frame time on each Update.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayInfractionPointsPlayer : MonoBehaviour
    {
        public List<KeyValuePair<float, InfractionPointsData>> RecordedPoints = new List<KeyValuePair<float, InfractionPointsData>>();
        public float ReplayTime;
        public event Action<InfractionPointsData> OnInfractionPoints;

        private void Update()
        {
            float previousTime = ReplayTime;
            ReplayTime += Time.deltaTime;
            foreach (var points in RecordedPoints)
            {
                // Uses the same half-open window as the event player. Entries sharing a key all
                // fire, in list order, and one long frame can fire several entries.
                if (points.Key > previousTime && points.Key <= ReplayTime) OnInfractionPoints?.Invoke(points.Value);
            }
        }
    }
}
