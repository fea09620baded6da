/*
 * A message with no public fields, so its body is empty.
 */
namespace TellaDor.Services.Network.Messages
{
    public class EmptyNetMessage : BaseNetMessage
    {
    }
}
