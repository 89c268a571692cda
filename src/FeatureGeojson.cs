/*
 * Serializable data classes that mirror a GeoJSON FeatureCollection, one nesting level per class,
 * for filling from JSON by field name; each field name must stay equal to the JSON key it
 * receives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FeatureGeojson
{
    public string type;
    public List<FeatureData> features;
}

[Serializable]
public class FeatureData
{
    public string type;
    public GeometryData geometry;
    public PropertyData properties;
}

[Serializable]
public class GeometryData
{
    public string type;
    /// <summary>
    /// A flat list of numbers, which fits the single [longitude, latitude] pair of a Point
    /// geometry.
    /// </summary>
    public List<double> coordinates;
}

[Serializable]
public class PropertyData
{
    public string lyr;
    public string code;
    public string name;
    public string name_en;
    public string name_ja;
    public string name_zh;
    public int scalerank;
    public string type;
}
