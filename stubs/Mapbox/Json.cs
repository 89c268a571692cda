// Stand-in for Mapbox.Json (the Mapbox Unity SDK's own copy of Json.NET, not available here): only the members this
// project calls, each forwarding to the served Newtonsoft.Json package.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = Newtonsoft.Json;
using NL = Newtonsoft.Json.Linq;

namespace Mapbox.Json
{
    public enum Formatting { None, Indented }

    // Converters written against this copy are Json.NET converters, so Newtonsoft runs them unchanged.
    public abstract class JsonConverter : N.JsonConverter { }

    public static class JsonConvert
    {
        public static string SerializeObject(object value, Formatting formatting, params JsonConverter[] converters) => N.JsonConvert.SerializeObject(value, (N.Formatting)formatting, converters);
        public static T DeserializeObject<T>(string value) => N.JsonConvert.DeserializeObject<T>(value);
        public static T DeserializeObject<T>(string value, params JsonConverter[] converters) => N.JsonConvert.DeserializeObject<T>(value, converters);
    }

    public abstract class JsonReader
    {
        internal abstract N.JsonReader Inner { get; }
        public object Value => Inner.Value;
        public bool Read() => Inner.Read();
    }

    public class JsonTextReader : JsonReader
    {
        readonly N.JsonTextReader _reader;
        public JsonTextReader(TextReader reader) { _reader = new N.JsonTextReader(reader); }
        internal override N.JsonReader Inner => _reader;
    }
}

namespace Mapbox.Json.Linq
{
    // Each token wraps the Json.NET token it was read into.
    public class JToken : IEnumerable<JToken>
    {
        internal readonly NL.JToken Inner;
        internal JToken(NL.JToken inner) { Inner = inner; }

        internal static JToken Wrap(NL.JToken t) => t switch
        {
            null => null,
            NL.JObject o => new JObject(o),
            NL.JArray a => new JArray(a),
            _ => new JValue(t),
        };
        public override string ToString() => Inner.ToString();
        /// <summary>
        /// Each enumeration wraps the children anew, so the same child comes back as a different
        /// object every time. Json.NET's own JToken yields the same instances.
        /// </summary>
        public IEnumerator<JToken> GetEnumerator() => Inner.Children().Select(Wrap).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// This JValue exposes no Value, unlike Json.NET's JValue; its data can be read only through
    /// ToString.
    /// </summary>
    public class JValue : JToken
    {
        internal JValue(NL.JToken inner) : base(inner) { }
    }

    public class JObject : JToken
    {
        internal JObject(NL.JObject inner) : base(inner) { }
        NL.JObject Obj => (NL.JObject)Inner;

        public static JObject Parse(string json) => new JObject(NL.JObject.Parse(json));
        public JToken this[string propertyName] => Wrap(Obj[propertyName]);
    }

    public class JArray : JToken
    {
        internal JArray(NL.JArray inner) : base(inner) { }
        NL.JArray Arr => (NL.JArray)Inner;

        public static JArray Parse(string json) => new JArray(NL.JArray.Parse(json));
        public int Count => Arr.Count;
    }
}
