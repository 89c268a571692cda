/*
 * Data classes for treasure responses, plus helpers that turn their geographic coordinates into
 * Unity world positions through Mapbox conversions. TreasureBoxData, OpenTreasureBoxData and
 * TipTreasureBoxData share a status, message and timestamp envelope around a list of boxes, one
 * opened treasure, or one hint. TreasureBox turns its lat and lng into a Vector2d and then into a
 * scene position, using the center and scale from MathCalc. TipTreasureBox instead maps its point
 * and fly point through AbstractMap.Instance, so that map must be set before those getters run.
 * Treasure translates its numeric type into a TreasureType value.
 */
using System;
using System.Collections.Generic;
using Mapbox.Unity.Map;
using UnityEngine;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;

public class TreasureBoxData
{
    public int status;
    public string message;
    public string timestamp;
    public List<TreasureBox> data = new List<TreasureBox>();
}

[Serializable]
public class TreasureBox
{
    public int level;
    public string summaryId;
    public long treasureChestId;
    public string name;
    public double lng;
    public double lat;
    public bool opened;
    public long treasureId;

    /// <summary>
    ///     坐标转换
    /// </summary>
    public Vector2d LatLng
    {
        // Joins lat and lng into one comma-separated string for Mapbox to parse, so lat 31.2 and
        // lng 121.5 give "31.2,121.5".
        get
        {
            if (!string.IsNullOrEmpty(lng.ToString()) && !string.IsNullOrEmpty(lat.ToString()))
            {
                // Formatting as "lat,lng" uses the invariant culture, so the decimal separator
                // is always a dot.
                return Conversions.StringToLatLon(lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return Vector2d.zero;
        }
    }

    /// <summary>
    ///     位置转换
    /// </summary>
    public Vector3 Position
    {
        get
        {
            if (!string.IsNullOrEmpty(lng.ToString()) && !string.IsNullOrEmpty(lat.ToString()))
            {
                // Narrows LatLng to float before projecting it, then places it relative to
                // MathCalc's mercator center and scales it by MathCalc's world scale.
                return new Vector2((float) LatLng.x, (float) LatLng.y).AsUnityPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
            }
            return Vector3.zero;
        }
    }
}

public class OpenTreasureBoxData
{
    public int status;
    public string message;
    public double timestamp;
    public Treasure data = new Treasure();
}

[Serializable]
public class Treasure
{
    public long treasureId;
    public string treasureName;
    public int treasureNumber;
    public long treasureChestId;
    public string treasureChestName;
    public string desc;
    public int level;
    public int type; //1金币  2银币 3 钻石 4 红宝石

    public TreasureType treasureType
    {
        get
        {
            var treasureTypeA = TreasureType.none;
            // Values outside 1 to 4, such as 0 or 5, match no case and leave TreasureType.none.
            switch (type)
            {
                case 1:
                    treasureTypeA = TreasureType.gold;
                    break;
                case 2:
                    treasureTypeA = TreasureType.silver;
                    break;
                case 3:
                    treasureTypeA = TreasureType.diamond;
                    break;
                case 4:
                    treasureTypeA = TreasureType.ruby;
                    break;
            }
            return treasureTypeA;
        }
    }
}

public class TipTreasureBoxData
{
    public int status;
    public string message;
    public double timestamp;
    public TipTreasureBox data = new TipTreasureBox();
}

[Serializable]
public class TipTreasureBox
{
    public string summaryId;
    public string name;
    public MSPoint point;
    public FlyPoint flyPoint;
    /// <summary>
    /// Unlike point and flyPoint, scenePoint starts as an empty SceneData, so it is non-null until
    /// replaced.
    /// </summary>
    public SceneData scenePoint = new SceneData();
    public string address;

    /// <summary>
    ///     TreasureBox绝对坐标
    /// </summary>
    public Vector3 TreasureBoxPosition
    {
        get
        {
            if (point != null)
            {
                var tempPosition = new Vector2(float.Parse(point.lat.ToString()), float.Parse(point.lng.ToString()));
                // Projects latitude and longitude around the map's current center, and the 2D
                // result's x and y become the scene's x and z.
                var v = Conversions.GeoToWorldPosition(point.lat, point.lng, AbstractMap.Instance.CenterMercator, AbstractMap.Instance.WorldRelativeScale);
                // Places the box at a fixed height of -100, below the player position, which uses
                // 0.
                return new Vector3((float) v.x, -100, (float) v.y);
            }
            return Vector3.zero;
        }
    }public Vector3 PlayerPosition
    {
        get
        {
            // A null fly point yields the origin instead of a projected position.
            if (flyPoint != null)
            {
                var tempPosition = new Vector2(float.Parse(flyPoint.lat.ToString()), float.Parse(flyPoint.lng.ToString()));
                var v = Conversions.GeoToWorldPosition(flyPoint.lat, flyPoint.lng, AbstractMap.Instance.CenterMercator, AbstractMap.Instance.WorldRelativeScale);
                return new Vector3((float) v.x, 0, (float) v.y);
            }
            return Vector3.zero;
        }
    }
}

[Serializable]
public class MSPoint
{
    public double lng;
    public double lat;
}

[Serializable]
public class FlyPoint
{
    public double lng;
    public double lat;
}

public class SceneData
{
    public string scene;
    public double x;
    public double y;
    public double z;
}
