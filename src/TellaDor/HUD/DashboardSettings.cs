/*
 * Holds the dashboard position offsets.
 */
namespace TellaDor.HUD
{
    public class DashboardSettings
    {
        public class Settings
        {
            public float OffsetPosX;
            public float OffsetPosY;
        }
    }
}
