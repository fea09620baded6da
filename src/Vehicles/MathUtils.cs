/*
 * Maps a value linearly from one range onto another: 5 in 0–10 onto 100–200 gives 100 + 5·100/10 =
 * 150; equal fromMin and fromMax divide by zero.
 */
namespace Vehicles
{
    public static class MathUtils
    {
        public static float Scale(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }
    }
}
