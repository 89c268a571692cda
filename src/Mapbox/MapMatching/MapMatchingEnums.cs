/*
 * Option enums for map-matching requests, each member tagged with a Description string holding the
 * option's text form.
 */
using System;
using System.ComponentModel;

namespace Mapbox.MapMatching
{
    /// <summary>
    /// Each member is a distinct bit, so values combine: Duration | Speed is 5.
    /// </summary>
    [Flags]
    public enum Annotations
    {
        [Description("duration")]
        Duration = 1 << 0,
        [Description("distance")]
        Distance = 1 << 1,
        [Description("speed")]
        Speed = 1 << 2,
        [Description("congestion")]
        Congestion = 1 << 3,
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
        /// None carries the text false, not none.
        /// </summary>
        [Description("false")]
        None,
    }

    public enum Profile
    {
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
