// Stand-in for Mirror's NetworkReader (Mirror is not available here): reads back, in order, what
// NetworkWriter wrote, with the built-in readers that the project and GeneratedNetworkCode call.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public static class Reader<T>
    {
        public static Func<NetworkReader, T> read;
    }

    public class NetworkReader
    {
        ArraySegment<byte> buffer;
        public int Position;

        public NetworkReader(byte[] bytes) => SetBuffer(new ArraySegment<byte>(bytes));
        public NetworkReader(ArraySegment<byte> segment) => SetBuffer(segment);

        public int Remaining => buffer.Count - Position;
        public int Capacity => buffer.Count;

        public void SetBuffer(ArraySegment<byte> segment)
        {
            buffer = segment;
            Position = 0;
        }

        public ArraySegment<byte> ReadBytesSegment(int count)
        {
            if (count < 0 || count > Remaining)
                throw new EndOfStreamException($"ReadBytesSegment can't read {count} bytes because it would read past the end of the stream. {this}");
            ArraySegment<byte> result = buffer.Slice(Position, count);
            Position += count;
            return result;
        }

        internal ReadOnlySpan<byte> Take(int count) => ReadBytesSegment(count).AsSpan();

        public byte[] ReadBytes(int count) => ReadBytesSegment(count).ToArray();

        /// <summary>
        /// When no reader is found, this stub first asks ReaderWriterSetup to set readers up, then
        /// returns default for an empty struct and otherwise throws; Mirror's Read instead logs an
        /// error and returns default.
        /// </summary>
        public T Read<T>()
        {
            Func<NetworkReader, T> read = Reader<T>.read;
            if (read == null && ReaderWriterSetup.Ensure())
                read = Reader<T>.read;
            if (read != null) return read(this);
            if (ReaderWriterSetup.IsEmptyStruct(typeof(T))) return default;
            throw new InvalidOperationException($"No reader found for {typeof(T)}.");
        }

        public override string ToString() => $"[{BitConverter.ToString(buffer.Array ?? Array.Empty<byte>(), buffer.Offset, buffer.Count)} @ {Position}/{Capacity}]";
    }

    public static class NetworkReaderExtensions
    {
        static T? Nullable<T>(NetworkReader reader, Func<NetworkReader, T> read) where T : struct =>
            reader.ReadBool() ? read(reader) : (T?)null;

        public static byte ReadByte(this NetworkReader reader) => reader.Take(1)[0];
        public static byte? ReadByteNullable(this NetworkReader reader) => Nullable(reader, ReadByte);
        public static sbyte ReadSByte(this NetworkReader reader) => (sbyte)reader.ReadByte();
        public static sbyte? ReadSByteNullable(this NetworkReader reader) => Nullable(reader, ReadSByte);
        public static char ReadChar(this NetworkReader reader) => (char)reader.ReadUShort();
        public static char? ReadCharNullable(this NetworkReader reader) => Nullable(reader, ReadChar);
        public static bool ReadBool(this NetworkReader reader) => reader.ReadByte() != 0;
        public static bool? ReadBoolNullable(this NetworkReader reader) => Nullable(reader, ReadBool);
        public static short ReadShort(this NetworkReader reader) => BinaryPrimitives.ReadInt16LittleEndian(reader.Take(2));
        public static short? ReadShortNullable(this NetworkReader reader) => Nullable(reader, ReadShort);
        public static ushort ReadUShort(this NetworkReader reader) => BinaryPrimitives.ReadUInt16LittleEndian(reader.Take(2));
        public static ushort? ReadUShortNullable(this NetworkReader reader) => Nullable(reader, ReadUShort);
        public static int? ReadIntNullable(this NetworkReader reader) => Nullable(reader, ReadVarInt);
        public static uint? ReadUIntNullable(this NetworkReader reader) => Nullable(reader, ReadVarUInt);
        public static long? ReadLongNullable(this NetworkReader reader) => Nullable(reader, ReadVarLong);
        public static ulong? ReadULongNullable(this NetworkReader reader) => Nullable(reader, ReadVarULong);

        public static ulong ReadVarULong(this NetworkReader reader)
        {
            ulong value = 0;
            for (int shift = 0; shift < 70; shift += 7)
            {
                byte b = reader.ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new InvalidDataException("Variable-length integer is too long.");
        }
        public static long ReadVarLong(this NetworkReader reader)
        {
            ulong v = reader.ReadVarULong();
            return (long)(v >> 1) ^ -(long)(v & 1);
        }
        public static uint ReadVarUInt(this NetworkReader reader) => checked((uint)reader.ReadVarULong());
        public static int ReadVarInt(this NetworkReader reader) => checked((int)reader.ReadVarLong());

        public static float ReadFloat(this NetworkReader reader) => BinaryPrimitives.ReadSingleLittleEndian(reader.Take(4));
        public static float? ReadFloatNullable(this NetworkReader reader) => Nullable(reader, ReadFloat);
        public static double ReadDouble(this NetworkReader reader) => BinaryPrimitives.ReadDoubleLittleEndian(reader.Take(8));
        public static double? ReadDoubleNullable(this NetworkReader reader) => Nullable(reader, ReadDouble);
        public static decimal ReadDecimal(this NetworkReader reader)
        {
            int[] parts = new int[4];
            for (int i = 0; i < 4; i++) parts[i] = BinaryPrimitives.ReadInt32LittleEndian(reader.Take(4));
            return new decimal(parts);
        }
        public static decimal? ReadDecimalNullable(this NetworkReader reader) => Nullable(reader, ReadDecimal);
        public static Half ReadHalf(this NetworkReader reader) => BinaryPrimitives.ReadHalfLittleEndian(reader.Take(2));

        public static string ReadString(this NetworkReader reader)
        {
            uint size = reader.ReadVarUInt();
            return size == 0 ? null : Encoding.UTF8.GetString(reader.Take(checked((int)size - 1)));
        }
        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            uint size = reader.ReadVarUInt();
            return size == 0 ? null : reader.ReadBytes(checked((int)size - 1));
        }
        public static ArraySegment<byte> ReadArraySegmentAndSize(this NetworkReader reader)
        {
            uint size = reader.ReadVarUInt();
            return size == 0 ? default : reader.ReadBytesSegment(checked((int)size - 1));
        }

        public static Vector2 ReadVector2(this NetworkReader reader) => new Vector2(reader.ReadFloat(), reader.ReadFloat());
        public static Vector2? ReadVector2Nullable(this NetworkReader reader) => Nullable(reader, ReadVector2);
        public static Vector3 ReadVector3(this NetworkReader reader) => new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector3? ReadVector3Nullable(this NetworkReader reader) => Nullable(reader, ReadVector3);
        public static Vector4 ReadVector4(this NetworkReader reader) => new Vector4(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector4? ReadVector4Nullable(this NetworkReader reader) => Nullable(reader, ReadVector4);
        public static Vector2Int ReadVector2Int(this NetworkReader reader) => new Vector2Int(reader.ReadVarInt(), reader.ReadVarInt());
        public static Vector2Int? ReadVector2IntNullable(this NetworkReader reader) => Nullable(reader, ReadVector2Int);
        public static Vector3Int ReadVector3Int(this NetworkReader reader) => new Vector3Int(reader.ReadVarInt(), reader.ReadVarInt(), reader.ReadVarInt());
        public static Vector3Int? ReadVector3IntNullable(this NetworkReader reader) => Nullable(reader, ReadVector3Int);
        public static Color ReadColor(this NetworkReader reader) => new Color(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Color? ReadColorNullable(this NetworkReader reader) => Nullable(reader, ReadColor);
        public static Color32 ReadColor32(this NetworkReader reader) => new Color32(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        public static Color32? ReadColor32Nullable(this NetworkReader reader) => Nullable(reader, ReadColor32);
        public static Quaternion ReadQuaternion(this NetworkReader reader) => new Quaternion(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Quaternion? ReadQuaternionNullable(this NetworkReader reader) => Nullable(reader, ReadQuaternion);
        public static Rect ReadRect(this NetworkReader reader) => new Rect(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Rect? ReadRectNullable(this NetworkReader reader) => Nullable(reader, ReadRect);
        public static Plane ReadPlane(this NetworkReader reader) => new Plane(reader.ReadVector3(), reader.ReadFloat());
        public static Plane? ReadPlaneNullable(this NetworkReader reader) => Nullable(reader, ReadPlane);
        public static Ray ReadRay(this NetworkReader reader) => new Ray(reader.ReadVector3(), reader.ReadVector3());
        public static Ray? ReadRayNullable(this NetworkReader reader) => Nullable(reader, ReadRay);
        public static LayerMask ReadLayerMask(this NetworkReader reader) => new LayerMask { value = reader.ReadVarInt() };
        public static LayerMask? ReadLayerMaskNullable(this NetworkReader reader) => Nullable(reader, ReadLayerMask);
        public static Matrix4x4 ReadMatrix4x4(this NetworkReader reader)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int i = 0; i < 16; i++) m[i] = reader.ReadFloat();
            return m;
        }
        public static Matrix4x4? ReadMatrix4x4Nullable(this NetworkReader reader) => Nullable(reader, ReadMatrix4x4);
        public static Guid ReadGuid(this NetworkReader reader) => new Guid(reader.Take(16));
        public static Guid? ReadGuidNullable(this NetworkReader reader) => Nullable(reader, ReadGuid);
        public static Uri ReadUri(this NetworkReader reader)
        {
            string text = reader.ReadString();
            return string.IsNullOrWhiteSpace(text) ? null : new Uri(text);
        }
        public static DateTime ReadDateTime(this NetworkReader reader) => DateTime.FromOADate(reader.ReadDouble());
        public static DateTime? ReadDateTimeNullable(this NetworkReader reader) => Nullable(reader, ReadDateTime);

        // A netId is looked up among the server's spawned objects when the server runs, else the client's.
        static NetworkIdentity Find(uint netId)
        {
            if (netId == 0) return null;
            NetworkIdentity identity;
            if (NetworkServer.active && NetworkServer.spawned.TryGetValue(netId, out identity)) return identity;
            if (NetworkClient.active && NetworkClient.spawned.TryGetValue(netId, out identity)) return identity;
            return null;
        }
        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader) => Find(reader.ReadVarUInt());
        public static NetworkBehaviour ReadNetworkBehaviour(this NetworkReader reader)
        {
            uint netId = reader.ReadVarUInt();
            if (netId == 0) return null;
            byte index = reader.ReadByte();
            NetworkIdentity identity = Find(netId);
            return identity != null && index < identity.NetworkBehaviours.Length ? identity.NetworkBehaviours[index] : null;
        }
        public static NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar(this NetworkReader reader)
        {
            uint netId = reader.ReadVarUInt();
            return new NetworkBehaviourSyncVar(netId, netId != 0 ? reader.ReadByte() : (byte)0);
        }
        public static Transform ReadTransform(this NetworkReader reader)
        {
            NetworkIdentity identity = reader.ReadNetworkIdentity();
            return identity != null ? identity.transform : null;
        }
        public static GameObject ReadGameObject(this NetworkReader reader)
        {
            NetworkIdentity identity = reader.ReadNetworkIdentity();
            return identity != null ? identity.gameObject : null;
        }

        public static Texture2D ReadTexture2D(this NetworkReader reader)
        {
            int width = reader.ReadVarInt();
            if (width < 0) return null;
            int height = reader.ReadVarInt();
            Color[] pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = reader.ReadColor();
            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }
        public static Sprite ReadSprite(this NetworkReader reader)
        {
            Texture2D texture = reader.ReadTexture2D();
            return texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public static List<T> ReadList<T>(this NetworkReader reader)
        {
            int count = reader.ReadVarInt();
            if (count < 0) return null;
            List<T> list = new List<T>(Math.Min(count, reader.Remaining));
            for (int i = 0; i < count; i++) list.Add(reader.Read<T>());
            return list;
        }
    }
}
