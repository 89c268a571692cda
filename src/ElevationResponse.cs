/*
 * Json.NET shape of an elevation lookup reply: a status string plus a results list whose items
 * each carry one elevation number.
 */
using System.Collections.Generic;
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Newtonsoft.Json;
using UnityEngine;

public class ElevationResponse
{
    [JsonProperty("results")] public List<ElevationResult> Results { get; set; }

    [JsonProperty("status")] public string Status { get; set; }
}

public class ElevationResult
{
    [JsonProperty("elevation")] public double Elevation { get; set; }
}
