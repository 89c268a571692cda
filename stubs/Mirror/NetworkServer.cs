// Stand-in for Mirror's NetworkServer (Mirror is not available here): connections, message
// handlers, spawned objects and players. The host's own client is served in this process; other
// clients come and go through Transport.active.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static bool active { get; private set; }
        public static bool activeHost => active && localConnection != null;
        public static int maxConnections;
        public static bool dontListen;
        public static NetworkConnectionToClient localConnection { get; private set; }
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        public static Action<NetworkConnectionToClient> OnConnectedEvent;
        public static Action<NetworkConnectionToClient> OnDisconnectedEvent;
        public static Action<NetworkConnectionToClient, TransportError, string> OnErrorEvent;

        static readonly Dictionary<ushort, (bool requireAuthentication, Action<NetworkConnectionToClient, NetworkReader> handle)> handlers =
            new Dictionary<ushort, (bool, Action<NetworkConnectionToClient, NetworkReader>)>();
        static uint nextNetworkId = 1;

        public static void Listen(int maxConns)
        {
            if (active) return;
            maxConnections = maxConns;
            // This stub registers only a ReadyMessage handler here, unlike Mirror's Listen, which
            // also registers server handlers such as those for commands and pings, so in this stub
            // those messages hit the unknown-id branch of OnData and disconnect the sender.
            RegisterHandler<ReadyMessage>((conn, msg) => SetClientReady(conn));
            Transport transport = Transport.active;
            if (!dontListen && transport != null)
            {
                transport.OnServerConnected = id => OnConnected(new NetworkConnectionToClient(id));
                transport.OnServerDataReceived = (id, data, channel) => { if (connections.TryGetValue(id, out NetworkConnectionToClient conn)) OnData(conn, data); };
                transport.OnServerDisconnected = id => { if (connections.TryGetValue(id, out NetworkConnectionToClient conn)) OnDisconnected(conn); };
                transport.OnServerError = (id, error, reason) => { if (connections.TryGetValue(id, out NetworkConnectionToClient conn)) OnErrorEvent?.Invoke(conn, error, reason); };
                transport.ServerStart();
            }
            active = true;
        }

        public static void Shutdown()
        {
            if (active)
            {
                foreach (NetworkConnectionToClient conn in connections.Values.ToList()) conn.Disconnect();
                if (!dontListen && Transport.active != null) Transport.active.ServerStop();
            }
            foreach (NetworkIdentity identity in spawned.Values.ToList())
            {
                if (identity == null) continue;
                Forget(identity);
                if (identity.isSceneObject) identity.ClearState();
                else UnityEngine.Object.Destroy(identity.gameObject);
            }
            spawned.Clear();
            connections.Clear();
            handlers.Clear();
            localConnection = null;
            active = false;
            dontListen = false;
            nextNetworkId = 1;
            OnConnectedEvent = OnDisconnectedEvent = null;
            OnErrorEvent = null;
        }

        public static void RegisterHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage =>
            handlers[NetworkMessages.GetId<T>()] = (requireAuthentication, (conn, reader) => handler(conn, reader.Read<T>()));

        public static void UnregisterHandler<T>() where T : struct, NetworkMessage => handlers.Remove(NetworkMessages.GetId<T>());

        internal static void SetLocalConnection(NetworkConnectionToClient conn)
        {
            if (localConnection != null) { Debug.LogError("Local connection already exists"); return; }
            localConnection = conn;
        }

        internal static void OnConnected(NetworkConnectionToClient conn)
        {
            // Mirror refuses a transport connection whose id is 0, because it keeps that id for
            // the host's local connection; this stub has no such check.
            if (connections.ContainsKey(conn.connectionId) || (!conn.isLocal && connections.Count >= maxConnections))
            {
                if (!conn.isLocal && Transport.active != null) Transport.active.ServerDisconnect(conn.connectionId);
                return;
            }
            connections.Add(conn.connectionId, conn);
            if (OnConnectedEvent != null) OnConnectedEvent(conn);
            else conn.isAuthenticated = true;
        }

        internal static void OnDisconnected(NetworkConnectionToClient conn)
        {
            if (!connections.TryGetValue(conn.connectionId, out NetworkConnectionToClient known) || known != conn) return;
            connections.Remove(conn.connectionId);
            if (OnDisconnectedEvent != null) OnDisconnectedEvent(conn);
            else DestroyPlayerForConnection(conn);
            if (conn == localConnection) localConnection = null;
        }

        /// <summary>
        /// This stub reads each transport packet as exactly one message, a ushort id followed by
        /// its payload, whereas Mirror packs messages into timestamped batches and unpacks several
        /// of them from one packet.
        /// </summary>
        internal static void OnData(NetworkConnectionToClient conn, ArraySegment<byte> data)
        {
            NetworkReader reader = new NetworkReader(data);
            if (reader.Remaining < 2) { Debug.LogWarning($"Invalid message from {conn}: too short."); conn.Disconnect(); return; }
            ushort id = reader.ReadUShort();
            if (!handlers.TryGetValue(id, out var handler)) { Debug.LogWarning($"Unknown message id: {id} for connection: {conn}."); conn.Disconnect(); return; }
            if (handler.requireAuthentication && !conn.isAuthenticated) { Debug.LogWarning($"Disconnecting connection: {conn}. It sent an authenticated message before it was authenticated."); conn.Disconnect(); return; }
            conn.lastMessageTime = NetworkTime.localTime;
            handler.handle(conn, reader);
        }

        public static void SetClientReady(NetworkConnectionToClient conn)
        {
            conn.isReady = true;
            // Only the host's own client is sent spawns here; Mirror's SetClientReady also sends
            // the spawned objects to a ready remote client, which this stub never does.
            if (conn.isLocal)
                foreach (NetworkIdentity identity in spawned.Values.ToList()) NetworkClient.HostSpawn(identity);
        }

        // Spawns the scene's networked objects that are not spawned yet.
        public static bool SpawnObjects()
        {
            if (!active) return false;
            // FindObjectsOfType returns only active objects, so an inactive scene object stays
            // unspawned in this stub, whereas Mirror's SpawnObjects also finds inactive scene
            // objects, activates them and spawns them.
            foreach (NetworkIdentity identity in UnityEngine.Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (identity.netId != 0) continue;
                identity.isSceneObject = true;
                Spawn(identity.gameObject);
            }
            return true;
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (!active) { Debug.LogError($"SpawnObject for {obj}, NetworkServer is not active. Cannot spawn objects without an active server."); return; }
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (identity == null) { Debug.LogError($"SpawnObject {obj} has no NetworkIdentity. Please add a NetworkIdentity to {obj}"); return; }
            if (identity.netId != 0 && spawned.ContainsKey(identity.netId)) { Debug.LogWarning($"{identity} with netId={identity.netId} was already spawned."); return; }
            identity.netId = nextNetworkId++;
            identity.isServer = true;
            if (ownerConnection is NetworkConnectionToClient owner)
            {
                identity.connectionToClient = owner;
                owner.owned.Add(identity);
            }
            spawned[identity.netId] = identity;
            identity.ForEachBehaviour(b => b.OnStartServer());
            if (localConnection != null && localConnection.isReady) NetworkClient.HostSpawn(identity);
        }

        // Stops the object's server (and host client) side and forgets it; the GameObject stays.
        internal static void Forget(NetworkIdentity identity)
        {
            if (identity.isClient) NetworkClient.Forget(identity);
            if (identity.isServer)
            {
                identity.ForEachBehaviour(b => b.OnStopServer());
                identity.isServer = false;
            }
            if (spawned.TryGetValue(identity.netId, out NetworkIdentity known) && known == identity) spawned.Remove(identity.netId);
            NetworkConnectionToClient owner = identity.connectionToClient;
            if (owner != null)
            {
                owner.owned.Remove(identity);
                if (owner.identity == identity) owner.identity = null;
            }
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null && identity.netId != 0)
            {
                Forget(identity);
                if (identity.isSceneObject) { identity.ClearState(); obj.SetActive(false); return; }
                identity.netId = 0;
            }
            UnityEngine.Object.Destroy(obj);
        }

        public static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (NetworkIdentity owned in conn.owned.ToList())
                if (owned != null) Destroy(owned.gameObject);
            if (conn.identity != null) Destroy(conn.identity.gameObject);
            conn.owned.Clear();
            conn.identity = null;
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            NetworkIdentity identity = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (identity == null) { Debug.LogWarning($"AddPlayer: player GameObject has no NetworkIdentity. Please add a NetworkIdentity to {player}"); return false; }
            if (conn.identity != null) { Debug.Log("AddPlayer: player object already exists"); return false; }
            conn.identity = identity;
            identity.connectionToClient = conn;
            conn.owned.Add(identity);
            if (conn.isLocal) NetworkClient.localPlayer = identity;
            if (!conn.isReady) SetClientReady(conn);
            Spawn(player, conn);
            return true;
        }
    }
}
