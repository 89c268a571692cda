// Stand-in for Mirror's NetworkWriter (Mirror is not available here): a growing little-endian byte
// buffer with the built-in writers that the project and GeneratedNetworkCode call.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public static class Writer<T>
    {
        public static Action<NetworkWriter, T> write;
    }

    public class NetworkWriter
    {
        /// <summary>
        /// Starts at 256 bytes, where Mirror's writer starts at 1500; Take doubles the buffer as
        /// needed, so only the allocation count differs.
        /// </summary>
        byte[] buffer = new byte[256];
        public int Position;

        internal Span<byte> Take(int count)
        {
            if (Position + count > buffer.Length)
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + count));
            Span<byte> span = buffer.AsSpan(Position, count);
            Position += count;
            return span;
        }

        public void WriteBytes(byte[] data, int offset, int count) => data.AsSpan(offset, count).CopyTo(Take(count));

        public byte[] ToArray() => buffer.AsSpan(0, Position).ToArray();

        public ArraySegment<byte> ToArraySegment() => new ArraySegment<byte>(buffer, 0, Position);

        public void Write<T>(T value)
        {
            Action<NetworkWriter, T> write = Writer<T>.write;
            // When no writer is registered yet, the first miss runs
            // GeneratedNetworkCode.InitReadWriters through reflection, and only once; Mirror
            // registers its writers at load instead.
            if (write == null && ReaderWriterSetup.Ensure())
                write = Writer<T>.write;
            // A type with no writer throws here, unless it is a struct with no fields, which
            // writes nothing; Mirror logs an error and goes on.
            if (write != null) write(this, value);
            else if (!ReaderWriterSetup.IsEmptyStruct(typeof(T)))
                throw new InvalidOperationException($"No writer found for {typeof(T)}.");
        }

        public override string ToString() => BitConverter.ToString(buffer, 0, Position);
    }

    // GeneratedNetworkCode.InitReadWriters fills Writer<T>/Reader<T>; it runs at load, or here on first need.
    internal static class ReaderWriterSetup
    {
        static bool done;

        internal static bool Ensure()
        {
            if (done) return false;
            done = true;
            Type generated = typeof(ReaderWriterSetup).Assembly.GetType("Mirror.GeneratedNetworkCode");
            generated?.GetMethod("InitReadWriters")?.Invoke(null, null);
            return generated != null;
        }

        internal static bool IsEmptyStruct(Type type) =>
            type.IsValueType && type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Length == 0;
    }

    public static class NetworkWriterExtensions
    {
        static void Nullable<T>(NetworkWriter writer, T? value, Action<NetworkWriter, T> write) where T : struct
        {
            writer.WriteBool(value.HasValue);
            if (value.HasValue) write(writer, value.Value);
        }

        public static void WriteByte(this NetworkWriter writer, byte value) => writer.Take(1)[0] = value;
        public static void WriteByteNullable(this NetworkWriter writer, byte? value) => Nullable(writer, value, WriteByte);
        public static void WriteSByte(this NetworkWriter writer, sbyte value) => writer.WriteByte((byte)value);
        public static void WriteSByteNullable(this NetworkWriter writer, sbyte? value) => Nullable(writer, value, WriteSByte);
        public static void WriteChar(this NetworkWriter writer, char value) => writer.WriteUShort(value);
        public static void WriteCharNullable(this NetworkWriter writer, char? value) => Nullable(writer, value, WriteChar);
        public static void WriteBool(this NetworkWriter writer, bool value) => writer.WriteByte((byte)(value ? 1 : 0));
        public static void WriteBoolNullable(this NetworkWriter writer, bool? value) => Nullable(writer, value, WriteBool);
        public static void WriteShort(this NetworkWriter writer, short value) => BinaryPrimitives.WriteInt16LittleEndian(writer.Take(2), value);
        public static void WriteShortNullable(this NetworkWriter writer, short? value) => Nullable(writer, value, WriteShort);
        public static void WriteUShort(this NetworkWriter writer, ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(writer.Take(2), value);
        public static void WriteUShortNullable(this NetworkWriter writer, ushort? value) => Nullable(writer, value, WriteUShort);
        /// <summary>
        /// Nullable ints, uints and longs are written here as a flag byte and then a var-int, where
        /// Mirror writes the flag and then the value's fixed 4 or 8 bytes.
        /// </summary>
        public static void WriteIntNullable(this NetworkWriter writer, int? value) => Nullable(writer, value, WriteVarInt);
        public static void WriteUIntNullable(this NetworkWriter writer, uint? value) => Nullable(writer, value, WriteVarUInt);
        public static void WriteLongNullable(this NetworkWriter writer, long? value) => Nullable(writer, value, WriteVarLong);
        public static void WriteULongNullable(this NetworkWriter writer, ulong? value) => Nullable(writer, value, WriteVarULong);

        // Variable-length integers: 7 bits a byte, high bit set while more bytes follow; signed ones zig-zag first.
        public static void WriteVarULong(this NetworkWriter writer, ulong value)
        {
            // This is 7-bit groups, low bits first, so 300 becomes 0xAC 0x02; Mirror's compression
            // uses another scheme that keeps values up to 240 in one byte, so the bytes do not
            // match Mirror's.
            while (value >= 0x80)
            {
                writer.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            writer.WriteByte((byte)value);
        }
        public static void WriteVarLong(this NetworkWriter writer, long value) => writer.WriteVarULong((ulong)((value << 1) ^ (value >> 63)));
        public static void WriteVarUInt(this NetworkWriter writer, uint value) => writer.WriteVarULong(value);
        public static void WriteVarInt(this NetworkWriter writer, int value) => writer.WriteVarLong(value);

        public static void WriteFloat(this NetworkWriter writer, float value) => BinaryPrimitives.WriteSingleLittleEndian(writer.Take(4), value);
        public static void WriteFloatNullable(this NetworkWriter writer, float? value) => Nullable(writer, value, WriteFloat);
        public static void WriteDouble(this NetworkWriter writer, double value) => BinaryPrimitives.WriteDoubleLittleEndian(writer.Take(8), value);
        public static void WriteDoubleNullable(this NetworkWriter writer, double? value) => Nullable(writer, value, WriteDouble);
        public static void WriteDecimal(this NetworkWriter writer, decimal value)
        {
            foreach (int part in decimal.GetBits(value))
                BinaryPrimitives.WriteInt32LittleEndian(writer.Take(4), part);
        }
        public static void WriteDecimalNullable(this NetworkWriter writer, decimal? value) => Nullable(writer, value, WriteDecimal);
        public static void WriteHalf(this NetworkWriter writer, Half value) => BinaryPrimitives.WriteHalfLittleEndian(writer.Take(2), value);

        // Strings and byte arrays: length + 1 as a var-int (0 means null), then the bytes.
        public static void WriteString(this NetworkWriter writer, string value)
        {
            // Here the length prefix is a var-int; Mirror writes a fixed ushort of length + 1 and
            // rejects strings longer than its limit.
            if (value == null) { writer.WriteVarUInt(0); return; }
            int count = Encoding.UTF8.GetByteCount(value);
            writer.WriteVarUInt((uint)count + 1);
            Encoding.UTF8.GetBytes(value, writer.Take(count));
        }
        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] value)
        {
            if (value == null) { writer.WriteVarUInt(0); return; }
            writer.WriteVarUInt((uint)value.Length + 1);
            writer.WriteBytes(value, 0, value.Length);
        }
        public static void WriteArraySegmentAndSize(this NetworkWriter writer, ArraySegment<byte> value)
        {
            if (value.Array == null) { writer.WriteVarUInt(0); return; }
            writer.WriteVarUInt((uint)value.Count + 1);
            writer.WriteBytes(value.Array, value.Offset, value.Count);
        }

        public static void WriteVector2(this NetworkWriter writer, Vector2 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); }
        public static void WriteVector2Nullable(this NetworkWriter writer, Vector2? value) => Nullable(writer, value, WriteVector2);
        public static void WriteVector3(this NetworkWriter writer, Vector3 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); }
        public static void WriteVector3Nullable(this NetworkWriter writer, Vector3? value) => Nullable(writer, value, WriteVector3);
        public static void WriteVector4(this NetworkWriter writer, Vector4 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w); }
        public static void WriteVector4Nullable(this NetworkWriter writer, Vector4? value) => Nullable(writer, value, WriteVector4);
        public static void WriteVector2Int(this NetworkWriter writer, Vector2Int value) { writer.WriteVarInt(value.x); writer.WriteVarInt(value.y); }
        public static void WriteVector2IntNullable(this NetworkWriter writer, Vector2Int? value) => Nullable(writer, value, WriteVector2Int);
        public static void WriteVector3Int(this NetworkWriter writer, Vector3Int value) { writer.WriteVarInt(value.x); writer.WriteVarInt(value.y); writer.WriteVarInt(value.z); }
        public static void WriteVector3IntNullable(this NetworkWriter writer, Vector3Int? value) => Nullable(writer, value, WriteVector3Int);
        public static void WriteColor(this NetworkWriter writer, Color value) { writer.WriteFloat(value.r); writer.WriteFloat(value.g); writer.WriteFloat(value.b); writer.WriteFloat(value.a); }
        public static void WriteColorNullable(this NetworkWriter writer, Color? value) => Nullable(writer, value, WriteColor);
        public static void WriteColor32(this NetworkWriter writer, Color32 value) { writer.WriteByte(value.r); writer.WriteByte(value.g); writer.WriteByte(value.b); writer.WriteByte(value.a); }
        public static void WriteColor32Nullable(this NetworkWriter writer, Color32? value) => Nullable(writer, value, WriteColor32);
        public static void WriteQuaternion(this NetworkWriter writer, Quaternion value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w); }
        public static void WriteQuaternionNullable(this NetworkWriter writer, Quaternion? value) => Nullable(writer, value, WriteQuaternion);
        public static void WriteRect(this NetworkWriter writer, Rect value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.width); writer.WriteFloat(value.height); }
        public static void WriteRectNullable(this NetworkWriter writer, Rect? value) => Nullable(writer, value, WriteRect);
        public static void WritePlane(this NetworkWriter writer, Plane value) { writer.WriteVector3(value.normal); writer.WriteFloat(value.distance); }
        public static void WritePlaneNullable(this NetworkWriter writer, Plane? value) => Nullable(writer, value, WritePlane);
        public static void WriteRay(this NetworkWriter writer, Ray value) { writer.WriteVector3(value.origin); writer.WriteVector3(value.direction); }
        public static void WriteRayNullable(this NetworkWriter writer, Ray? value) => Nullable(writer, value, WriteRay);
        public static void WriteLayerMask(this NetworkWriter writer, LayerMask value) => writer.WriteVarInt(value.value);
        public static void WriteLayerMaskNullable(this NetworkWriter writer, LayerMask? value) => Nullable(writer, value, WriteLayerMask);
        public static void WriteMatrix4x4(this NetworkWriter writer, Matrix4x4 value)
        {
            for (int i = 0; i < 16; i++) writer.WriteFloat(value[i]);
        }
        public static void WriteMatrix4x4Nullable(this NetworkWriter writer, Matrix4x4? value) => Nullable(writer, value, WriteMatrix4x4);
        public static void WriteGuid(this NetworkWriter writer, Guid value) => value.TryWriteBytes(writer.Take(16));
        public static void WriteGuidNullable(this NetworkWriter writer, Guid? value) => Nullable(writer, value, WriteGuid);
        public static void WriteUri(this NetworkWriter writer, Uri value) => writer.WriteString(value?.ToString());
        public static void WriteDateTime(this NetworkWriter writer, DateTime value) => writer.WriteDouble(value.ToOADate());
        public static void WriteDateTimeNullable(this NetworkWriter writer, DateTime? value) => Nullable(writer, value, WriteDateTime);

        // Networked objects travel as their netId (0 for none); the reader finds them in the spawned lists.
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value)
        {
            // netId goes out as a var-int here; Mirror writes it as a fixed 4-byte uint.
            if (value == null) { writer.WriteVarUInt(0); return; }
            if (value.netId == 0) Debug.LogWarning($"Attempted to serialize unspawned GameObject: {value.name}. Send only spawned objects.");
            writer.WriteVarUInt(value.netId);
        }
        public static void WriteNetworkBehaviour(this NetworkWriter writer, NetworkBehaviour value)
        {
            if (value == null || value.netIdentity == null) { writer.WriteVarUInt(0); return; }
            writer.WriteVarUInt(value.netId);
            if (value.netId != 0) writer.WriteByte(value.ComponentIndex);
        }
        public static void WriteTransform(this NetworkWriter writer, Transform value) =>
            writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());
        public static void WriteGameObject(this NetworkWriter writer, GameObject value) =>
            writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());

        // A texture travels as its size and pixels; a sprite as its texture (shown whole, pivot in the middle).
        public static void WriteTexture2D(this NetworkWriter writer, Texture2D value)
        {
            if (value == null) { writer.WriteVarInt(-1); return; }
            writer.WriteVarInt(value.width);
            writer.WriteVarInt(value.height);
            foreach (Color c in value.GetPixels()) writer.WriteColor(c);
        }
        public static void WriteSprite(this NetworkWriter writer, Sprite value) => writer.WriteTexture2D(value == null ? null : value.texture);

        // Lists and arrays: count as a var-int (-1 means null), then each element through Writer<T>.
        public static void WriteList<T>(this NetworkWriter writer, List<T> list)
        {
            if (list == null) { writer.WriteVarInt(-1); return; }
            writer.WriteVarInt(list.Count);
            foreach (T item in list) writer.Write(item);
        }
    }
}
