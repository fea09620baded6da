/*
 * Reads from the vehicle data bus whether the engine is working, and turns a float into a scaled
 * integer.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public static class Utils
    {
        public static bool IsEngineWorking(VehicleBase vehicleBase)
        {
            return vehicleBase.data.Get(Channel.Vehicle, VehicleData.EngineWorking) != 0;
        }

        public static int Float2ODBII(float value, int scale)
        {
            // The cast truncates toward zero, so 0.25 with scale 10000 gives 2500.
            return (int)(value * scale);
        }
    }
}
