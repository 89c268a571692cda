/*
 * Spawns photo-frame objects for user images on a Mapbox map. Awake subscribes to the map's
 * initialization and update events, and every update destroys child objects whose names contain
 * "customBuilding" or "customImage". A resource request's completion event hands a list of
 * CustomImage records to LoadCustomImages. That method downloads missing image bytes for entries
 * near the map centre, or passes entries that already have bytes straight to SetImage. SetImage
 * instantiates the prefab, parses the bracketed scale, rotation and position strings, applies the
 * texture and Mercator position, and adds MovePhoto only to the current user's images.
 */
using System.Collections;
using System.Collections.Generic;
using Mapbox.Unity;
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
using Mapbox.Json;

/// <summary>
/// 该类负责生成定制模型在指定经纬度的地图上。
/// </summary>
public class CreateCustomImage : CreateCustomObjects
{

    private float uptoTime = 1f;
    private bool isMoved = true;
    private float passedTime = 0f;

    Vector2dBounds currentBounds;


    public SwitchPlayer player;
    Transform curTrans;
    /// <summary>
    /// Resolved from this same GameObject in Awake; if it is absent, no map events are subscribed.
    /// </summary>
    public AbstractMap _map;
    /// <summary>
    /// Becomes true once the map visualizer reports Finished.
    /// </summary>
    private bool _isInitialized;
    private Vector2d lastVec = Vector2d.zero;
    private string mapUpdateCustomUrl = "";
    public GameObject m_prefabOfPhotoFrame;
    float currUpdateTimeInterval=0;
    float maxUpdateTimeInterval = 10;
    // 订阅事件
    void Awake()
    {
       _map = this.gameObject.GetComponent<AbstractMap>();
        if (_map != null)
        {
            _map.OnInitialized += _map_OnInitialized;
            _map.OnUpdated += _map_OnUpdated;
        }
        else
        {
            Debugger.Log("AbstractMap is null");
        }
    }

    void _map_OnUpdated()
    {
        // Matching is by substring, and SetImage names every frame with "|customImage", so all
        // spawned images are cleared on each map update.
        Transform[] transList = transform.GetComponentsInRealChildren<Transform>(false);
        foreach (Transform t in transList)
        {
            if (t.gameObject.name.Contains("customBuilding") || t.gameObject.name.Contains("customImage"))
            {
                t.gameObject.Destroy();
            }
        }
        ChangeBounds(_map.CenterLatitudeLongitude);
    }

    private void _map_OnInitialized()
    {
        // Publishes the initial map centre as a string through LocalINIReader.
        LocalINIReader.CustomLatLng = _map.CenterLatitudeLongitude.ToString();
        ChangeBounds(_map.CenterLatitudeLongitude);
        _map.MapVisualizer.OnMapVisualizerStateChanged += delegate (Mapbox.Unity.Map.ModuleState s)
        {
            // Unity's overloaded equality makes this true once the component is destroyed, so late
            // state changes are ignored; states other than Finished do nothing.
            if (this == null) return;
            if (s == Mapbox.Unity.Map.ModuleState.Finished)
            {
                MathCalc.IsMapInitialized = true;
                _isInitialized = true;
                return;
            }
        };
    }

    void ChangeBounds(Vector2d centerLatlng)
    {
        

    }

    private IEnumerator LoadResources(string resourceUrl)
    {
        ServerResRequester srvRequester = new ServerResRequester();
        srvRequester.VisitSrvResourceEnd += SrvRequester1_VisitSrvResourceEnd;
        yield return StartCoroutine(srvRequester.GetImageResources(resourceUrl));
    }
    /// <summary>
    /// VisitResult must be a List&lt;CustomImage&gt;, otherwise the cast throws.
    /// </summary>
    private void SrvRequester1_VisitSrvResourceEnd(object sender, InformationEventArgs e)
    {
        MathCalc.IsResRequestFinish = false;
        StartCoroutine(LoadCustomImages((List<CustomImage>)e.VisitResult));

    }
    private IEnumerator LoadCustomImages(List<CustomImage> modles)
    {
        MathCalc.IsResRequestFinish = false;
        ServerResRequester srvRequester = new ServerResRequester();
        foreach (CustomImage csb in modles)
        {
            if (csb.ImageBytes == null)//基本不会走到这里，已经预先加载 
            {
                // lat and lng are joined as "lat,lng" for parsing. Entries that
                // IsLatLngNeighboring rejects are logged and skipped, and surviving entries
                // download one at a time.
                if (CommonFunction.IsLatLngNeighboring(Mapbox.Unity.Utilities.Conversions.StringToLatLon(csb.lat + "," + csb.lng), _map.CenterLatitudeLongitude))
                    yield return StartCoroutine(srvRequester.LoadImage(csb, SetImage));
                else
                    Debugger.Log("距离太远");
            }
            else
                SetImage(csb);
                
        }
    }

    /// <summary>
    /// Builds one frame from csb. If ImageBytes is null it only logs and creates nothing. Each
    /// failing transform step is caught and logged, so the frame still appears with its prefab
    /// values for that step.
    /// </summary>
    private void SetImage(CustomImage csb)
    {
        GameObject spawnedImage = null;
        if (csb.ImageBytes != null)
        {
            spawnedImage = GameObject.Instantiate(m_prefabOfPhotoFrame);
            if (spawnedImage != null)
            {
                // Stripping the brackets turns "(1.5, 2, 3)" into "1.5, 2, 3" so the value can be
                // split on commas.
                string positionStr = csb.position;
                positionStr = positionStr.Replace("(", "");
                positionStr = positionStr.Replace(")", "");

                string rotationStr = csb.rotation;
                rotationStr = rotationStr.Replace("(", "");
                rotationStr = rotationStr.Replace(")", "");

                string scaleStr = csb.scale;
                scaleStr = scaleStr.Replace("(", "");
                scaleStr = scaleStr.Replace(")", "");

                string lat = csb.lat;
                string lng = csb.lng;
                string imageName = csb.imageName;
                byte[] imageBytes = csb.ImageBytes;

                // Parenting first makes the localPosition assignments below relative to this
                // object.
                spawnedImage.transform.SetParent(this.transform);

                try
                {
                    string[] splitScale = scaleStr.Split(',');
                    // X scale is fixed at 0.01 and the first scale component is ignored; fewer
                    // than three components throws, and the prefab's scale is kept.
                    spawnedImage.transform.localScale = new Vector3(0.01f, float.Parse(splitScale[1]), float.Parse(splitScale[2]));
                }
                catch (System.Exception ex)
                {
                    Debugger.Log(" SetImage  set  scale  is error! error:" + ex.ToString());
                }

                // The "|customImage" part of the name is what marks the object for removal in
                // _map_OnUpdated.
                spawnedImage.name = csb.id + "|" + csb.userId + "|customImage" + csb.imageName + csb.lat + csb.lng;
                try
                {
                    Texture2D texture = new Texture2D(100, 100);
                    // LoadImage resizes the 100x100 placeholder texture to the decoded image's
                    // size; each texture is also kept in NetData.uploadedPictsList.
                    ImageConversion.LoadImage(texture, imageBytes);
                    spawnedImage.gameObject.GetComponent<MeshRenderer>().material.mainTexture = texture;
                    NetData.uploadedPictsList.Add(texture);
                }
                catch (System.Exception ex)
                {
                    Debugger.Log(" SetImage is error! error:" + ex.ToString());
                }


                // The latitude and longitude are converted to a local position against the shared
                // Mercator centre and scale; the Y from this step is replaced below.
                Vector3 vec = new Vector2((float)csb.LatLng.x, (float)csb.LatLng.y).AsUnityPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                spawnedImage.transform.localPosition = vec;

                if (csb.userId.Equals(GameStart.CurrentUserId))
                {
                    Debugger.Log("imageId :" + csb.id + "csb.userId:" + csb.userId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId + "  isMoveImage = true ");
                    spawnedImage.AddComponent<MovePhoto>();
                }
                else
                {
                    Debugger.Log("imageId :" + csb.id + "csb.userId:" + csb.userId + " GameStart.CurrentUserId:" + GameStart.CurrentUserId + "  isMoveImage = false ");
                }
                try
                {
                    string[] splitRotation = rotationStr.Split(',');
                    // All three Euler angles are applied as a world rotation.
                    spawnedImage.transform.rotation = Quaternion.Euler(float.Parse(splitRotation[0]), float.Parse(splitRotation[1]), float.Parse(splitRotation[2]));
                }
                catch (System.Exception ex)
                {
                    Debugger.Log(" SetImage  set  rotation  is error! error:" + ex.ToString());
                }
                try
                {
                    string[] splitPosition = positionStr.Split(',');
                    // Subtracting this object's world Y turns the stored Y into a local offset.
                    // With stored y 12 and this object at y 2, the local y becomes 10, which puts
                    // the frame back at world height 12 when this transform is unrotated and
                    // unscaled.
                    float a = float.Parse(splitPosition[1]) - this.transform.position.y;
                    spawnedImage.transform.localPosition = new Vector3(spawnedImage.transform.localPosition.x, a, spawnedImage.transform.localPosition.z);
                }
                catch (System.Exception ex)
                {
                    Debugger.Log(" SetImage  set  rotation  is error! error:" + ex.ToString());
                }
            }
        }
        else
            Debugger.Log("SetImage image is not downloaded.");
    }

    void FixedUpdate()
    {
    }
}
