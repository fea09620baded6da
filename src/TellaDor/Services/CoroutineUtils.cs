/*
 * Turns a delay into an absolute Time.time value.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public static class CoroutineUtils
    {
        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }
    }
}
