/*
 * Adds two flags: moving tracks block bucket opening, and level cylinder use.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class ExcavatorLoaderSettings : ExcavatorSettings
    {
        public bool areTracksBlockingBucketOpening = false;
        public bool usesLevelCylinder = false;
    }
}
