// Stand-in for Mirror's NetworkClient (Mirror is not available here): the connection to the server,
// message handlers, ready state, the local player and the spawned objects the client knows. In host
// mode the client talks to the NetworkServer of this process; otherwise through Transport.active.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public enum ConnectState { None, Connecting, Connected, Disconnecting, Disconnected }

    public static class NetworkClient
    {
        public static ConnectState connectState { get; private set; } = ConnectState.None;
        public static bool active => connectState == ConnectState.Connecting || connectState == ConnectState.Connected;
        public static bool activeHost => connection != null && connection.isLocal;
        public static bool ready { get; internal set; }
        public static NetworkConnectionToServer connection { get; private set; }
        public static NetworkIdentity localPlayer { get; internal set; }
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        public static readonly Dictionary<uint, GameObject> prefabs = new Dictionary<uint, GameObject>();

        public static Action OnConnectedEvent;
        public static Action OnDisconnectedEvent;
        public static Action<TransportError, string> OnErrorEvent;

        static readonly Dictionary<ushort, Action<NetworkReader>> handlers = new Dictionary<ushort, Action<NetworkReader>>();

        public static void Connect(string address)
        {
            // Only the RpcMessage handler is registered here, unlike Mirror, whose client also
            // registers handlers for spawn, destroy, owner, entity state and time messages. A
            // remote server's spawn or destroy message therefore reaches OnData with no handler
            // and is logged as unknown.
            RegisterHandler<RpcMessage>(OnRpcMessage);
            Transport transport = Transport.active;
            connection = new NetworkConnectionToServer(false, address);
            connectState = ConnectState.Connecting;
            if (transport == null) { Debug.LogWarning("NetworkClient.Connect: no Transport is active, so nothing connects."); return; }
            transport.OnClientConnected = OnConnected;
            transport.OnClientDataReceived = (data, channel) => OnData(data);
            transport.OnClientDisconnected = OnDisconnected;
            transport.OnClientError = (error, reason) => OnErrorEvent?.Invoke(error, reason);
            transport.ClientConnect(address);
        }

        // Host mode: the client of the server running in this process.
        public static void ConnectHost()
        {
            RegisterHandler<RpcMessage>(OnRpcMessage);
            connection = new NetworkConnectionToServer(true, "localhost");
            connectState = ConnectState.Connecting;
            NetworkServer.SetLocalConnection(new NetworkConnectionToClient(NetworkConnection.LocalConnectionId, true));
        }

        internal static void OnConnected()
        {
            if (connection == null) return;
            connectState = ConnectState.Connected;
            if (OnConnectedEvent != null) OnConnectedEvent();
            else connection.isAuthenticated = true;
        }

        public static void Disconnect()
        {
            if (connectState != ConnectState.Connecting && connectState != ConnectState.Connected) return;
            connectState = ConnectState.Disconnecting;
            ready = false;
            if (activeHost)
            {
                if (NetworkServer.localConnection != null) NetworkServer.OnDisconnected(NetworkServer.localConnection);
            }
            else if (Transport.active != null) Transport.active.ClientDisconnect();
            OnDisconnected();
        }

        internal static void OnDisconnected()
        {
            if (connectState == ConnectState.Disconnected || connectState == ConnectState.None) return;
            // Each spawned object only gets its stop callbacks here, and none is destroyed. On
            // disconnect, Mirror's client destroys spawned non-scene objects and deactivates scene
            // objects.
            foreach (NetworkIdentity identity in spawned.Values.ToList())
                if (identity != null) Forget(identity);
            spawned.Clear();
            connectState = ConnectState.Disconnected;
            ready = false;
            localPlayer = null;
            OnDisconnectedEvent?.Invoke();
            connection = null;
        }

        public static void Shutdown()
        {
            Disconnect();
            handlers.Clear();
            spawned.Clear();
            connectState = ConnectState.None;
            OnConnectedEvent = OnDisconnectedEvent = null;
            OnErrorEvent = null;
        }

        /// <summary>
        /// Each segment is read as exactly one message (a 16-bit id, then its fields), with no
        /// timestamp or batch framing. Mirror's transport data arrives in timestamped batches.
        /// </summary>
        internal static void OnData(ArraySegment<byte> data)
        {
            NetworkReader reader = new NetworkReader(data);
            if (reader.Remaining < 2) { Debug.LogWarning("Invalid message from the server: too short."); return; }
            ushort id = reader.ReadUShort();
            if (handlers.TryGetValue(id, out Action<NetworkReader> handle)) handle(reader);
            else Debug.LogWarning($"NetworkClient: unknown message id: {id}. This can happen if no handler was registered for this message.");
        }

        // A [ClientRpc] from the server: the registered invoker runs on the spawned object's component.
        static void OnRpcMessage(RpcMessage message)
        {
            if (!spawned.TryGetValue(message.netId, out NetworkIdentity identity) || identity == null) { Debug.LogWarning($"Spawned object not found when handling ClientRpc message [netId={message.netId}]"); return; }
            NetworkBehaviour[] behaviours = identity.NetworkBehaviours;
            if (message.componentIndex >= behaviours.Length || !RemoteCalls.RemoteProcedureCalls.Invoke(message.functionHash, RemoteCalls.RemoteCallType.ClientRpc, new NetworkReader(message.payload), behaviours[message.componentIndex]))
                Debug.LogWarning($"Found no receiver for incoming ClientRpc [{message.functionHash}] on {identity.name}, the server and client should have the same NetworkBehaviour instances [netId={message.netId}].");
        }

        /// <summary>
        /// requireAuthentication is ignored in this stub, so the handler runs whether or not the
        /// connection is authenticated. Mirror disconnects a connection that sends such a message
        /// before it is authenticated.
        /// </summary>
        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage =>
            handlers[NetworkMessages.GetId<T>()] = reader => handler(reader.Read<T>());

        public static bool UnregisterHandler<T>() where T : struct, NetworkMessage => handlers.Remove(NetworkMessages.GetId<T>());

        public static void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (connection == null) { Debug.LogError("NetworkClient Send with no connection"); return; }
            if (connectState != ConnectState.Connected) { Debug.LogError("NetworkClient Send when not connected to a server"); return; }
            connection.Send(message, channelId);
        }

        public static bool Ready()
        {
            if (ready) { Debug.LogError("NetworkClient is already ready. It shouldn't be called twice."); return false; }
            if (connection == null) { Debug.LogError("Ready() called with invalid connection object: conn=null"); return false; }
            ready = true;
            connection.isReady = true;
            connection.Send(new ReadyMessage());
            return true;
        }

        public static bool AddPlayer()
        {
            if (connection == null) { Debug.LogError("AddPlayer requires a valid NetworkClient.connection."); return false; }
            if (!ready) { Debug.LogError("AddPlayer requires a ready NetworkClient."); return false; }
            if (connection.identity != null) { Debug.LogError("NetworkClient.AddPlayer: a PlayerController was already added. Did you call AddPlayer twice?"); return false; }
            connection.Send(new AddPlayerMessage());
            return true;
        }

        // A prefab's asset id stands for its name here (Unity's asset GUIDs are not available).
        public static void RegisterPrefab(GameObject prefab)
        {
            NetworkIdentity identity = prefab != null ? prefab.GetComponent<NetworkIdentity>() : null;
            if (identity == null) { Debug.LogError($"Could not register '{prefab}' since it contains no NetworkIdentity component"); return; }
            if (identity.assetId == 0) identity.assetId = (uint)NetworkMessages.StableHash(prefab.name);
            prefabs[identity.assetId] = prefab;
        }

        // Host mode: an object the server spawned starts on the local client as well.
        internal static void HostSpawn(NetworkIdentity identity)
        {
            if (!activeHost || identity == null || identity.netId == 0) return;
            spawned[identity.netId] = identity;
            identity.isClient = true;
            if (!identity.startedOnClient)
            {
                identity.startedOnClient = true;
                identity.ForEachBehaviour(b => b.OnStartClient());
            }
            if (identity.isLocalPlayer && !identity.startedLocalPlayer)
            {
                identity.startedLocalPlayer = true;
                connection.identity = identity;
                identity.ForEachBehaviour(b => b.OnStartLocalPlayer());
            }
            if (identity.connectionToClient != null && identity.connectionToClient == NetworkServer.localConnection) identity.SetOwned(true);
        }

        internal static void Forget(NetworkIdentity identity)
        {
            if (identity.startedLocalPlayer)
            {
                identity.startedLocalPlayer = false;
                identity.ForEachBehaviour(b => b.OnStopLocalPlayer());
            }
            identity.SetOwned(false);
            if (identity.startedOnClient)
            {
                identity.startedOnClient = false;
                identity.ForEachBehaviour(b => b.OnStopClient());
            }
            identity.isClient = false;
            if (spawned.TryGetValue(identity.netId, out NetworkIdentity known) && ReferenceEquals(known, identity)) spawned.Remove(identity.netId);
            if (ReferenceEquals(localPlayer, identity)) localPlayer = null;
            if (connection != null && ReferenceEquals(connection.identity, identity)) connection.identity = null;
        }
    }
}
