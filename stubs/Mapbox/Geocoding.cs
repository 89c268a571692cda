// Stand-in for the Mapbox Unity SDK (MapboxAccess, Mapbox.Geocoding, not available here): only the members this
// project calls. Requests go through UnityWebRequest, so PROGRAM_SERVER redirects them; answers are parsed as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mapbox.Geocoding;
using Mapbox.Map;
using Mapbox.Platform;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using Mapbox.Utils.JsonConverters;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace Mapbox.Unity
{
    // The access token comes from the environment variable MAPBOX_ACCESS_TOKEN (empty when unset).
    public class MapboxAccess : IFileSource
    {
        static MapboxAccess _instance;
        public static MapboxAccess Instance => _instance ??= new MapboxAccess();

        /// <summary>
        /// The Mapbox SDK takes the token from its saved configuration. This stub reads only the
        /// environment, so unless the token is set here, every request carries an empty
        /// access_token.
        /// </summary>
        public string AccessToken { get; set; } = Environment.GetEnvironmentVariable("MAPBOX_ACCESS_TOKEN") ?? "";
        public Geocoder Geocoder { get; }

        MapboxAccess() { Geocoder = new Geocoder(this); }

        public IAsyncRequest Request(string uri, Action<Response> callback, int timeout = 10, CanonicalTileId tileId = default(CanonicalTileId), string tilesetId = null)
        {
            string url = uri + (uri.Contains("?") ? "&" : "?") + "access_token=" + Uri.EscapeDataString(AccessToken);
            var request = UnityWebRequest.Get(url);
            request.timeout = timeout;
            var pending = new WebRequest(request);
            request.SendWebRequest().completed += _ =>
            {
                var response = new Response { RequestUrl = uri, StatusCode = (int)request.responseCode };
                if (pending.cancelled) response.AddException(new OperationCanceledException("Request aborted"));
                else if (request.result != UnityWebRequest.Result.Success) response.AddException(new Exception(request.error ?? ("HTTP " + request.responseCode)));
                else response.Data = request.downloadHandler?.data ?? Array.Empty<byte>();
                pending.IsCompleted = true;
                request.Dispose();
                callback?.Invoke(response);
            };
            return pending;
        }

        class WebRequest : IAsyncRequest
        {
            readonly UnityWebRequest _request;
            internal bool cancelled;
            public WebRequest(UnityWebRequest request) { _request = request; }
            public bool IsCompleted { get; set; }
            public HttpRequestType RequestType => HttpRequestType.Get;
            public void Cancel() { if (IsCompleted) return; cancelled = true; _request.Abort(); }
        }
    }
}

namespace Mapbox.Geocoding
{
    public abstract class GeocodeResource : IResource
    {
        protected const string Api = "https://api.mapbox.com/geocoding/v5/mapbox.places/";
        public string[] Types { get; set; }
        public abstract string GetUrl();
        /// <summary>
        /// Only Types reaches the query string. The SDK's forward resource also sends options such
        /// as country, bbox and proximity, which this stub has no members for.
        /// </summary>
        protected string Options() => Types != null && Types.Length > 0 ? "?types=" + string.Join(",", Types) : "";
    }

    public class ForwardGeocodeResource : GeocodeResource
    {
        public ForwardGeocodeResource(string query) { Query = query; }
        public string Query { get; set; }
        public override string GetUrl() => Api + Uri.EscapeDataString(Query ?? "") + ".json" + Options();
    }

    // Query holds (latitude, longitude); the request names longitude first.
    public class ReverseGeocodeResource : GeocodeResource
    {
        public ReverseGeocodeResource(Vector2d query) { Query = query; }
        public Vector2d Query { get; set; }
        public override string GetUrl() => Api + Query.y.ToString(CultureInfo.InvariantCulture) + "," + Query.x.ToString(CultureInfo.InvariantCulture) + ".json" + Options();
    }

    /// <summary>
    /// Only these three fields of each feature are read from the answer. Json.NET skips the others
    /// that the SDK's Feature carries, such as its id, bbox and geometry.
    /// </summary>
    public class Feature
    {
        [JsonProperty("text")] public string Text { get; set; }
        [JsonProperty("place_name")] public string PlaceName { get; set; }
        [JsonProperty("center")][JsonConverter(typeof(LonLatToVector2dConverter))] public Vector2d Center { get; set; }
    }

    public abstract class GeocodeResponse
    {
        [JsonProperty("features")] public List<Feature> Features { get; set; }
    }

    public class ForwardGeocodeResponse : GeocodeResponse
    {
    }

    public class ReverseGeocodeResponse : GeocodeResponse
    {
    }

    // The callback receives the parsed answer, or null when the request or the parse failed.
    public class Geocoder
    {
        readonly IFileSource _fileSource;

        public Geocoder(IFileSource fileSource) { _fileSource = fileSource; }

        public IAsyncRequest Geocode(ForwardGeocodeResource geocode, Action<ForwardGeocodeResponse> callback) => Send(geocode, callback);
        public IAsyncRequest Geocode(ReverseGeocodeResource geocode, Action<ReverseGeocodeResponse> callback) => Send(geocode, callback);

        IAsyncRequest Send<T>(GeocodeResource geocode, Action<T> callback) where T : GeocodeResponse
        {
            return _fileSource.Request(geocode.GetUrl(), response =>
            {
                T data = null;
                if (!response.HasError)
                {
                    try { data = Mapbox.Json.JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(response.Data), JsonConverters.Converters); }
                    catch (JsonException) { }
                }
                callback?.Invoke(data);
            });
        }
    }
}
