/*
 * Shares an object's longitude, latitude and height through the lonLatPos SyncVar, set by a
 * command any client may call. The local player's instance samples the main camera's globe anchor
 * every maxUpdateLonLatTime seconds. Non-player instances copy their pose onto a helper point
 * anchored under the georeference and send its coordinates with zero height. The helper is created
 * in Start and destroyed in OnDestroy.
 */
using CesiumForUnity;
using Mirror;
using Unity.Mathematics;
using UnityEngine;

public class SyncLonLat : NetworkBehaviour
{
    public bool isPlayer = false;
    [SyncVar] public double3 lonLatPos = double3.zero;
    public GameObject followTarget;

    /// <summary>
    /// Starts at the limit, so the local player sends on its first frame.
    /// </summary>
    private float currUpdateLonLatTime = 5;
    private float maxUpdateLonLatTime = 5;

    /// <summary>
    /// 客户端向服务端发命令，服务端向所有客户端进行同步
    /// </summary>
    [Command(requiresAuthority = false)]
    void CmdSetLon_Lat(double3 lonLat)
    {
        lonLatPos = lonLat;
    }

    void Start()
    {
        if (isPlayer) return;

        // Set one second short of the limit, so non-player objects first send about a second after
        // starting.
        currUpdateLonLatTime = 4;


        //创建同步用的坐标点
        followTarget = new GameObject("SyncLonLatPoint");
        followTarget.transform.position = Vector3.zero;
        // Assigning parent keeps the zero world position set above.
        followTarget.transform.parent = PlayerCoordinates.Ins.georeference.transform;
        followTarget.transform.localEulerAngles = Vector3.zero;
        followTarget.transform.localScale = Vector3.one;
        followTarget.AddComponent<CesiumGlobeAnchor>();
    }

    private void DelayInitPlayerPos()
    {
    }

    void Update()
    {
        if (isPlayer)
        {
            if (!isLocalPlayer) return;

            if (GameStart.isMapbox) return;

            currUpdateLonLatTime += Time.deltaTime;

            if (currUpdateLonLatTime >= maxUpdateLonLatTime)
            {
                double lon = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight.x;
                double lat = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight.y;
                // Height is the camera's world y, converted to double through its string form.
                double height = double.Parse(Camera.main.transform.position.y.ToString());

                double3 lonLat = new double3(lon, lat, height);
                CmdSetLon_Lat(lonLat);
                currUpdateLonLatTime = 0;
            }
        }
        else
        {
            if (followTarget == null)
            {
                return;
            }
            if (followTarget.GetComponent<CesiumGlobeAnchor>() == null)
            {
                return;
            }

            // Copying the world pose each frame makes the anchor's coordinates follow this object.
            followTarget.transform.position = transform.position;
            followTarget.transform.eulerAngles = transform.eulerAngles;


            currUpdateLonLatTime += Time.deltaTime;
            if (currUpdateLonLatTime >= maxUpdateLonLatTime)
            {
                double lon = followTarget.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight.x;
                double lat = followTarget.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight.y;

                double3 lonLat = new double3(lon, lat, 0);
                CmdSetLon_Lat(lonLat);
                currUpdateLonLatTime = 0;
            }
        }

    }


    /// <summary>
    /// The helper is not a child of this object, so it must be destroyed explicitly.
    /// </summary>
    private void OnDestroy()
    {
        if (followTarget != null)
        {
            Destroy(followTarget);
        }
    }
}
