/*
 * Keeps this marker glued to a target object and uses the marker's own renderer visibility to
 * switch the target on and off. Update first resolves the local player and then its MirrorPlayer
 * component, one per frame. Until both exist, Update does nothing else and the visibility
 * callbacks return early. While the target is active, the marker copies its position plus
 * offsetPos and its rotation, and refreshes lonLatPos from any CesiumGlobeAnchor on it. In Mapbox
 * mode, target activation is left alone.
 */
using CesiumForUnity;
using Mapbox.Unity.Map;
using UnityEngine;
using Unity.Mathematics;
using UnityEngine.EventSystems;

public class CamViewDetectCube : MonoBehaviour
{
    public GameObject targetObj;
    public Transform player;
    public MirrorPlayer mirrorPlayer;
    public Vector3 offsetPos;
    public bool isInCamView;
    public double3 lonLatPos;

    void Awake()
    {

    }
    private void OnBecameVisible()
    {
       if (player == null)
        {
            return;
        }


        if (mirrorPlayer == null)
        {
           return;
        }
         Debugger.Log("OnBecameVisible");
        if(targetObj != null && !GameStart.isMapbox)
        {
             // A visible target farther than 10000 units from the player stays hidden; Update
             // turns it on later once the player comes within range while the marker is still in
             // view.
             if(Vector3.Distance(targetObj.transform.position, player.transform.position) > 10000)
            {
                targetObj.SetActive(false);
            }
            else
            {
                targetObj.SetActive(true);
            }

        }

        isInCamView = true;
    }



    private void OnBecameInvisible()
    {
        
        if (player == null)
        {
            return;
        }
        if (mirrorPlayer == null)
        {
            return;
        }
         Debugger.Log("OnBecameInvisible");
        
        if(targetObj != null && !GameStart.isMapbox)
        {
            targetObj.SetActive(false);
            // isInCamView is cleared only on this path, so with no target or in Mapbox mode it
            // stays true after the first time the marker becomes visible.
            isInCamView = false;
        }

       
    }

    public void SetTargetAndOffsetPos(GameObject target, Vector3 offsetPos , double3 lonLatPos)
    {
        targetObj = target;
        this.offsetPos = offsetPos;
        this.lonLatPos = lonLatPos;
    }

    void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }


        if (mirrorPlayer == null)
        {
            if(player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            return;
        }


        if(targetObj != null && !targetObj.activeSelf && isInCamView && !GameStart.isMapbox
           && Vector3.Distance(targetObj.transform.position, player.transform.position) <= 10000)
        {
            targetObj.SetActive(true);
        }

        // An inactive target is not followed, so the marker stays where it last was, and its
        // visibility there decides when the target comes back.
        if(targetObj != null && targetObj.activeSelf)
        {
            transform.position = targetObj.transform.position + offsetPos;
            transform.eulerAngles = targetObj.transform.eulerAngles;
            if (targetObj.GetComponent<CesiumGlobeAnchor>() != null)
            {
                CesiumGlobeAnchor cesiumGlobeAnchor = targetObj.GetComponent<CesiumGlobeAnchor>();
                double lon = cesiumGlobeAnchor.longitudeLatitudeHeight.x;
                double lat = cesiumGlobeAnchor.longitudeLatitudeHeight.y;
                double h = cesiumGlobeAnchor.longitudeLatitudeHeight.z;

                lonLatPos = new double3(lon, lat, h);
            }
        }
    }

}
