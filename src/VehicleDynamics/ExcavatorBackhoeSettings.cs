/*
 * Adds nothing to the base settings; backhoes take this type.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class ExcavatorBackhoeSettings : ExcavatorSettings
    {
        
    }
}
