/*
 * Map layer option enums; four of the five tag every member with Description text, while
 * FeatureProcessingStage has none.
 */
using System.ComponentModel;

namespace Mapbox.Unity.Map
{
    /// <summary>
    /// None is zero, so an unset collider type is None, which adds no collider.
    /// </summary>
    public enum ColliderType
    {
        [Description("No collider.")]
        None,
        [Description("Box collider addded to the GameObject.")]
        BoxCollider,
        [Description("Mesh collider added to the GameObject.")]
        MeshCollider,
        [Description("Sphere collider added to the GameObject.")]
        SphereCollider,
    }

    /// <summary>
    /// FlatTerrain is zero, so an unset elevation layer type renders flat terrain.
    /// </summary>
    public enum ElevationLayerType
    {
        [Description("Render flat terrain with no elevation.")]
        FlatTerrain,
        [Description("Render terrain with elevation from the source specified.")]
        TerrainWithElevation,
        [Description("Render low polygon terrain with elevation from the source specified")]
        LowPolygonTerrain,
        [Description("Render terrain with no elevation for a globe.")]
        GlobeTerrain,
    }

    /// <summary>
    /// Unlike ColliderType, None is last here, so the default is MapboxTerrain, not None.
    /// </summary>
    public enum ElevationSourceType
    {
        [Description("Mapbox Terrain provides digital elevation model with worldwide coverage. ")]
        MapboxTerrain,
        [Description("Use custom digital elevation model tileset.")]
        Custom,
        [Description("Render flat terrain.")]
        None,
    }

    /// <summary>
    /// RoofAndSide is zero, so by default both roof and side walls are extruded.
    /// </summary>
    public enum ExtrusionGeometryType
    {
        [Description("Extrudes both roof and side wall geometry of the vector feature.")]
        RoofAndSide,
        [Description("Extrudes only roof geometry of the vector feature.")]
        RoofOnly,
        [Description("Extrudes only side wall geometry of the vector feature.")]
        SideOnly,
    }

    public enum FeatureProcessingStage
    {
        PreProcess,
        Process,
        PostProcess,
    }
}
