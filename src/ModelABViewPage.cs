/*
 * Pins this object to a fixed latitude and longitude on the map. Each time the MapboxJumpTrigger
 * event fires, the coordinate is converted to a world position and the object is moved there. If
 * that position lies more than 500000 units out on x or z, the object is shrunk to zero scale
 * instead.
 */
using UnityEngine;

public class ModelABViewPage : MonoBehaviour
{
    public Mapbox.Utils.Vector2d latlon;

    private void OnEnable()
    {
        // The handler is added on every enable and removed again on disable.
        MS.EventMgr.Ins.AddEvent(EventTypes.MapboxJumpTrigger, MapboxJumpTrigger);
    }

    private void OnDisable()
    {
        MS.EventMgr.Ins.RemoveEvent(EventTypes.MapboxJumpTrigger);
    }

    void MapboxJumpTrigger(object arg)
    {
        Debugger.LogError("重置ab包的经纬度");
        Debugger.LogError("当前ab包的经纬度 = " +  Mapbox.Unity.Map.AbstractMap.Instance.GeoToWorldPosition(latlon, true));
        Vector3 worldPos = Mapbox.Unity.Map.AbstractMap.Instance.GeoToWorldPosition(latlon, true);
        // Only x and z are tested, so height never hides the object.
        if (Mathf.Abs(worldPos.x)> 500000 || Mathf.Abs(worldPos.z) > 500000)
        {
            Debugger.LogError("zuixiaohua");
            this.transform.localScale = Vector3.zero;
        }
        else
        {
            this.transform.position = Mapbox.Unity.Map.AbstractMap.Instance.GeoToWorldPosition(latlon, true);
            this.transform.localScale = Vector3.one;
        }
    }
}
