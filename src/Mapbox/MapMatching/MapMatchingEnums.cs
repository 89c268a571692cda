using System;
using System.ComponentModel;

namespace Mapbox.MapMatching
{
    [Flags]
    public enum Annotations
    {
        [Description("duration")]
        Duration,
        [Description("distance")]
        Distance,
        [Description("speed")]
        Speed,
        [Description("congestion")]
        Congestion,
    }

    public enum Geometries
    {
        [Description("polyline")]
        Polyline,
        [Description("polyline6")]
        Polyline6,
        [Description("geojson")]
        GeoJson,
    }

    public enum Overview
    {
        [Description("full")]
        Full,
        [Description("simplified")]
        Simplified,
        /// <summary>
        /// Its Description is "false", not "none", so code that reads the attribute text gets
        /// "false".
        /// </summary>
        [Description("false")]
        None,
    }

    public enum Profile
    {
        /// <summary>
        /// Each Description is a slash-separated path, not a single word like the other enums here.
        /// </summary>
        [Description("mapbox/driving")]
        MapboxDriving,
        [Description("mapbox/driving-traffic")]
        MapboxDrivingTraffic,
        [Description("mapbox/walking")]
        MapboxWalking,
        [Description("mapbox/cycling")]
        MapboxCycling,
    }
}
