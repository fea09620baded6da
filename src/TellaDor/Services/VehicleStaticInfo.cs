/*
 * Vehicle definition asset loaded from Resources. It holds the prefab to spawn, whose own
 * transform also sets the respawn pose, plus excavator settings for the dynamics, an infraction
 * filter, HUD data, and motor-vehicle dashboard settings created with defaults.
 */
using TellaDor.HUD;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services
{
    public class VehicleStaticInfo : ScriptableObject
    {
        public GameObject Prefab;
        public ExcavatorSettings ExcavatorSettings;
        public InfractionFilter InfractionFilter;
        public HUDVehicleData HudData;
        public MotorVehicleInfo MotorVehicle = new MotorVehicleInfo();
    }

    public class MotorVehicleInfo
    {
        public class Settings
        {
            public DashboardSettings.Settings DashboardSettings = new DashboardSettings.Settings();
        }

        public Settings SerializedSettings = new Settings();
    }
}
