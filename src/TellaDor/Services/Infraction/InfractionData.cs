/*
 * Raw infraction entry from an exercise configuration; both ID and Points are held as text.
 */
namespace TellaDor.Services.Infraction
{
    public class InfractionData
    {
        public string ID { get; set; }
        public string Points { get; set; }
    }
}
