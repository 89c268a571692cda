/*
 * Tracks the local player's geographic position in one of two modes chosen by GameStart.isMapbox:
 * a Cesium globe read through camera globe anchors, or a Mapbox map read from the player's
 * transform. Start restores the last longitude, latitude and height from PlayerPrefs, and a
 * repeating save plus OnApplicationQuit write them back. Update samples coordinates once per
 * interval, then UpdateLocation broadcasts a position string every few seconds. Once enough time
 * has accumulated and the player has moved far enough, UpdateLocation also sends a reverse geocode
 * whose callback extracts the place name and broadcasts it through EventMgr. Apart from the lazy
 * lookup of the local player and its MirrorPlayer, Update does nothing until both are found.
 */
using System;
using CesiumForUnity;
using Mapbox.Geocoding;
using Mapbox.Unity;
using Mapbox.Unity.Map;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using Mapbox.Utils.JsonConverters;
using MS;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Mapbox.Json;
using Mapbox.Unity.Location;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Keeps paired state per mode: CurrentCoordinates, CurrentECEF and lastCoordinates for Cesium, and
/// CurrentMapboxCoordinates, CurrentMapboxECEF and lastMapboxCoordinates for Mapbox. Only the pair
/// for the active mode is updated.
/// </summary>
public class PlayerCoordinates : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so any script that reads it before this component's
    /// Start runs gets null.
    /// </summary>
    public static PlayerCoordinates Ins { get; set; }

    /// <summary>地图缩放比例，行走的步长随之缩放（1 为原始比例）</summary>
    public float mapScale = 1f;
    /// <summary>场景里的站立、第一人称、第三人称摄像机，MirrorPlayer 每帧从这里取</summary>
    public GameObject standCam;
    public GameObject firstPersonCam;
    public GameObject thirdPersonCam;
    /// <summary>大世界里玩家放置的物体（艺术品等）的父物体</summary>
    public GameObject mirrorPlayerParent;

    /// <summary>
    /// Longitude, latitude and height from the main camera's globe anchor, refreshed at most once
    /// per interval and only in Cesium mode.
    /// </summary>
    public double3 CurrentCoordinates { get; set; }

    /// <summary>
    /// Earth-centred, Earth-fixed position of the main camera in metres. It is compared with
    /// lastLocationECEF to decide whether the player has moved far enough to geocode again.
    /// </summary>
    public double3 CurrentECEF { get; set; }

    public Vector3 CurrentPosition { get; set; }

    /// <summary>
    /// Result of WorldToGeoPosition, with latitude in x and longitude in y, the same order Start
    /// passes to SetCenterLatitudeLongitude.
    /// </summary>
    public Vector2d CurrentMapboxCoordinates { get; set; }

    /// <summary>
    /// Holds the player's Unity world position rather than ECEF. Assigning the Vector3 drops z, so
    /// the Mapbox distance test uses only x and y.
    /// </summary>
    public Vector2 CurrentMapboxECEF { get; set; }

    /// <summary>
    /// Cleared when HandleUserInput starts a query and set once HandleGeocoderResponse runs; the
    /// other geocode calls do not clear it first.
    /// </summary>
    public bool HasResponse
    {
        get { return _hasResponse; }
    }
    private Vector3 _targetPosition;
    /// <summary>
    /// A single resource is reused for every reverse geocode, and each caller overwrites Query just
    /// before calling Geocode.
    /// </summary>
    private ReverseGeocodeResource _resource;

    public ReverseGeocodeResponse Response { get; private set; }

    private Geocoder _geocoder;
    private Vector2d _coordinate;
    private bool _hasResponse;

    public event EventHandler<EventArgs> OnGeocoderResponse;
    public string apiKey = "YOUR_GOOGLE_API_KEY";
    Vector2d lastMapboxCoordinates = Vector2d.zero;
    /// <summary>
    /// Seconds between coordinate samples in Update.
    /// </summary>
    float interval = 1;
    /// <summary>
    /// Starts at the Earth's centre, so the first distance against a real ECEF position is roughly
    /// the Earth's radius and easily passes the 100 metre test.
    /// </summary>
    double3 lastLocationECEF = new double3(0, 0, 0);
    Vector2 lastMapboxLocationECEF = Vector2.zero;
    float timer = 0;
    /// <summary>
    /// Seconds between position broadcasts in UpdateLocation.
    /// </summary>
    float uptoTime = 3;
    /// <summary>
    /// Seconds that must accumulate before UpdateLocation considers a new reverse geocode.
    /// </summary>
    float uptoTimeAddr = 10;

    /// <summary>
    /// Starts a reverse geocode and, one frame later, calls action; action does not wait for the
    /// geocoder, so HasResponse may still be false when it runs.
    /// </summary>
    public IEnumerator HandleUserInput(Vector2d searchLatlng, Action<Vector2d> action)
    {
        _hasResponse = false;
        // Cesium mode passes searchLatlng unchanged, while Mapbox mode swaps x and y before
        // querying.
        if (!GameStart.isMapbox)
        {
            _resource.Query = searchLatlng;
        }
        else
        {
            _resource.Query = new Vector2d(searchLatlng.y, searchLatlng.x);
        }

        if (_geocoder != null)
        {
            _geocoder.Geocode(_resource, HandleGeocoderResponse);
        }

        yield return null;
        // Receives the original, unswapped input in both modes.
        action(searchLatlng);
    }

    /// <summary>
    /// Callback for every Geocode call in this class. It serializes the response back to indented
    /// JSON and walks the tokens. The token right after the first token whose value contains
    /// place_name becomes the place name, which is broadcast via UpdateLocationInfo and kept in
    /// currLocation.
    /// </summary>
    private void HandleGeocoderResponse(ReverseGeocodeResponse res)
    {
        _hasResponse = true;
        Response = res;

        string jsonStr = JsonConvert.SerializeObject(Response, Formatting.Indented, JsonConverters.Converters);
        Debugger.Log("jsonStr==============" + jsonStr);
        if (!GameStart.isMapbox)
        {
            JsonReader reader = new JsonTextReader(new StringReader(jsonStr));

            // The Read inside this log call advances the reader by one token, so the line does
            // more than log.
            Debugger.Log("reader.Read()==========="+reader.Read());
            bool nextIsPlaceName = false;
            // The flag set on one pass is acted on in the next pass. For example, a property token
            // place_name followed by a string token yields that string.
            while (reader.Read())
            {
                if (nextIsPlaceName)
                {
                    EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo,reader.Value.ToString());
                    currLocation = reader.Value.ToString();
                    // Only the first match is used, and any later place names are ignored.
                    break;
                }
                if (reader.Value != null && reader.Value.ToString().Contains("place_name"))
                {
                    nextIsPlaceName = true;
                }
            }
        }
        else
        {
            JsonReader reader = new JsonTextReader(new StringReader(jsonStr));

            Debugger.Log("reader.Read()==========="+reader.Read());
            bool nextIsPlaceName = false;
            while (reader.Read())
            {
                if (nextIsPlaceName)
                {
                    // Mapbox mode also broadcasts the player's current latitude and longitude
                    // through UpdatePlayerPos before the place name.
                    Vector2d v2 = map.WorldToGeoPosition(player.transform.position);
                    string posStr = "  " + v2.x.ToString() + ", " +  v2.y.ToString();
                    EventMgr.Ins.ExecuteEvent(EventTypes.UpdatePlayerPos, posStr);
                    Debugger.Log("mTextmTextmTextmTextmTextmTextmTextmTextmText" + reader.Value.ToString());
                    EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo,reader.Value.ToString());
                    currLocation = reader.Value.ToString();
                    break;
                }
                if (reader.Value != null && reader.Value.ToString().Contains("place_name"))
                {
                    Debugger.Log("reader.Value==========="+reader.Value.ToString());
                    nextIsPlaceName = true;
                }
            }
        }
    }

    private void SearchLocation_OnGeocoderResponse(object sender, EventArgs e)
    {
        string jsonStr = JsonConvert.SerializeObject(Response, Formatting.Indented, JsonConverters.Converters);
        Debugger.Log(jsonStr);
        JsonReader reader = new JsonTextReader(new StringReader(jsonStr));

        bool nextIsPlaceName = false;
        Debugger.Log("reader.Value==========="+reader.Value.ToString());
        while (reader.Read())
        {
            if (nextIsPlaceName)
            {
                break;
            }
            if (reader.Value != null && reader.Value.ToString().Contains("place_name"))
            {
                nextIsPlaceName = true;
            }
        }
    }

    /// <summary>
    /// Runs before Start, so the geocoder and the reusable resource exist before any query.
    /// _coordinate is never assigned, so the resource starts at the default Vector2d until Query is
    /// overwritten.
    /// </summary>
    private void Awake() {
        _geocoder = MapboxAccess.Instance.Geocoder;
        _resource = new ReverseGeocodeResource(_coordinate);
    }

    public Camera CesiumDynamicCam;
    public Transform camViewDetectCubeRoot;

    AbstractMap map;
    
    public CesiumGeoreference georeference;
    void Start()
    {
        Ins = this;
        map = AbstractMap.Instance;
        // Cesium uses two anchors. The one on CesiumDynamicCam receives the restored position,
        // while the main camera's anchor is the one sampled and saved.
        cesiGlobeAnchor = CesiumDynamicCam.GetComponent<CesiumGlobeAnchor>();
        dynCamGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
        // Each empty saved string falls back to its GameStart value on its own; a missing height
        // alone still keeps the saved longitude and latitude.
        var lastCurrLongitude = PlayerPrefs.GetString(LocalData.currLongitudePre, "");
        var lastCurrLat = PlayerPrefs.GetString(LocalData.currLatitudePre, "");
        var lastCurrheight = PlayerPrefs.GetString(LocalData.currHeightPre, "");
        if (string.IsNullOrEmpty(lastCurrLongitude))
        {
            lastCurrLongitude = GameStart.longitude;
        }

        if ( string.IsNullOrEmpty(lastCurrLat))
        {
            lastCurrLat = GameStart.latitude;
        }

        if (string.IsNullOrEmpty(lastCurrheight))
        {
            lastCurrheight = GameStart.height;
        }

        ServerResRequester serverResRequester = new ServerResRequester();
        // Passes latitude before longitude. The restored values are used even in Mapbox mode,
        // where the map is then centred on GameStart's values instead.
        StartCoroutine(serverResRequester.GetRemovedTilesFromServer(lastCurrLat, lastCurrLongitude));
        if (!GameStart.isMapbox)
        {
            Cesium3DTileset tileset = null;
            if (georeference.GetComponentInChildren<Cesium3DTileset>() != null)
            {
                tileset = georeference.transform.GetChild(0).GetComponent<Cesium3DTileset>();
            }

            // The tileset refines at a screen-space error of 16 and may cache 1024 * 1024 * 512 =
            // 536,870,912 bytes, or 512 MiB.
            tileset.maximumScreenSpaceError = 16;
            tileset.maximumCachedBytes = 1024 * 1024 * 512;

            Debugger.Log("longitude====="+lastCurrLongitude);
            Debugger.Log("latitude====="+lastCurrLat);
            // Strings are saved with ToString() and read with double.Parse, both in the current
            // culture.
            cesiGlobeAnchor.longitudeLatitudeHeight = new double3(double.Parse(lastCurrLongitude), double.Parse(lastCurrLat), double.Parse(lastCurrheight));
        }
        else
        {
            // Mapbox mode ignores the saved position and starts at GameStart's coordinates;
            // SetCenterLatitudeLongitude takes latitude first.
            lastCurrLongitude = GameStart.longitude;
            lastCurrLat = GameStart.latitude;
            Debugger.Log("longitude====="+lastCurrLongitude);
            Debugger.Log("latitude====="+lastCurrLat);
            map.SetCenterLatitudeLongitude(new Vector2d(double.Parse(lastCurrLat), (double.Parse(lastCurrLongitude))));
        }
        
        // The first save comes after half a second and then every three seconds, independent of
        // frame rate.
        InvokeRepeating(nameof(RealTimeSaveLonLat),0.5f,3);
    }
    

    private float passedTime = 0;
    public GameObject transmitTargetPointObj;
    /// <summary>
    /// Each branch returns early until the local player and its MirrorPlayer exist and the player
    /// is not loading, so no position is written during a load.
    /// </summary>
    void RealTimeSaveLonLat()
    {
        if (!GameStart.isMapbox)
        {
            if (player == null)
            {
                return;
            }

            if (dynCamGlobeAnchor == null)
            {
                return;
            }

            if (mirrorPlayer == null)
            {
                return;
            }

            if (mirrorPlayer.isLoading)
            {
                return;
            }

            // Reads the main camera's anchor, the same one Update samples, not the
            // CesiumDynamicCam anchor that Start restored.
            var longitude = dynCamGlobeAnchor.longitudeLatitudeHeight.x.ToString();
            var latitude = dynCamGlobeAnchor.longitudeLatitudeHeight.y.ToString();
            var height = dynCamGlobeAnchor.longitudeLatitudeHeight.z.ToString();

            PlayerPrefs.SetString(LocalData.currLongitudePre, longitude);
            PlayerPrefs.SetString(LocalData.currLatitudePre, latitude);
            PlayerPrefs.SetString(LocalData.currHeightPre, height);
        }
        else
        {
            if (player == null)
            {
                return;
            }

            if (mirrorPlayer == null)
            {
                return;
            }

            if (mirrorPlayer.isLoading)
            {
                return;
            }

            // CenterLatitudeLongitude holds latitude in x and longitude in y, hence the crossed
            // assignment. Height is not written here, so any stored height stays as it was.
            var longitude = map.CenterLatitudeLongitude.y.ToString();
            var latitude = map.CenterLatitudeLongitude.x.ToString();

            PlayerPrefs.SetString(LocalData.currLongitudePre, longitude);
            PlayerPrefs.SetString(LocalData.currLatitudePre, latitude);
        }
    }
    
    private CesiumGlobeAnchor cesiGlobeAnchor;
    private CesiumGlobeAnchor dynCamGlobeAnchor;

    private float passedTimeAddr = 0;
    private double3 lastCoordinates = new double3(0, 0, 0);
    public string currLocation;
    /// <summary>
    /// Finds the local player on one frame and its MirrorPlayer on a later one, returning early
    /// each time. Sampling and UpdateLocation start only after both are known.
    /// </summary>
    void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }

        if (mirrorPlayer == null)
        {
            if (player != null)
            {
                if (player.GetComponent<MirrorPlayer>() != null)
                {
                    mirrorPlayer = player.GetComponent<MirrorPlayer>();
                }
            }

            return;
        }
        
        timer += Time.deltaTime;
        // Resetting timer to zero drops the overshoot. For example, 1.02 seconds accumulated
        // against a 1 second interval still leaves a full second before the next sample.
        if(timer >= interval)
        {
            if (!GameStart.isMapbox)
            {
                CurrentCoordinates = new double3(dynCamGlobeAnchor.longitudeLatitudeHeight.x, dynCamGlobeAnchor.longitudeLatitudeHeight.y,
                    dynCamGlobeAnchor.longitudeLatitudeHeight.z);
                CurrentECEF = new double3(dynCamGlobeAnchor.positionGlobeFixed.x, dynCamGlobeAnchor.positionGlobeFixed.y, dynCamGlobeAnchor.positionGlobeFixed.z);
            }
            else
            {     
                CurrentMapboxCoordinates = map.WorldToGeoPosition(player.transform.position);
                // The Vector3 to Vector2 conversion keeps x and y in world units.
                CurrentMapboxECEF = player.transform.position;
            }

            timer = 0;
        }
        
        UpdateLocation();
    }

    /// <summary>
    /// Called every frame from Update. Any exception inside is logged here rather than propagated
    /// out of Update.
    /// </summary>
    public void UpdateLocation()
    {
        try
        {
            if (PlayerRolesMaster.Ins != null)
            {
                var delta = Time.deltaTime;
                passedTime += delta;
                if (passedTime >= uptoTime)
                {
                    var posStr = "";
                    // Cesium writes longitude then latitude, while the Mapbox Vector2d gives
                    // latitude then longitude, so the string order differs by mode.
                    if (!GameStart.isMapbox)
                    {
                        var camGeoPos = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                        posStr = "  " + camGeoPos.x.ToString() + ", " +
                                 camGeoPos.y.ToString();
                    }
                    else
                    {
                        Vector2d v2 = map.WorldToGeoPosition(player.transform.position);
                        posStr = "  " + v2.x.ToString() + ", " +  v2.y.ToString();
                    }

                    InformationEventArgs coordArgs = new InformationEventArgs(posStr);
                    EventMgr.Ins.ExecuteEvent(EventTypes.UpdatePlayerPos, posStr);
                    OnShowUserLocationXYZ(coordArgs);
                    // Subtracting keeps the overshoot: 3.02 seconds accumulated leaves 0.02 toward
                    // the next broadcast.
                    passedTime -= uptoTime;

                }

                var updateLocationDelta = Time.deltaTime;
                passedTimeAddr += updateLocationDelta;
                if (passedTimeAddr >= uptoTimeAddr)
                {
                    if (!GameStart.isMapbox)
                    {
                        // Requires both longitude and latitude to differ from the last geocoded
                        // values and the ECEF distance to exceed 100 metres. A move that leaves
                        // either value exactly equal does not trigger a query.
                        var LocationEunclESDis = math.length(CurrentECEF - lastLocationECEF);
                        if (lastCoordinates.x.Equals(CurrentCoordinates.x) == false &&
                            lastCoordinates.y.Equals(CurrentCoordinates.y) == false && LocationEunclESDis > 100)
                        {
                            // The last values are updated before the loading check, so movement
                            // made during a load counts as already handled.
                            lastCoordinates = CurrentCoordinates;
                            lastLocationECEF = CurrentECEF;

                            if (!mirrorPlayer.isLoading)
                            {
                                // Query takes latitude then longitude, which come from y and x of
                                // the Cesium coordinates.
                                _resource.Query = new Vector2d(CurrentCoordinates.y, CurrentCoordinates.x);

                                if (_geocoder != null)
                                {
                                    _geocoder.Geocode(_resource, HandleGeocoderResponse);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Applies the same rule in Mapbox mode with a threshold of 90 world units
                        // on the x,y plane. The query uses the Vector2d as is because it already
                        // holds latitude then longitude.
                        var LocationUnionESDis = math.length((float2)(CurrentMapboxECEF - lastMapboxLocationECEF));
                        if (lastMapboxCoordinates.x.Equals(CurrentMapboxCoordinates.x) == false &&
                            lastMapboxCoordinates.y.Equals(CurrentMapboxCoordinates.y) == false && LocationUnionESDis > 90)
                        {
                            lastMapboxCoordinates = CurrentMapboxCoordinates;
                            lastMapboxLocationECEF = CurrentMapboxECEF;

                            if (!mirrorPlayer.isLoading)
                            {
                                _resource.Query = new Vector2d(CurrentMapboxCoordinates.x, CurrentMapboxCoordinates.y); 

                                if (_geocoder != null)
                                {
                                    _geocoder.Geocode(_resource, HandleGeocoderResponse);
                                }
                            }
                        }
                        // Keeps any time beyond ten seconds toward the next check.
                        passedTimeAddr -= uptoTimeAddr;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogError("ShowUserLocation error:" + e.ToString());
        }
    }

    /// <summary>
    /// Reverse geocodes latlon in Mapbox mode without any movement check. It reads
    /// mirrorPlayer.isLoading, so Update must already have found the MirrorPlayer.
    /// </summary>
    public void UpdateLocationPrompt(Vector2d latlon)
    {
        if (GameStart.isMapbox)
        {
            if (!mirrorPlayer.isLoading)
            {
                _resource.Query = latlon;
                if (_geocoder != null)
                {
                    _geocoder.Geocode(_resource, HandleGeocoderResponse);
                }
            }
        }
    }

    public event EventHandler<InformationEventArgs> ShowUserLocationXYZ;
    /// <summary>
    /// Raises ShowUserLocationXYZ with the same string sent through EventMgr; with no subscribers
    /// the null check makes it a no-op.
    /// </summary>
    public void OnShowUserLocationXYZ(InformationEventArgs infoArgs)
    {
        if (ShowUserLocationXYZ != null)
        {
            ShowUserLocationXYZ(this, infoArgs);
        }
    }

    /// <summary>
    /// Reverse geocodes through a Google geocoding web request, sending latitude before longitude,
    /// and broadcasts the first result's formatted address through UpdateLocationInfo.
    /// </summary>
    IEnumerator GetAddress(double longitude, double latitude)
    {
        var baseUrl = "https://maps.googleapis.com/maps/api/geocode/json?latlng=" + latitude.ToString() +"," + longitude.ToString();
        var url = baseUrl + "&key=" + GameStart.googleMapKey;
        // Logs the URL without the key part.
        Debugger.Log("GetAddress url:" + baseUrl);
        using (var webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // Yields until the request finishes; the using block then disposes it on success and
            // failure alike.
            yield return webRequest.SendWebRequest();

            try
            {
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(webRequest.error);
                }
                else
                {
                    // JsonUtility fills fields by name, so results and formatted_address must
                    // match the response keys. An empty results array only logs.
                    GeocodingResponse1 response = JsonUtility.FromJson<GeocodingResponse1>(webRequest.downloadHandler.text);
                    if (response.results.Length > 0)
                    {
                        var address = response.results[0].formatted_address;
                        EventMgr.Ins.ExecuteEvent(EventTypes.UpdateLocationInfo,address);
                        Debugger.Log("Address: " + address);
                    }
                    else
                    {
                        Debugger.Log("No address found.");
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }
        }
    }
    
    /// <summary>
    /// Serializable container shaped like a GeoJSON feature collection, holding a type, the query
    /// terms and a list of Mapbox features.
    /// </summary>
    [Serializable]
    public class FeatureGeojsonPlaces
    {

        public string type;
        public string[] query;
        public List<Mapbox.Geocoding.Feature> features;
        private string attribution;

        public FeatureGeojsonPlaces()
        {

        }
    }

    /// <summary>
    /// Final save on quit, without the player or loading checks of the periodic save. Mapbox mode
    /// stores a height of 0, which Start parses if the next session runs in Cesium mode.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (!GameStart.isMapbox)
        {
            var lon = "";
            var lat = "";
            var height = "";

            // Reads the main camera's anchor, so it relies on Start having found it.
            var camGeoPos = dynCamGlobeAnchor.longitudeLatitudeHeight;
            lon = camGeoPos.x.ToString();
            lat = camGeoPos.y.ToString();
            height = camGeoPos.z.ToString();

            PlayerPrefs.SetString(LocalData.currLongitudePre, lon);
            PlayerPrefs.SetString(LocalData.currLatitudePre, lat);
            PlayerPrefs.SetString(LocalData.currHeightPre, height);
        }
        else
        {
            var lon = "";
            var lat = "";
            var height = "";
            
            lon = AbstractMap.Instance.CenterLatitudeLongitude.y.ToString();
            lat = AbstractMap.Instance.CenterLatitudeLongitude.x.ToString();
            height = "0";
            
            PlayerPrefs.SetString(LocalData.currLongitudePre, lon);
            PlayerPrefs.SetString(LocalData.currLatitudePre, lat);
            PlayerPrefs.SetString(LocalData.currHeightPre, height);
        }
    }

    private float maxSaveLonLatTimeInterval = 1;
    private float currSaveLonLatTimeInterval = 0;
    private Transform player;
    private MirrorPlayer mirrorPlayer;
}
 
    /// <summary>
    /// Shapes that GetAddress parses with JsonUtility; only results and each result's
    /// formatted_address are read.
    /// </summary>
    [Serializable]
    public class GeocodingResponse1
    {
        public GeocodingResult[] results;
    }

    [Serializable]
    public class GeocodingResult
    {
        public string formatted_address;
    }
