/*
 * Contract for one infraction rule: identity, category, adjustable points, a count of events and
 * an event raised for each infraction.
 */
using System;

namespace TellaDor.Services.Infraction
{
    public interface IInfraction
    {
        InfractionId infractionId { get; }
        Category Category { get; }
        int Points { get; set; }
        int EventCount { get; }
        event Action<IInfraction> OnInfraction;
        void Init();
        void Dispose();
        bool IsInfringing();
    }
}
