// Stand-in for Mirror's NetworkBehaviour (Mirror is not available here): the networked state of a
// component (through its NetworkIdentity), the start/stop callbacks, sync var dirty bits and the
// helpers that weaver-style code calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{

    public abstract class NetworkBehaviour : MonoBehaviour
    {

        // Runtime state: not copied by Instantiate.
        [field: NonSerialized] public ulong syncVarDirtyBits { get; protected set; }
        [NonSerialized] protected ulong syncObjectDirtyBits;
        [NonSerialized] protected readonly List<SyncObject> syncObjects = new List<SyncObject>();
        [NonSerialized] ulong syncVarHookGuard;
        [field: NonSerialized] public byte ComponentIndex { get; internal set; }
        [NonSerialized] NetworkIdentity identity;
        public NetworkIdentity netIdentity
        {
            get
            {
                if (identity == null)
                {
                    identity = GetComponent<NetworkIdentity>();
                    if (identity == null) identity = GetComponentInParent<NetworkIdentity>();
                }
                return identity;
            }
            internal set => identity = value;
        }

        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public bool isServer => netIdentity != null && netIdentity.isServer;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public bool isOwned => netIdentity != null && netIdentity.isOwned;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;

        public virtual bool Weaved() => false;

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStopLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }

        public void SetSyncVarDirtyBit(ulong dirtyBit) => syncVarDirtyBits |= dirtyBit;

        public void ClearAllDirtyBits()
        {
            syncVarDirtyBits = 0UL;
            syncObjectDirtyBits = 0UL;
            foreach (SyncObject syncObject in syncObjects) syncObject.ClearChanges();
        }

        protected void InitSyncObject(SyncObject syncObject)
        {
            if (syncObject == null) { Debug.LogError($"Uninitialized SyncObject in {GetType().Name}. Manually call the constructor on your SyncList, SyncSet, SyncDictionary or SyncField<T>"); return; }
            int index = syncObjects.Count;
            syncObjects.Add(syncObject);
            syncObject.OnDirty = () => syncObjectDirtyBits |= 1UL << index;
        }

        // Weaver-style [ClientRpc] call: the server sends it to every ready client (the host's own through the local
        // connection's queue, so it runs in a later update); the client's RpcMessage handler runs the registered invoker.
        protected void SendRPCInternal(string functionFullName, int functionHashCode, NetworkWriter writer, int channelId, bool includeOwner)
        {
            if (!NetworkServer.active) { Debug.LogError($"RPC Function {functionFullName} called without an active server."); return; }
            RpcMessage message = new RpcMessage { netId = netId, componentIndex = ComponentIndex, functionHash = (ushort)functionHashCode, payload = writer.ToArraySegment() };
            foreach (NetworkConnectionToClient conn in NetworkServer.connections.Values)
                if (conn.isReady && (includeOwner || conn != connectionToClient)) conn.Send(message, channelId);
        }

        public virtual void SerializeSyncVars(NetworkWriter writer, bool forceAll) { }
        public virtual void DeserializeSyncVars(NetworkReader reader, bool initialState) { }

        // Weaver-style sync var setter: a changed value marks its dirty bit; in host mode the
        // hook runs at once (guarded against the hook setting the same var again).
        protected void GeneratedSyncVarSetter<T>(T value, ref T field, ulong dirtyBit, Action<T, T> OnChanged)
        {
            if (EqualityComparer<T>.Default.Equals(value, field)) return;
            T oldValue = field;
            field = value;
            SetSyncVarDirtyBit(dirtyBit);
            if (OnChanged != null && NetworkServer.activeHost && (syncVarHookGuard & dirtyBit) == 0)
            {
                syncVarHookGuard |= dirtyBit;
                try { OnChanged(oldValue, value); }
                finally { syncVarHookGuard &= ~dirtyBit; }
            }
        }

        protected void GeneratedSyncVarDeserialize<T>(ref T field, Action<T, T> OnChanged, T value)
        {
            T previous = field;
            field = value;
            if (OnChanged != null && !EqualityComparer<T>.Default.Equals(previous, value))
                OnChanged(previous, value);
        }
    }
}
