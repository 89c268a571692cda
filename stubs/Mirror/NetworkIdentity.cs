// Stand-in for Mirror's NetworkIdentity (Mirror is not available here): the network id of a
// GameObject, its server/client/owner state and its NetworkBehaviours.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        [field: NonSerialized] public uint netId { get; internal set; }
        public uint assetId { get; internal set; }
        [field: NonSerialized] public bool isServer { get; internal set; }
        [field: NonSerialized] public bool isClient { get; internal set; }
        [field: NonSerialized] public bool isOwned { get; internal set; }
        public bool isLocalPlayer => ReferenceEquals(NetworkClient.localPlayer, this);
        [field: NonSerialized] public NetworkConnectionToClient connectionToClient { get; internal set; }
        [NonSerialized] public readonly Dictionary<int, NetworkConnectionToClient> observers = new Dictionary<int, NetworkConnectionToClient>();

        // Runtime state: not copied by Instantiate.
        [NonSerialized] internal bool isSceneObject;
        [NonSerialized] internal bool startedOnClient, startedLocalPlayer;
        [NonSerialized] NetworkBehaviour[] behaviours;
        public NetworkBehaviour[] NetworkBehaviours
        {
            get
            {
                if (behaviours == null)
                {
                    behaviours = GetComponentsInChildren<NetworkBehaviour>(true);
                    // This stub caps an identity at 255 components, the range of a byte index.
                    // Mirror allows at most 64 NetworkBehaviours per NetworkIdentity.
                    if (behaviours.Length > byte.MaxValue)
                        throw new InvalidOperationException($"{name} has more than {byte.MaxValue} NetworkBehaviours.");
                    for (int i = 0; i < behaviours.Length; i++)
                    {
                        behaviours[i].netIdentity = this;
                        behaviours[i].ComponentIndex = (byte)i;
                    }
                }
                return behaviours;
            }
        }

        internal void ForEachBehaviour(Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour behaviour in NetworkBehaviours)
            {
                try { call(behaviour); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public bool AssignClientAuthority(NetworkConnectionToClient conn)
        {
            if (!isServer) { Debug.LogError("AssignClientAuthority can only be called on the server for spawned objects."); return false; }
            if (conn == null) { Debug.LogError($"AssignClientAuthority for {gameObject} owner cannot be null. Use RemoveClientAuthority() instead."); return false; }
            if (connectionToClient != null && conn != connectionToClient) { Debug.LogError($"AssignClientAuthority for {gameObject} already has an owner. Use RemoveClientAuthority() first."); return false; }
            connectionToClient = conn;
            conn.owned.Add(this);
            // Here only the host's own client learns of the new owner, directly through SetOwned.
            // Mirror also sends an owner change message to a remote owner's client, which this
            // stub never does.
            if (conn.isLocal && isClient) SetOwned(true);
            return true;
        }

        public void RemoveClientAuthority()
        {
            if (!isServer) { Debug.LogError("RemoveClientAuthority can only be called on the server for spawned objects."); return; }
            if (connectionToClient?.identity == this) { Debug.LogError("RemoveClientAuthority cannot remove authority for a player object."); return; }
            if (connectionToClient == null) return;
            connectionToClient.owned.Remove(this);
            connectionToClient = null;
            if (isOwned) SetOwned(false);
        }

        internal void SetOwned(bool owned)
        {
            if (isOwned == owned) return;
            isOwned = owned;
            if (owned) ForEachBehaviour(b => b.OnStartAuthority());
            else ForEachBehaviour(b => b.OnStopAuthority());
        }

        internal void ClearState()
        {
            netId = 0;
            isServer = isClient = isOwned = false;
            startedOnClient = startedLocalPlayer = false;
            connectionToClient = null;
            observers.Clear();
            foreach (NetworkBehaviour behaviour in NetworkBehaviours) behaviour.ClearAllDirtyBits();
        }

        void OnDestroy()
        {
            if (netId != 0) NetworkServer.Forget(this);
        }
    }
}
