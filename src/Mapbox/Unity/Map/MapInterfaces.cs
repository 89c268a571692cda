/*
 * Option interfaces for map layers: camera bounds extent options, a globe terrain layer with an
 * earth radius, and sub-layer styling by color, materials, UV atlas or palette. The atlas, palette
 * and tiled style interfaces each extend both ISubLayerCustomStyleOptions and ISubLayerStyle, so
 * they share the top and side material properties, and each adds its own SetAsStyle overload.
 */
using Mapbox.Unity.MeshGeneration.Data;
using UnityEngine;

namespace Mapbox.Unity.Map
{
    public interface ICameraBoundsExtentOptions : ITileProviderOptions
    {
        void SetOptions();
    }

    public interface IGlobeTerrainLayer : ITerrainLayer, ILayer
    {
        float EarthRadius { get; set; }
    }

    public interface ISubLayerColorStyle : ISubLayerStyle
    {
        Color FeatureColor { get; set; }

        void SetAsStyle(Color featureColor);
    }

    public interface ISubLayerCoreOptions
    {
        void SetPrimitiveType(VectorPrimitiveType type);
    }

    public interface ISubLayerCustomStyleAtlas : ISubLayerCustomStyleOptions, ISubLayerStyle
    {
        AtlasInfo UvAtlas { get; set; }

        void SetAsStyle(Material TopMaterial, Material SideMaterial, AtlasInfo uvAtlas);
    }

    public interface ISubLayerCustomStyleAtlasWithColorPallete : ISubLayerCustomStyleOptions, ISubLayerStyle
    {
        ScriptablePalette ColorPalette { get; set; }

        void SetAsStyle(Material TopMaterial, Material SideMaterial, AtlasInfo uvAtlas, ScriptablePalette palette);
    }

    public interface ISubLayerCustomStyleOptions
    {
        Material TopMaterial { get; set; }

        Material SideMaterial { get; set; }
    }

    public interface ISubLayerCustomStyleTiled : ISubLayerCustomStyleOptions, ISubLayerStyle
    {
        void SetMaterials(Material TopMaterial, Material SideMaterial);

        /// <summary>
        /// SideMaterial defaults to null, so SetAsStyle can take only a top material; the default
        /// is bound at the call site from the declared type.
        /// </summary>
        void SetAsStyle(Material TopMaterial, Material SideMaterial = null);
    }
}
