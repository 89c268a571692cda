// Stand-in for BestHTTP's bundled LitJson (BestHTTP.JSON.LitJson, not available here): only the members this
// project calls, forwarding to the LitJson NuGet package, which does the parsing and mapping.
namespace BestHTTP.JSON.LitJson
{
    public static class JsonMapper
    {
        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);
        public static JsonData ToObject(string json) => new JsonData(global::LitJson.JsonMapper.ToObject(json));
    }

    public class JsonData
    {
        readonly global::LitJson.JsonData inner;
        internal JsonData(global::LitJson.JsonData inner) { this.inner = inner; }

        public JsonData this[string key] => inner[key] == null ? null : new JsonData(inner[key]);
        public override string ToString() => inner.ToString();
    }
}
