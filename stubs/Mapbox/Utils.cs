// Stand-in for the Mapbox Unity SDK (Mapbox.Utils, not available here): only the members this project calls.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Mapbox.Utils
{
    // A pair of doubles; as a geographic position x is the latitude and y the longitude.
    [Serializable]
    public struct Vector2d : IEquatable<Vector2d>
    {
        public double x;
        public double y;

        public Vector2d(double x, double y) { this.x = x; this.y = y; }

        public static Vector2d zero => new Vector2d(0, 0);
        public static Vector2d one => new Vector2d(1, 1);

        public double magnitude => Math.Sqrt(x * x + y * y);

        public static double Distance(Vector2d a, Vector2d b) => (a - b).magnitude;
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.x - b.x, a.y - b.y);

        public bool Equals(Vector2d other) => x.Equals(other.x) && y.Equals(other.y);
        public override bool Equals(object obj) => obj is Vector2d v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y);

        // "x, y" in the invariant culture, the form Conversions.StringToLatLon reads back.
        public override string ToString() => x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture);
    }

    // Geographic bounds: SouthWest and NorthEast hold (latitude, longitude).
    [Serializable]
    public struct Vector2dBounds
    {
    }

    // A rectangle in Web-Mercator metres.
    public struct RectD
    {
        public Vector2d Min { get; }
        public Vector2d Size { get; }

        public RectD(Vector2d min, Vector2d size) { Min = min; Size = size; }
    }
}

namespace Mapbox.Utils.JsonConverters
{
    // A GeoJSON [longitude, latitude] pair read into and written from a Vector2d (latitude, longitude).
    public class LonLatToVector2dConverter : Mapbox.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Vector2d);

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var a = JArray.Load(reader);
            return new Vector2d((double)a[1], (double)a[0]);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            var v = (Vector2d)value;
            writer.WriteStartArray();
            writer.WriteValue(v.y);
            writer.WriteValue(v.x);
            writer.WriteEndArray();
        }
    }

    public static class JsonConverters
    {
        public static Mapbox.Json.JsonConverter[] Converters { get; } = { new LonLatToVector2dConverter() };
    }
}
