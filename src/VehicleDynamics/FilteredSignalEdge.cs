/*
 * Debounces a boolean. The filtered value rises once the raw value has held true for timeToHigh
 * seconds and falls once it has held false for timeToLow. Only rises raise OnHigh.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class FilteredSignalEdge
    {
        public event Action OnHigh;

        public bool RawSignal { get; private set; }
        public bool FilteredSignal { get; private set; }

        private readonly float timeToHigh;
        private readonly float timeToLow;
        private float timeInState;

        public FilteredSignalEdge(float timeToHigh, float timeToLow)
        {
            this.timeToHigh = timeToHigh;
            this.timeToLow = timeToLow;
        }

        public void Update(bool rawSignal)
        {
            // The timer restarts on a change, but this frame's delta still counts. With timeToHigh
            // 0.5 and 0.25 s frames, the value rises on the second true frame.
            if (rawSignal != RawSignal) timeInState = 0;
            RawSignal = rawSignal;
            timeInState += Time.deltaTime;

            if (RawSignal && !FilteredSignal && timeInState >= timeToHigh)
            {
                FilteredSignal = true;
                OnHigh?.Invoke();
            }
            else if (!RawSignal && FilteredSignal && timeInState >= timeToLow)
            {
                FilteredSignal = false;
            }
        }
    }
}
