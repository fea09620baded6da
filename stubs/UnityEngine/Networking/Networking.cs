// Stand-in for the Unity engine's UNet: an in-memory loopback between the one server of this process and its clients
// (host mode, no sockets). A client connects to the server listening on the port it names; each message is serialized
// when sent and read from its bytes by the receiver. A message writes what UNet's weaver writes for it: its public
// fields in order, a struct field by field.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

namespace UnityEngine.Networking
{
    public class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) => Write(writer, this);

        public virtual void Deserialize(NetworkReader reader) => Read(reader, this);

        private static IEnumerable<FieldInfo> Fields(object target) => target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        private static void Write(NetworkWriter writer, object target)
        {
            foreach (var field in Fields(target))
            {
                var value = field.GetValue(target);
                if (field.FieldType == typeof(int)) writer.Write((int)value);
                else if (field.FieldType == typeof(float)) writer.Write((float)value);
                else if (field.FieldType == typeof(bool)) writer.Write((bool)value);
                else if (field.FieldType == typeof(string)) writer.Write((string)value);
                else Write(writer, value);
            }
        }

        private static object Read(NetworkReader reader, object target)
        {
            foreach (var field in Fields(target))
            {
                var type = field.FieldType;
                field.SetValue(target, type == typeof(int) ? reader.ReadInt32() : type == typeof(float) ? reader.ReadSingle()
                    : type == typeof(bool) ? reader.ReadBoolean() : type == typeof(string) ? reader.ReadString() : Read(reader, Activator.CreateInstance(type)));
            }
            return target;
        }
    }

    public class NetworkWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public NetworkWriter()
        {
            writer = new BinaryWriter(stream);
        }

        public void Write(int value) => writer.Write(value);
        public void Write(float value) => writer.Write(value);
        public void Write(bool value) => writer.Write(value);
        public void Write(string value) => writer.Write(value ?? "");

        public byte[] ToArray() => stream.ToArray();
    }

    public class NetworkReader
    {
        private readonly BinaryReader reader;

        public NetworkReader(byte[] buffer)
        {
            reader = new BinaryReader(new MemoryStream(buffer));
        }

        public int ReadInt32() => reader.ReadInt32();
        public float ReadSingle() => reader.ReadSingle();
        public bool ReadBoolean() => reader.ReadBoolean();
        public string ReadString() => reader.ReadString();
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkConnection
    {
        internal MessageHandlers receiver;
        internal NetworkConnection peer;

        public int connectionId { get; internal set; }

        public bool Send(short msgType, MessageBase msg)
        {
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            // Delivery is synchronous: the receiver's handler runs inside Send, whereas UNet
            // queues the bytes and handles them in a later update.
            receiver.Receive(peer, msgType, writer.ToArray());
            return true;
        }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    internal class MessageHandlers
    {
        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public void Register(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

        public void Clear() => handlers.Clear();

        public void Receive(NetworkConnection from, short msgType, byte[] body)
        {
            // A type with no handler is dropped silently here, while UNet logs an error for an
            // unknown message id.
            if (handlers.TryGetValue(msgType, out var handler)) handler(new NetworkMessage { msgType = msgType, conn = from, reader = new NetworkReader(body) });
        }
    }

    public sealed class NetworkServer
    {
        private static readonly MessageHandlers handlers = new MessageHandlers();
        private static readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();
        private static int? listenPort;

        private NetworkServer()
        {
        }

        public static ReadOnlyCollection<NetworkConnection> connections => connectionList.AsReadOnly();

        public static bool Listen(int serverPort)
        {
            if (listenPort != null) throw new InvalidOperationException($"the server already listens on port {listenPort}");
            listenPort = serverPort;
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers.Register(msgType, handler);

        internal static NetworkConnection Accept(MessageHandlers client, int serverPort)
        {
            if (serverPort != listenPort) throw new InvalidOperationException($"no server listens on port {serverPort}");
            var serverSide = new NetworkConnection { connectionId = connectionList.Count + 1, receiver = client };
            var clientSide = new NetworkConnection { connectionId = serverSide.connectionId, receiver = handlers, peer = serverSide };
            serverSide.peer = clientSide;
            connectionList.Add(serverSide);
            return clientSide;
        }

        internal static void Shutdown()
        {
            handlers.Clear();
            connectionList.Clear();
            listenPort = null;
        }
    }

    public class NetworkClient
    {
        private readonly MessageHandlers handlers = new MessageHandlers();

        public NetworkConnection connection { get; private set; }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers.Register(msgType, handler);

        public void Connect(string serverIp, int serverPort)
        {
            if (serverIp != "localhost" && serverIp != "127.0.0.1") throw new InvalidOperationException($"{serverIp} is not this machine");
            connection = NetworkServer.Accept(handlers, serverPort);
        }

        public bool Send(short msgType, MessageBase msg) => connection.Send(msgType, msg);
    }
}
