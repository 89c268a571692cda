/*
 * Zooms the Mapbox map in response to MapboxZoom events: the handler is registered while the
 * component is enabled, turns the event payload into a zoom step, updates the map, and then
 * broadcasts SetSpaceScale with this object's local scale.
 */
using System;
using Mapbox.Utils;
using UnityEngine;
using Mapbox.Unity.Map;
using Mapbox.Unity.Utilities;

public class MapboxMapController : MonoBehaviour
{
    AbstractMap _mapManager;

    void OnEnable()
    {
        MS.EventMgr.Ins.AddEvent(EventTypes.MapboxZoom, ZoomControl);
    }

    void OnDisable()
    {
        MS.EventMgr.Ins.RemoveEvent(EventTypes.MapboxZoom);
    }



    // Use this for initialization
    void Start()
    {
        _mapManager = Mapbox.Unity.Map.AbstractMap.Instance;
    }

    private void ZoomControl(object arg)
    {
        // The payload must be a boxed float; a boxed double or int makes the unboxing cast throw.
        ZoomMapUsingTouchOrMouse((float)arg);
    }

    void ZoomMapUsingTouchOrMouse(float zoomFactor)
    {
        // The factor is scaled by 0.0025 and the result clamped to [0, 21]. For example, zoom 15
        // with factor 400 gives 16, and factor 4000 gives 25, clamped to 21.
        var zoom = Mathf.Max(0f, Mathf.Min(_mapManager.Zoom + zoomFactor * .0025f, 21));
        // The map is redrawn only when the clamped zoom actually changes, so zooming in further at
        // 21 does nothing.
        if (Math.Abs(zoom - _mapManager.Zoom) > 0f)
        {
            _mapManager.UpdateMap(_mapManager.CenterLatitudeLongitude, zoom);
        }
        // This broadcast fires on every call, even when the zoom did not change.
        MS.EventMgr.Ins.ExecuteEvent(EventTypes.SetSpaceScale, transform.localScale);
    }
}
