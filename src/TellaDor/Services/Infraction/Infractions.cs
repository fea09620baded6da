/*
 * Component holding the enabled infraction IDs and a type count. Initialize clears the list and
 * zeroes the count; AddInfractionEnabled appends without checking for duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public class Infractions : MonoBehaviour
    {
        public int InfractionsTypeCount;
        public List<InfractionId> EnabledInfractions = new List<InfractionId>();

        public void Initialize()
        {
            InfractionsTypeCount = 0;
            EnabledInfractions.Clear();
        }

        public void AddInfractionEnabled(InfractionId id)
        {
            EnabledInfractions.Add(id);
        }
    }
}
