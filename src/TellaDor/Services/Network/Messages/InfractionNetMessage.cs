/*
 * Carries one infraction as a single struct field whose members go on the wire in declaration
 * order. AddData replaces the whole struct at once, so no member keeps an earlier value.
 */
namespace TellaDor.Services.Network.Messages
{
    public class InfractionNetMessage : BaseNetMessage
    {
        public struct InfractionNetData
        {
            public int infractionId;
            public int categoryId;
            public string locution;
            public float time;
            public int points;
        }

        public InfractionNetData Data;

        public void AddData(int infractionId, int categoryId, string locution, float time, int points)
        {
            Data = new InfractionNetData { infractionId = infractionId, categoryId = categoryId, locution = locution, time = time, points = points };
        }
    }
}
