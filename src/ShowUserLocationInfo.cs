/*
 * A label's text follows the camera's real-world place name. Once the map manager reports
 * initialization, LateUpdate adds frame time to two timers. Every 3 seconds it sends the camera's
 * local XYZ to OnShowUserLocationXYZ. Every 15 seconds it converts the camera position to latitude
 * and longitude and sends a reverse-geocode request. The callback stores the response and raises
 * OnGeocoderResponse. The handler subscribed in Awake then writes the place name into the Text
 * component. LateUpdate swallows any exception it throws.
 */
using Mapbox.Geocoding;
using Mapbox.Json;
using Mapbox.Unity;
using Mapbox.Unity.Map;
using UnityEngine;
using UnityEngine.UI;
using System;
using Mapbox.Utils;
using Mapbox.Utils.JsonConverters;
using Mapbox.Unity.Location;
using Mapbox.Unity.Utilities;
using Mapbox.Map;

using System.Collections.Generic;

using UnityEngine.Networking;
using System.Collections;
public class ShowUserLocationInfo : CreateCustomObjects
{
    public Transform ParentTarget;
    /// <summary>
    /// Seconds between position reports. LateUpdate subtracts this instead of resetting the timer,
    /// so any overshoot carries into the next period.
    /// </summary>
    float uptoTime = 3f;

    Text mText;
    bool _isInitialized = false;


    float uptoTimeAddr = 15f; // 주소를 가져오는 주기를 느리게 
    bool isSetTargetForm = false;


    string lastStrLatLng = String.Empty;

    UnwrappedTileId oldCenterTile;

    ILocationProvider _locationProvider;
    /// <summary>
    /// Fetches the transform-based provider from LocationProviderFactory on first read and caches
    /// it.
    /// </summary>
    ILocationProvider LocationProvider
    {
        get
        {
            if (_locationProvider == null)
            {
                _locationProvider = LocationProviderFactory.Instance.TransformLocationProvider;
            }

            return _locationProvider;
        }
    }
    BestHttpController networking;

    Vector3 _targetPosition;

    ReverseGeocodeResource _resource;
    Mapbox.Geocoding.Geocoder _geocoder;

    Vector2d _coordinate;
    bool _hasResponse;
    public bool HasResponse
    {
        get { return _hasResponse; }
    }
    public ReverseGeocodeResponse Response { get; private set; }
    public event EventHandler<EventArgs> OnGeocoderResponse;
    private void Awake()
    {
        // LateUpdate does nothing until this callback sets the flag.
        LocationProviderFactory.Instance.mapManager.OnInitialized += () => _isInitialized = true;

        _geocoder = MapboxAccess.Instance.Geocoder;     
        // One resource is reused for every request. HandleUserInput only replaces its Query before
        // each call.
        _resource = new ReverseGeocodeResource(_coordinate);
        OnGeocoderResponse += SearchLocation_OnGeocoderResponse;
    }

    void Start()
    {
        InitText();

    }
    /// <summary>
    /// Has no yield, so it is not an iterator. The plain call from Start runs it at once and caches
    /// the Text that receives place names.
    /// </summary>
    IEnumerator InitText()
    {
        mText = gameObject.GetComponent<Text>();
        return null;
    }
    void LateUpdate()
    {
        try
        {
            if (_isInitialized)
            {
                Vector2d currLatLng = Vector2d.zero;
                float cycleTime = Time.deltaTime;
                passedTime += cycleTime;

                // At 60 fps deltaTime is about 0.0167, so roughly 180 frames pass before this
                // branch runs.
                if (passedTime >= uptoTime)
                {
                    Transform camTrans = Camera.main.transform;
                    InformationEventArgs infomationEventArgs = new InformationEventArgs("  " + camTrans.localPosition.x + ", " + camTrans.localPosition.y + ", " + camTrans.localPosition.z);
                    OnShowUserLocationXYZ(infomationEventArgs);

                    currLatLng = new Vector2(camTrans.position.x, camTrans.position.z).GetGeoPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);

                  

                    passedTime -= uptoTime;

                }
                float cycleTimeAddr = Time.deltaTime;
                passedTimeAddr += cycleTimeAddr;

                if (passedTimeAddr>=uptoTimeAddr)
                {
                    Transform camTransAddr = Camera.main.transform;
                    // Camera x and z are treated as map-plane coordinates and converted with
                    // MathCalc's center and scale.
                    currLatLng = new Vector2(camTransAddr.position.x, camTransAddr.position.z).GetGeoPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                    HandleUserInput(currLatLng);

                    passedTimeAddr -= uptoTimeAddr;
                }
            }
        }
        catch (Exception e)
        { }
    }

    float passedTime = 0f;
    float passedTimeAddr = 0f;
    private void HandleUserInput(Vector2d searchLatlng)
    {
        // Cleared first, so HasResponse reads false until this query's callback arrives.
        _hasResponse = false;
        _resource.Query = searchLatlng;
        // With no geocoder, no request is sent and HasResponse stays false.
        if (_geocoder != null)
        {
            _geocoder.Geocode(_resource, HandleGeocoderResponse);
        }

    }
    private void HandleGeocoderResponse(ReverseGeocodeResponse res)
    {
        _hasResponse = true;
        Response = res;

        if (OnGeocoderResponse != null)
        {
            OnGeocoderResponse(this, EventArgs.Empty);
        }
    }
    void SearchLocation_OnGeocoderResponse(object sender, EventArgs e)
    {
        // Serializes the response to indented JSON and reads it token by token, rather than
        // through typed properties.
        Mapbox.Json.JsonReader r = new Mapbox.Json.JsonTextReader(new System.IO.StringReader(JsonConvert.SerializeObject(Response, Formatting.Indented, JsonConverters.Converters)));
        bool locationName = false;
        while (r.Read())
        {
            // The token right after the first one containing "place_name" becomes the label text.
            // The return ignores any later matches.
            if (locationName)
            {
                mText.text = r.Value.ToString();
                return;
            }
            else if (r.Value != null && r.Value.ToString().Contains("place_name"))
            {
                locationName = true;
            }
        }

    }

    /// <summary>
    /// Serializable place-result shape. Because attribution is private, Unity's serializer skips
    /// it.
    /// </summary>
    [Serializable]
    public class FeatureGeojsonPlaces
    {
        public string type;
        public string[] query;
        public List<Feature> features;
        string attribution;
    }

    void OnDestroy()
    {

    }
}
