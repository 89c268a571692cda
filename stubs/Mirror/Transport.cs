// Stand-in for Mirror's Transport and NetworkTime (Mirror is not available here). No socket
// transport is built here: the base Transport keeps its state and sends nothing; a subclass that
// moves bytes raises the On... callbacks that NetworkServer and NetworkClient set.
using System;
using System.Diagnostics;
using UnityEngine;

namespace Mirror
{
    public enum TransportError : byte { DnsResolve, Refused, Timeout, Congestion, InvalidReceive, InvalidSend, ConnectionClosed, Unexpected }

    public abstract class Transport : MonoBehaviour
    {
        public static Transport active;

        // Set by NetworkServer/NetworkClient at start; not copied by Instantiate.
        [NonSerialized] public Action OnClientConnected;
        [NonSerialized] public Action<ArraySegment<byte>, int> OnClientDataReceived;
        [NonSerialized] public Action OnClientDisconnected;
        [NonSerialized] public Action<TransportError, string> OnClientError;
        [NonSerialized] public Action<int> OnServerConnected;
        [NonSerialized] public Action<int, ArraySegment<byte>, int> OnServerDataReceived;
        [NonSerialized] public Action<int> OnServerDisconnected;
        [NonSerialized] public Action<int, TransportError, string> OnServerError;

        [NonSerialized] protected bool serverActive, clientConnected;
        [NonSerialized] protected string clientAddress;
        public virtual void ClientConnect(string address) => clientAddress = address;
        public virtual void ClientSend(ArraySegment<byte> segment, int channelId = Channels.Reliable) { }
        public virtual void ClientDisconnect() => clientConnected = false;
        public virtual void ServerStart() => serverActive = true;
        public virtual void ServerSend(int connectionId, ArraySegment<byte> segment, int channelId = Channels.Reliable) { }
        public virtual void ServerDisconnect(int connectionId) { }
        public virtual string ServerGetClientAddress(int connectionId) => "";
        public virtual void ServerStop() => serverActive = false;
    }

    public static class NetworkTime
    {
        static readonly Stopwatch stopwatch = Stopwatch.StartNew();
        public static double localTime => stopwatch.Elapsed.TotalSeconds;
    }
}
