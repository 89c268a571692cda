/*
 * Places downloaded custom models on a Cesium-georeferenced globe. A resource request's completion
 * event hands a list of models to LoadCustomModels, which either downloads each model's glTF first
 * or passes it straight to CreatePOILayerVisualizers. SetCustomModle asks an elevation web service
 * for the height at the model's latitude and longitude, stores longitude, latitude and elevation
 * in LatLngHeight, and then calls its callback, such as PositionScaleRectTransform. That method
 * applies scale and yaw, converts the position through Earth-centred coordinates into Unity space,
 * and settles the height with line and ray casts. It then attaches a Rigidbody, a globe anchor and
 * an AI manager instance.
 */
using System.Collections;
using System.Collections.Generic;
using Mapbox.Unity.Utilities;
using UnityEngine;
using UnityEngine.Networking;
using Mapbox.Unity.MeshGeneration.Factories;
using UnityEngine.Events;
using TriLibCore;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using Unity.Mathematics;
using GLTFast;
using http = UnityEngine.Networking;
using CesiumForUnity;
using Camera = UnityEngine.Camera;

/// <summary>
/// 该类负责生成定制模型在指定经纬度的地图上。
/// </summary>
public partial class CreateCustomBuildings : CreateCustomObjects {

    private float uptoTime = 3f;
    private float passedTime = 0f;

    /// <summary>
    /// Counts completions of the requester created in _map_OnUpdated;
    /// SrvRequester_VisitSrvResourceEnd is the only place that changes it.
    /// </summary>
    private int downloadCount = 0;
    /// <summary>
    /// The parameterless LoadResources stays suspended until this holds a non-empty URL.
    /// </summary>
    private string mapUpdateCustomUrl = "";

    Vector2dBounds currentBounds;

    private Vector2d lastVec = Vector2d.zero;
    private double3 lastLocation = 0;


    public SwitchPlayer player;


    [SerializeField]
    Material planeMaterial;

    [SerializeField]
    GameObject mylight;

    [SerializeField]
    GameObject AIManager;


    void Awake()
    {
        Debugger.Log("CreateCustomBuildingsCreateCustomBuildings");
        
    }

    void Start()
    {
    }

    void _map_OnInitialized()
    {
    }

    private void ChangeBounds(Vector2d centerLatlng)
    {
    }

    private bool IsUrlUpdated()
    {
        if (string.IsNullOrEmpty(mapUpdateCustomUrl))
            return false;

        return true;
    }


    private IEnumerator LoadResources()
    {
        // WaitUntil re-checks IsUrlUpdated every frame, so nothing is requested while the URL is
        // empty.
        yield return new WaitUntil(IsUrlUpdated);
        ServerResRequester srvRequester = new ServerResRequester();
        // The handler is subscribed before the request starts, so the completion event that
        // carries the model list cannot be missed.
        srvRequester.VisitSrvResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        yield return StartCoroutine(srvRequester.GetModelResources(mapUpdateCustomUrl));
    }

    //加载资源
    private IEnumerator LoadResources(string resourceUrl)
    {
        ServerResRequester srvRequester = new ServerResRequester();
        srvRequester.VisitSrvResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        yield return StartCoroutine(srvRequester.GetModelResources(resourceUrl));
    }

    /// <summary>
    /// VisitResult must really be a List&lt;CustomModle&gt;; any other type makes the cast throw
    /// here. Loading runs as its own coroutine, so the requester's coroutine can finish
    /// independently.
    /// </summary>
    private void SrvRequester1_VisitSrvResourceEnd(object sender, InformationEventArgs e)
    {
        MathCalc.IsResRequestFinish = false;
        StartCoroutine(LoadCustomModels((List<CustomModle>)e.VisitResult));

    }

    /// <summary>
    /// Each map update replaces the shared requester with a new one whose completion only
    /// increments downloadCount.
    /// </summary>
    void _map_OnUpdated()
    {      
        srvRequester = new ServerResRequester();
        srvRequester.VisitSrvResourceEnd += SrvRequester_VisitSrvResourceEnd;
     }

    ServerResRequester srvRequester;

    private void SrvRequester_VisitSrvResourceEnd(object sender, InformationEventArgs e)
    {
        downloadCount += 1;
    }

    /// <summary>
    /// Returns the shared MathCalc.IsResRequestFinish flag unchanged; the load paths in this class
    /// only ever set it to false.
    /// </summary>
    private bool IsGetCustomBuildingList()
    {
        if (MathCalc.IsResRequestFinish == false)
            return false;

        return true;
    }
    
    //加载模型
    private IEnumerator LoadCustomModels(List<CustomModle> models)
    {
        MathCalc.IsResRequestFinish = false;
        // A single requester serves every model still missing bytes, and each yield waits for the
        // previous download, so models load strictly one after another.
        ServerResRequester srvRequester = new ServerResRequester();

        foreach (CustomModle csb in models)
        {
            if (csb.GltfBytes == null)//基本不会走到这里，已预加载
            {
                Debugger.Log("LoadCustomModels GltfUrl " + csb.GltfUrl);
                // A one-second pause and a "Loading:" event come before each download; preloaded
                // models skip both.
                yield return new WaitForSeconds(1f);
                InformationEventArgs infoLoad = new InformationEventArgs("Loading:" + csb.name + "...");
                OnCustomBuildingLoad(infoLoad);
                yield return StartCoroutine(srvRequester.LoadModelGltf(csb, CreatePOILayerVisualizers));
            }
            else
            {
                CreatePOILayerVisualizers(csb);
            }
        }

        // The final two-second wait only delays the moment this coroutine reports completion.
        yield return new WaitForSeconds(2f);
    }
    

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Fetches ground elevation for cm, fills cm.LatLngHeight and then invokes actionCallBack(cm,
    /// go). If the request fails, the status is not OK or no results come back, the callback is
    /// never invoked and go stays where it is.
    /// </summary>
    public IEnumerator SetCustomModle(
      CustomModle cm,
      GameObject go,
      Action<CustomModle, GameObject> actionCallBack)
    {

        string apiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        double latitude = 37.7749; 
        double longitude = -122.4194;
        // LatLng.x is read as latitude and LatLng.y as longitude.
        latitude = cm.LatLng.x;
        longitude = cm.LatLng.y;

        // Invariant formatting keeps '.' as the decimal separator in any culture, so 37.7749 is
        // never written as 37,7749.
        string elevationUrl = FormattableString.Invariant($"https://maps.googleapis.com/maps/api/elevation/json?locations={latitude},{longitude}&key={apiKey}");
        // The key is masked before the URL is logged.
        Debugger.Log("elevationUrl:" + elevationUrl.Replace(apiKey, "***"));
        using (http.UnityWebRequest webRequest = http.UnityWebRequest.Get(elevationUrl))
        {
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // The coroutine resumes once the response arrives; the using block disposes the
            // request afterwards.
            yield return webRequest.SendWebRequest();

            try
            {
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(webRequest.error);
                }
                else
                {
                    // Parse the JSON response
                    ElevationResponse response = JsonConvert.DeserializeObject<ElevationResponse>(webRequest.downloadHandler.text);

                    // Only the first result is used.
                    if (response.Status == "OK" && response.Results.Count > 0)
                    {
                        double elevation = response.Results[0].Elevation;
                        // The components are ordered longitude, latitude, height, which is the
                        // order the Cesium ellipsoid conversion in PositionScaleRectTransform
                        // expects.
                        cm.LatLngHeight = new double3(longitude, latitude, elevation);
                        Debugger.Log($"Elevation: {elevation} meters");
                        // The callback runs inside the try, so an exception thrown by it is caught
                        // and logged below.
                        actionCallBack.Invoke(cm, go);

                    }
                    else
                    {
                        Debugger.Log("GetElevation No results found.");
                    }

                }
            }
            catch (Exception ex)
            {
                Debugger.LogException(ex);
            }
        }
    }

    /// <summary>
    /// 调整定制模型的位置，旋转角，比例。
    /// </summary>
    public void PositionScaleRectTransform(CustomModle cm, GameObject go)
    {
        Debugger.Log("PositionScaleRectTransform" + cm.LatLngHeight.ToString());
        double3 location = new double3(cm.LatLngHeight.x, cm.LatLngHeight.y, cm.LatLngHeight.z);
        // One scale string sets all three axes, so "2" gives (2, 2, 2).
        if (cm != null && !String.IsNullOrEmpty(cm.scale))
            go.transform.localScale = new Vector3(float.Parse(cm.scale), float.Parse(cm.scale), float.Parse(cm.scale));

        // Only a yaw about Y is applied, and it replaces any existing rotation.
        if (cm != null && !String.IsNullOrEmpty(cm.rotation))
            go.transform.rotation = Quaternion.Euler(0, float.Parse(cm.rotation), 0);

        double3 ecevLocation = new double3(0);
        double3 unityLocation = new double3(0);
        // Longitude, latitude and height become Earth-centred coordinates, then the shared
        // georeference maps them into Unity space.
        ecevLocation = CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(cm.LatLngHeight);
        unityLocation = CesiumGeoRef.Instance.georeference.TransformEarthCenteredEarthFixedPositionToUnity(ecevLocation);
        // Y is the negated elevation instead of the converted Unity Y, so an elevation of 50 puts
        // the model at y = -50 before the casts below adjust it.
        Vector3 position = new Vector3((float)unityLocation.x, -(float)(cm.LatLngHeight.z), (float)unityLocation.z);
        go.transform.position = position;
        try
        {
            // Exceptions from the collider setup or from the load-finished event are logged and
            // placement still continues.
            Vector3 center = MathCalc.SetBoxCollider1(go.transform, Vector3.zero);
            Debugger.Log("1111111111111111111111" + center.ToString());
            InformationEventArgs e = new InformationEventArgs();
            e.VisitResult = cm.LatLng;
            e.Information = "0";
            OnCustomBuildingLoadFinished(e);
        }
        catch (System.Exception ex)
        {
            Debugger.Log(ex.ToString());
        }

        float groundHeight = 0 ;
        RaycastHit hit;
        // Transforming the Earth-centred origin (0,0,0) yields the Unity position of the Earth's
        // centre, not of the player.
        double3 playerPos = PlayerCoordinates.Ins.georeference.TransformEarthCenteredEarthFixedPositionToUnity(new double3(0));
        // The line runs from the model toward the Earth's centre; the distance to the first
        // collider becomes the new Y, and it stays 0 if nothing is hit.
        if (Physics.Linecast(go.transform.position, (float3)playerPos, out hit))
        {
            groundHeight = Vector3.Distance(go.transform.position, hit.point);
        }

        // X and Z are kept. For example, a hit 12 units away gives y = 12.
        go.transform.position = new Vector3(go.transform.position.x, groundHeight, go.transform.position.z);
  

        // A collider below sets Y to 30 above that collider's transform origin, not above the hit
        // point. Only when nothing is below is an upward ray tried, and that snaps Y to the origin
        // of the object above.
        if (Physics.Raycast(go.transform.position, Vector3.down, out hit))
        {
            if (hit.collider != null)
            {
                go.transform.position = new Vector3(go.transform.position.x, hit.transform.position.y + 30, go.transform.position.z);
                Debugger.Log("down go.transform.localposition:"+ go.transform.localPosition.ToString());
            }
        }
        else if(Physics.Raycast(go.transform.position, Vector3.up, out hit))
        {
            if (hit.collider != null)
            {
                Debugger.Log("hitGround up:" + hit.transform.position.ToString());
                go.transform.position = new Vector3(go.transform.position.x, hit.transform.position.y, go.transform.position.z);
            }
        }
    
        // X, Z and all rotation are frozen, so physics can move the model only vertically.
        Rigidbody rigidbody = go.AddComponent<Rigidbody>();
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX |
                                RigidbodyConstraints.FreezePositionZ |
                                RigidbodyConstraints.FreezeRotation;

        // The globe anchor ties the object to its position on the globe.
        CesiumGlobeAnchor objectAnchor = go.AddComponent<CesiumGlobeAnchor>();

        // The AI manager copy becomes a child placed at the model's position with unit local
        // scale.
        var agent = Instantiate(AIManager);
        agent.transform.SetParent(go.transform);
        agent.transform.position = go.transform.position;
        agent.transform.localScale = Vector3.one;
    }
}
