/*
 * Defines the short-valued message type codes and the contract of a service that routes typed
 * messages between a server and its clients. NetworkMessageID is the handle a client registration
 * returns, which is handed back later to undo that registration.
 */
using System;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    public enum NetMessageType : short
    {
        /// <summary>
        /// Values count up from 1000, so the three that follow are 1001, 1002 and 1003; the short
        /// value is what goes on the wire as the message type.
        /// </summary>
        INFRACTION_EVENT = 1000,
        INFRACTION_POINTS_EVENT,
        INFRACTION_MAXPOINTS_REQUEST,
        INFRACTION_MAXPOINTS_RESPONSE
    }

    public class NetworkMessageID
    {
        public NetMessageType Type { get; }

        public NetworkMessageID(NetMessageType type)
        {
            Type = type;
        }
    }

    public interface INetworkMessageService
    {
        void RegisterServerMessageHandler(NetMessageType type, Action<NetworkMessage> handler);
        void RegisterServerBroadcastOthers<T>(NetMessageType type) where T : BaseNetMessage, new();
        NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, Action<BaseNetMessage> handler) where T : BaseNetMessage, new();
        void UnRegisterClientMessageHandler(NetworkMessageID id);
        void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message);
        void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message);
    }
}
