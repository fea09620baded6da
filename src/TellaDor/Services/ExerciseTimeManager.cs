/*
 * Measures exercise time as Time.time minus the time StartExercise was called.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public class ExerciseTimeManager
    {
        private float startTime;

        public void StartExercise()
        {
            startTime = Time.time;
        }

        public float GetCurrentTime()
        {
            // Before StartExercise runs, startTime is 0, so this returns Time.time itself.
            return Time.time - startTime;
        }
    }
}
