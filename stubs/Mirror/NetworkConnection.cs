// Stand-in for Mirror's NetworkConnection, NetworkConnectionToClient and NetworkConnectionToServer
// (Mirror is not available here). Messages go out as bytes: to the other side of this process when
// it is the host's local connection, else to Transport.active.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public const int LocalConnectionId = 0;

        public readonly int connectionId;
        public bool isAuthenticated;
        public object authenticationData;
        public bool isReady;
        public double lastMessageTime;
        public NetworkIdentity identity { get; internal set; }
        public readonly HashSet<NetworkIdentity> owned = new HashSet<NetworkIdentity>();

        protected NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
            lastMessageTime = NetworkTime.localTime;
        }

        /// <summary>
        /// Each message is packed and handed to SendBytes at once in its own segment. Mirror
        /// instead adds it to a per-channel batch that is flushed in the next update.
        /// </summary>
        public void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            NetworkWriter writer = new NetworkWriter();
            NetworkMessages.Pack(message, writer);
            SendBytes(writer.ToArraySegment(), channelId);
        }

        protected internal abstract void SendBytes(ArraySegment<byte> segment, int channelId);

        public abstract void Disconnect();

        public override string ToString() => $"connection({connectionId})";
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
        readonly string clientAddress;
        internal readonly bool isLocal;

        public NetworkConnectionToClient(int networkConnectionId) : this(networkConnectionId, false) { }

        internal NetworkConnectionToClient(int networkConnectionId, bool isLocal) : base(networkConnectionId)
        {
            this.isLocal = isLocal;
            clientAddress = isLocal ? "localhost" : Transport.active != null ? Transport.active.ServerGetClientAddress(networkConnectionId) : "";
        }

        protected internal override void SendBytes(ArraySegment<byte> segment, int channelId)
        {
            if (isLocal)
            {
                // As in Mirror, what the server sends to the host's own client is queued and handled in the next
                // frame, so the server-side handler that sent it (an authenticator answering, then accepting) ends first.
                byte[] copy = segment.ToArray();
                NetworkConnectionToServer target = NetworkClient.connection;
                EngineLoop.Post(() => { if (target != null && NetworkClient.connection == target) NetworkClient.OnData(new ArraySegment<byte>(copy)); });
            }
            else if (Transport.active != null) Transport.active.ServerSend(connectionId, segment, channelId);
        }

        public override void Disconnect()
        {
            isReady = false;
            if (isLocal) NetworkClient.Disconnect();
            else if (Transport.active != null) Transport.active.ServerDisconnect(connectionId);
            NetworkServer.OnDisconnected(this);
        }
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        internal readonly bool isLocal;
        readonly string serverAddress;

        internal NetworkConnectionToServer(bool isLocal, string address) : base(0)
        {
            this.isLocal = isLocal;
            serverAddress = address;
        }

        protected internal override void SendBytes(ArraySegment<byte> segment, int channelId)
        {
            if (isLocal)
            {
                if (NetworkServer.localConnection != null) NetworkServer.OnData(NetworkServer.localConnection, segment);
            }
            else if (Transport.active != null) Transport.active.ClientSend(segment, channelId);
        }

        public override void Disconnect()
        {
            isReady = false;
            NetworkClient.ready = false;
            NetworkClient.Disconnect();
        }
    }
}
