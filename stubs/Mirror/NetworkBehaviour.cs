// Stand-in for Mirror's NetworkBehaviour (Mirror is not available here): the networked state of a
// component (through its NetworkIdentity), the start/stop callbacks, sync var dirty bits and the
// helpers that weaver-style code calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public enum SyncMode { Observers, Owner }
    public enum SyncDirection { ServerToClient, ClientToServer }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public SyncDirection syncDirection = SyncDirection.ServerToClient;
        public SyncMode syncMode = SyncMode.Observers;
        public float syncInterval = 0.1f;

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
        public bool isClient => netIdentity != null && netIdentity.isClient;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public bool isOwned => netIdentity != null && netIdentity.isOwned;
        public bool hasAuthority => isOwned;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;
        public NetworkConnection connectionToServer => netIdentity != null ? netIdentity.connectionToServer : null;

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

        public bool IsDirty() => (syncVarDirtyBits | syncObjectDirtyBits) != 0UL;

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

        // The state of this component: sync objects first, then sync vars (all of them for the
        // initial state, else only the dirty ones).
        public virtual void OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
                foreach (SyncObject syncObject in syncObjects) syncObject.OnSerializeAll(writer);
            else
            {
                writer.WriteVarULong(syncObjectDirtyBits);
                for (int i = 0; i < syncObjects.Count; i++)
                    if ((syncObjectDirtyBits & (1UL << i)) != 0) syncObjects[i].OnSerializeAll(writer);
            }
            SerializeSyncVars(writer, initialState);
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
                foreach (SyncObject syncObject in syncObjects) syncObject.OnDeserializeAll(reader);
            else
            {
                ulong dirty = reader.ReadVarULong();
                for (int i = 0; i < syncObjects.Count; i++)
                    if ((dirty & (1UL << i)) != 0) syncObjects[i].OnDeserializeAll(reader);
            }
            DeserializeSyncVars(reader, initialState);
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
