// Stand-in for Unity.Mathematics (not available here): the vector types and math functions this project
// calls, with real arithmetic.
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public struct double3 : IEquatable<double3>
    {
        public double x, y, z;

        public static readonly double3 zero = default;

        public double3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public double3(double v) { x = y = z = v; }

        public static implicit operator double3(double v) => new double3(v);
        public static explicit operator float3(double3 v) => new float3((float)v.x, (float)v.y, (float)v.z);
        public static double3 operator -(double3 a, double3 b) => new double3(a.x - b.x, a.y - b.y, a.z - b.z);

        public bool Equals(double3 o) => x == o.x && y == o.y && z == o.z;
        public override bool Equals(object o) => o is double3 d && Equals(d);
        /// <summary>
        /// HashCode.Combine is seeded per process, so these hashes change from run to run. The
        /// library's vector types hash with math.hash, which gives the same value in every run.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"double3({x}, {y}, {z})";
    }

    [Serializable]
    public struct float3 : IEquatable<float3>
    {
        public float x, y, z;

        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);

        public bool Equals(float3 o) => x == o.x && y == o.y && z == o.z;
        public override bool Equals(object o) => o is float3 f && Equals(f);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }

    [Serializable]
    public struct float2 : IEquatable<float2>
    {
        public float x, y;

        public float2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator float2(Vector2 v) => new float2(v.x, v.y);

        public bool Equals(float2 o) => x == o.x && y == o.y;
        public override bool Equals(object o) => o is float2 f && Equals(f);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"float2({x}f, {y}f)";
    }

    [Serializable]
    public struct float4
    {
        public float x, y, z, w;

        public float4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    [Serializable]
    public struct quaternion
    {
        public float4 value;

        public quaternion(float x, float y, float z, float w) { value = new float4(x, y, z, w); }
    }

    public static class math
    {
        public static double length(double3 v) => Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        public static float length(float2 v) => MathF.Sqrt(v.x * v.x + v.y * v.y);
    }
}
