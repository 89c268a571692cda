/*
 * Declares a geocoding reply as nested classes: Status plus a list of Results, each reaching a
 * Location through its Geometry.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Mapbox.CheapRulerCs;
using Newtonsoft.Json;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 地理编码 JSON 解析
/// </summary>
class GeocodingResponse
{
    public string Status { get; set; }
    public List<Result> Results { get; set; }
} 

class Result
{
    public Geometry Geometry { get; set; }
} 

class Geometry
{
    public Location Location { get; set; }   
} 

class Location
{
    /// <summary>
    /// Kept as double rather than float, so deserialized coordinates keep full precision.
    /// </summary>
    public double Lat { get; set; }
    public double Lng { get; set; }
} 
