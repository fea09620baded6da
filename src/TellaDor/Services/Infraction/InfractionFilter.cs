/*
 * Asset listing which infraction IDs apply; vehicle and scenery settings each reference one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public class InfractionFilter : ScriptableObject
    {
        public List<InfractionId> ApplicableInfractions { get; set; } = new List<InfractionId>();
    }
}
