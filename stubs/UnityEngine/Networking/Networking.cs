// Stand-in for the Unity engine's UNet: an in-memory loopback between one server and its clients in this process
// (host mode, no sockets). A client connects to the server listening on the port it names; messages are handed
// over as they are sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class MessageBase
    {
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkConnection
    {
        internal NetworkPeer receiver;
        internal NetworkConnection peer;

        public int connectionId { get; internal set; }

        public void Send(short msgType, MessageBase msg) => receiver.Receive(peer, msgType, msg);
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        internal MessageBase message;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase => (TMsg)message;
    }

    public abstract class NetworkPeer
    {
        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

        internal void Receive(NetworkConnection from, short msgType, MessageBase msg)
        {
            if (handlers.TryGetValue(msgType, out var handler)) handler(new NetworkMessage { msgType = msgType, conn = from, message = msg });
        }
    }

    public class NetworkServer : NetworkPeer
    {
        internal static readonly Dictionary<int, NetworkServer> Listening = new Dictionary<int, NetworkServer>();

        public List<NetworkConnection> connections { get; } = new List<NetworkConnection>();

        public void Listen(int port)
        {
            if (Listening.ContainsKey(port)) throw new InvalidOperationException($"port {port} is in use");
            Listening[port] = this;
        }

        internal NetworkConnection Accept(NetworkClient client)
        {
            var serverSide = new NetworkConnection { connectionId = connections.Count + 1, receiver = client };
            var clientSide = new NetworkConnection { connectionId = serverSide.connectionId, receiver = this, peer = serverSide };
            serverSide.peer = clientSide;
            connections.Add(serverSide);
            return clientSide;
        }
    }

    public class NetworkClient : NetworkPeer
    {
        public NetworkConnection connection { get; private set; }

        public void Connect(string serverIp, int serverPort)
        {
            if (serverIp != "localhost" && serverIp != "127.0.0.1") throw new InvalidOperationException($"{serverIp} is not this machine");
            if (!NetworkServer.Listening.TryGetValue(serverPort, out var server)) throw new InvalidOperationException($"no server listens on port {serverPort}");
            connection = server.Accept(this);
        }

        public void Send(short msgType, MessageBase msg) => connection.Send(msgType, msg);
    }
}
