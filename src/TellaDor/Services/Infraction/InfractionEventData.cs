/*
 * Immutable record of one infraction occurrence: which rule, its category, the running event
 * count, a locution key, the time and the points. The replay player fires each record once its
 * clock crosses Time, so Time is on that same seconds clock.
 */
namespace TellaDor.Services.Infraction
{
    public class InfractionEventData
    {
        public InfractionId Id { get; }
        public Category Category { get; }
        public int EventCount { get; }
        public string LocutionKey { get; }
        public float Time { get; }
        public int Points { get; }

        public InfractionEventData(InfractionId id, Category category, int eventCount, string locutionKey, float time, int points)
        {
            Id = id;
            Category = category;
            EventCount = eventCount;
            LocutionKey = locutionKey;
            Time = time;
            Points = points;
        }
    }
}
