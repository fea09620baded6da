/*
 * Routes typed messages over UNet for a process that may also host the server. The constructor
 * listens when hosting, then connects its own client to the configured address and port, so
 * handlers can be registered right away. For each message type, one UNet handler is registered on
 * first use and fans out to a list of callbacks, which lets several callbacks share a type. Server
 * callbacks are kept only on the host. Client callbacks receive the body already read as T and are
 * removed through the ID that registration returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    public class NetworkMessageService : INetworkMessageService
    {
        private readonly bool _isHost;
        private readonly NetworkClient _client = new NetworkClient();
        private readonly Dictionary<NetMessageType, List<Action<NetworkMessage>>> _serverHandlers = new Dictionary<NetMessageType, List<Action<NetworkMessage>>>();
        /// <summary>
        /// Each entry pairs a callback with its ID, and the callback wraps the read into T.
        /// </summary>
        private readonly Dictionary<NetMessageType, List<(NetworkMessageID id, Action<NetworkMessage> handler)>> _clientHandlers = new Dictionary<NetMessageType, List<(NetworkMessageID, Action<NetworkMessage>)>>();

        public NetworkMessageService(IConfiguration configuration, bool isHost)
        {
            int port = configuration.GetIntValue("Network_Port");
            _isHost = isHost;
            // Listening first means the host's own client connects to a server that is already up.
            if (isHost) NetworkServer.Listen(port);
            _client.Connect(configuration.GetStrValue("Network_ServerAddress"), port);
        }

        public void RegisterServerMessageHandler(NetMessageType type, Action<NetworkMessage> handler)
        {
            // On a non-host the handler is dropped without any notice.
            if (!_isHost) return;
            if (!_serverHandlers.TryGetValue(type, out var handlers))
            {
                _serverHandlers[type] = handlers = new List<Action<NetworkMessage>>();
                // The list is captured, so later Adds reach this handler; iterating a copy keeps
                // the loop intact if a callback changes the list.
                NetworkServer.RegisterHandler((short)type, message => handlers.ToList().ForEach(h => h(message)));
            }
            handlers.Add(handler);
        }

        /// <summary>
        /// Turns the host into a relay for this type: bodies are re-sent, not handled locally.
        /// </summary>
        public void RegisterServerBroadcastOthers<T>(NetMessageType type) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(type, message =>
            {
                var received = message.ReadMessage<T>();
                // Each connection except the sender gets the message, and that includes the host's
                // own client unless that client is the sender.
                foreach (var connection in NetworkServer.connections.Where(c => c != message.conn)) connection.Send((short)type, received);
            });
        }

        public NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, Action<BaseNetMessage> handler) where T : BaseNetMessage, new()
        {
            if (!_clientHandlers.TryGetValue(type, out var handlers))
            {
                _clientHandlers[type] = handlers = new List<(NetworkMessageID, Action<NetworkMessage>)>();
                _client.RegisterHandler((short)type, message => handlers.ToList().ForEach(h => h.handler(message)));
            }
            // A new ID for each registration, so the same callback registered twice gives two
            // entries that are removed separately.
            var id = new NetworkMessageID(type);
            handlers.Add((id, message => handler(message.ReadMessage<T>())));
            return id;
        }

        public void UnRegisterClientMessageHandler(NetworkMessageID id)
        {
            // IDs match by reference, and a null ID or a type with no list does nothing. The UNet
            // handler stays registered even when its list is empty.
            if (id != null && _clientHandlers.TryGetValue(id.Type, out var handlers)) handlers.RemoveAll(h => h.id == id);
        }

        public void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message)
        {
            // Skips the connection whose id equals this service's own client connection, so its
            // own client is left out.
            foreach (var connection in NetworkServer.connections.Where(c => c.connectionId != _client.connection.connectionId)) connection.Send((short)type, message);
        }

        public void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message)
        {
            _client.Send((short)type, message);
        }
    }
}
