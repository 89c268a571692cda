// Stand-in for Mirror's network messages (Mirror is not available here): the message types that
// GeneratedNetworkCode reads and writes, and the message ids that Send and RegisterHandler use.
using System;
using UnityEngine;

namespace Mirror
{
    public interface NetworkMessage { }

    /// <summary>
    /// Only Reliable (0) is defined in this stub, unlike Mirror, which also has Unreliable (1).
    /// </summary>
    public static class Channels
    {
        public const int Reliable = 0;
    }

    public static class NetworkMessages
    {
        // A message travels as its id (a stable 16-bit hash of the type's full name) and its fields.
        public static ushort GetId<T>() where T : struct, NetworkMessage => (ushort)StableHash(typeof(T).FullName);

        public static void Pack<T>(T message, NetworkWriter writer) where T : struct, NetworkMessage
        {
            writer.WriteUShort(GetId<T>());
            writer.Write(message);
        }

        internal static int StableHash(string text)
        {
            unchecked
            {
                int hash = 23;
                foreach (char c in text) hash = hash * 31 + c;
                return hash;
            }
        }
    }

    public struct TimeSnapshotMessage : NetworkMessage { }
    public struct ReadyMessage : NetworkMessage { }
    public struct NotReadyMessage : NetworkMessage { }
    public struct AddPlayerMessage : NetworkMessage { }
    public struct ObjectSpawnStartedMessage : NetworkMessage { }
    public struct ObjectSpawnFinishedMessage : NetworkMessage { }

    public enum SceneOperation : byte { Normal, LoadAdditive, UnloadAdditive }

    public struct SceneMessage : NetworkMessage
    {
        public string sceneName;
        public SceneOperation sceneOperation;
        public bool customHandling;
    }

    public struct CommandMessage : NetworkMessage
    {
        public uint netId;
        public byte componentIndex;
        public ushort functionHash;
        public ArraySegment<byte> payload;
    }

    public struct RpcMessage : NetworkMessage
    {
        public uint netId;
        public byte componentIndex;
        public ushort functionHash;
        public ArraySegment<byte> payload;
    }

    [Flags]
    public enum SpawnFlags : byte { None = 0, isOwner = 1, isLocalPlayer = 2 }

    public struct SpawnMessage : NetworkMessage
    {
        public uint netId;
        public SpawnFlags spawnFlags;
        public ulong sceneId;
        public uint assetId;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public ArraySegment<byte> payload;
    }

    public struct ChangeOwnerMessage : NetworkMessage
    {
        public uint netId;
        public SpawnFlags spawnFlags;
    }

    public struct ObjectDestroyMessage : NetworkMessage { public uint netId; }
    public struct ObjectHideMessage : NetworkMessage { public uint netId; }

    public struct EntityStateMessage : NetworkMessage
    {
        public uint netId;
        public ArraySegment<byte> payload;
    }

    public struct NetworkPingMessage : NetworkMessage
    {
        public double localTime;
        public double predictedTimeAdjusted;
    }

    public struct NetworkPongMessage : NetworkMessage
    {
        public double localTime;
        public double predictionErrorUnadjusted;
        public double predictionErrorAdjusted;
    }

    // A reference to a NetworkBehaviour kept as netId and component index, resolved when needed.
    public struct NetworkBehaviourSyncVar : IEquatable<NetworkBehaviourSyncVar>
    {
        public uint netId;
        public byte componentIndex;

        public NetworkBehaviourSyncVar(uint netId, int componentIndex)
        {
            this.netId = netId;
            this.componentIndex = (byte)componentIndex;
        }

        public bool Equals(NetworkBehaviourSyncVar other) => netId == other.netId && componentIndex == other.componentIndex;
        public override bool Equals(object obj) => obj is NetworkBehaviourSyncVar other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(netId, componentIndex);
    }

    // Transform state as a network transform sends it.
    public struct SyncData
    {
        public Vector3 position;
        public Quaternion quatRotation;
        public Vector3 scale;

        public SyncData(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            this.position = position;
            quatRotation = rotation;
            this.scale = scale;
        }
    }

    public static class SyncDataReaderWriter
    {
        public static void WriteSyncData(this NetworkWriter writer, SyncData data)
        {
            writer.WriteVector3(data.position);
            writer.WriteQuaternion(data.quatRotation);
            writer.WriteVector3(data.scale);
        }

        public static SyncData ReadSyncData(this NetworkReader reader) =>
            new SyncData(reader.ReadVector3(), reader.ReadQuaternion(), reader.ReadVector3());
    }

    // Rigidbody state as a predicted rigidbody sends it.
    public struct PredictedSyncData
    {
        public float deltaTime;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public static class PredictedSyncDataReadWrite
    {
        public static void WritePredictedSyncData(this NetworkWriter writer, PredictedSyncData data)
        {
            writer.WriteFloat(data.deltaTime);
            writer.WriteVector3(data.position);
            writer.WriteQuaternion(data.rotation);
            writer.WriteVector3(data.velocity);
            writer.WriteVector3(data.angularVelocity);
        }

        public static PredictedSyncData ReadPredictedSyncData(this NetworkReader reader) => new PredictedSyncData
        {
            deltaTime = reader.ReadFloat(),
            position = reader.ReadVector3(),
            rotation = reader.ReadQuaternion(),
            velocity = reader.ReadVector3(),
            angularVelocity = reader.ReadVector3()
        };
    }
}

namespace Mirror.Discovery
{
    public struct ServerRequest : NetworkMessage { }

    /// <summary>
    /// This stub has only the uri and serverId fields. Mirror's ServerResponse also carries the
    /// sender's IPEndPoint, which is filled in on receipt and is not serialized.
    /// </summary>
    public struct ServerResponse : NetworkMessage
    {
        public Uri uri;
        public long serverId;
    }
}
