/*
 * Places an object on a Mapbox map at a stored latitude and longitude each time an
 * UpdateSpaceMapPos event fires. SetLonLat must supply the coordinates and world id first; until
 * then both coordinates are 0. If the map gives a NaN position, the object is removed from both
 * GameMgr dictionaries and destroyed. The listener lives only while the object is enabled, and
 * disabling destroys the object when GameStart.isMapbox is set.
 */
using Mapbox.Unity.Map;
using Mapbox.Utils;
using UnityEngine;
using MS;

public class SpaceMapPosPage : MonoBehaviour
{
    AbstractMap map;

    private double lat = 0;
    private double lon = 0;

    public string objInWorldId;

    private void OnEnable()
    {
        UnityEventCenter.AddListener(EnumDefine.EventKey.UpdateSpaceMapPos, SetSpaceMapPos);
    }
    private void OnDisable()
    {
        UnityEventCenter.RemoveListener(EnumDefine.EventKey.UpdateSpaceMapPos, SetSpaceMapPos);
        if(GameStart.isMapbox)
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        // The map is only set in Start, so the event handler needs Start to have run.
        map = AbstractMap.Instance;
    }
    private void SetSpaceMapPos(IMessage msg)
    {
        var xz = map.GeoToWorldPosition(new Vector2d(lat, lon), true);
        if (float.IsNaN(xz.x) || float.IsNaN(xz.y) || float.IsNaN(xz.z))
        {
            if (GameMgr.Ins.photoBoothObjsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.photoBoothObjsInWorldDict.Remove(objInWorldId);
            }
            if (GameMgr.Ins.objsInWorldDict.ContainsKey(objInWorldId))
            {
                GameMgr.Ins.objsInWorldDict.Remove(objInWorldId);
            }
            Destroy(this.gameObject);
            return;
        }
        transform.position = xz;
    }

    public void SetLonLat(string x, string y, string spaceid)
    {
        // The first argument is stored as the latitude and the second as the longitude.
        // double.Parse throws on text that is not a number.
        lat = double.Parse(x);
        lon = double.Parse(y);
        objInWorldId = spaceid;
    }
}
