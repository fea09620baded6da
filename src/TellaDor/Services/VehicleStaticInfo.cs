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
    }
}
