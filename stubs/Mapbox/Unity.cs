// Stand-in for the Mapbox Unity SDK (Mapbox.Unity.*, not available here): only the members this project calls.
// Web-Mercator conversions are real; the map keeps its centre, zoom and scale, raises its events and lays out its tiles
// (flat ground, the vector tileset's polygons of the sub-layers it lists), drawing nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Unity.Utilities
{
    public enum HttpRequestType { Get, Head }

    public static class Conversions
    {
        const double EarthRadius = 6378137;
        const double OriginShift = Math.PI * EarthRadius;

        // (latitude, longitude) in degrees to Web-Mercator metres (x east, y north).
        public static Vector2d LatLonToMeters(double lat, double lon)
        {
            double x = lon * OriginShift / 180;
            double y = Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) / (Math.PI / 180) * OriginShift / 180;
            return new Vector2d(x, y);
        }

        public static Vector2d LatLonToMeters(Vector2d latLon) => LatLonToMeters(latLon.x, latLon.y);

        public static Vector2d MetersToLatLon(Vector2d m)
        {
            double lon = m.x / OriginShift * 180;
            double lat = 180 / Math.PI * (2 * Math.Atan(Math.Exp(m.y / OriginShift * Math.PI)) - Math.PI / 2);
            return new Vector2d(lat, lon);
        }

        public static Vector2d GeoToWorldPosition(double lat, double lon, Vector2d refPoint, float scale = 1)
        {
            var m = LatLonToMeters(lat, lon);
            return new Vector2d((m.x - refPoint.x) * scale, (m.y - refPoint.y) * scale);
        }

        public static Vector2d GeoToWorldPosition(Vector2d latLong, Vector2d refPoint, float scale = 1) => GeoToWorldPosition(latLong.x, latLong.y, refPoint, scale);

        // "latitude, longitude" as written by Vector2d.ToString.
        public static Vector2d StringToLatLon(this string s)
        {
            var parts = (s ?? "").Split(',');
            if (parts.Length != 2) throw new Exception("Cannot parse latitude/longitude from \"" + s + "\"");
            if (!double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)) throw new Exception("Cannot parse latitude from \"" + s + "\"");
            if (!double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)) throw new Exception("Cannot parse longitude from \"" + s + "\"");
            return new Vector2d(lat, lon);
        }

        public static UnwrappedTileId LatitudeLongitudeToTileId(double latitude, double longitude, int zoom)
        {
            int n = 1 << zoom;
            double lat = Math.Clamp(latitude, -85.0511, 85.0511) * Math.PI / 180;
            int x = (int)Math.Floor((longitude + 180) / 360 * n);
            int y = (int)Math.Floor((1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * n);
            return new UnwrappedTileId(zoom, x, Math.Clamp(y, 0, n - 1));
        }

        // The tile's rectangle in Web-Mercator metres.
        public static RectD TileBounds(UnwrappedTileId id)
        {
            double size = 2 * OriginShift / (1 << id.Z);
            var min = new Vector2d(id.X * size - OriginShift, OriginShift - (id.Y + 1) * size);
            return new RectD(min, new Vector2d(size, size));
        }
    }

    public static class VectorExtensions
    {
        public static Vector2 ToVector2xz(this Vector3 v) => new Vector2(v.x, v.z);
        public static Vector3 ToVector3xz(this Vector2d v) => new Vector3((float)v.x, 0, (float)v.y);

        // latLon holds (latitude, longitude); the result is the world xz position relative to refPoint (Mercator metres).
        public static Vector3 AsUnityPosition(this Vector2 latLon, Vector2d refPoint, float scale = 1)
            => Conversions.GeoToWorldPosition(latLon.x, latLon.y, refPoint, scale).ToVector3xz();

        public static Vector2d GetGeoPosition(this Vector2 position, Vector2d refPoint, float scale = 1)
            => Conversions.MetersToLatLon(new Vector2d(position.x / scale + refPoint.x, position.y / scale + refPoint.y));

        public static Vector2d GetGeoPosition(this Vector3 position, Vector2d refPoint, float scale = 1)
            => new Vector2(position.x, position.z).GetGeoPosition(refPoint, scale);
    }
}

namespace Mapbox.Unity.Location
{
    using Mapbox.Unity.Map;

    public struct Location
    {
        public Vector2d LatitudeLongitude;
        public double Timestamp;
        public bool IsLocationServiceEnabled;
    }

    // The scene's location providers; the last one awakened is Instance.
    public class LocationProviderFactory : MonoBehaviour
    {
        public static LocationProviderFactory Instance { get; private set; }
        public AbstractMap mapManager;
        TransformLocationProvider _transformLocationProvider;

        /// <summary>
        /// Found among the children, or added to this object, on first use; the SDK's factory
        /// returns the provider assigned to it in the Inspector.
        /// </summary>
        public ILocationProvider TransformLocationProvider
        {
            get
            {
                if (_transformLocationProvider == null)
                    _transformLocationProvider = GetComponentInChildren<TransformLocationProvider>() ?? gameObject.AddComponent<TransformLocationProvider>();
                return _transformLocationProvider;
            }
        }

        protected virtual void Awake() { Instance = this; }
    }

    // Reports the geographic position of a transform (its own unless targetTransform is set) on the factory's map, every frame.
    public class TransformLocationProvider : MonoBehaviour, ILocationProvider
    {
        public Transform targetTransform;
        public event Action<Location> OnLocationUpdated = delegate { };
        public Location CurrentLocation { get; private set; }

        void Update()
        {
            var map = LocationProviderFactory.Instance != null && LocationProviderFactory.Instance.mapManager != null ? LocationProviderFactory.Instance.mapManager : AbstractMap.Instance;
            if (map == null) return;
            var t = targetTransform != null ? targetTransform : transform;
            CurrentLocation = new Location { LatitudeLongitude = map.WorldToGeoPosition(t.position), Timestamp = Time.realtimeSinceStartup, IsLocationServiceEnabled = true };
            OnLocationUpdated(CurrentLocation);
        }
    }
}

namespace Mapbox.Unity.Map
{
    public enum ModuleState { Initialized, Working, Finished }
    public enum VectorPrimitiveType { Point, Line, Polygon, Custom }

    public interface ILayer { }
    public interface ITerrainLayer { }
    public interface ISubLayerStyle { }
    public interface ITileProviderOptions { }

    public class ScriptablePalette : ScriptableObject { }

    public class Style
    {
        public string Id;
        public string Modified;
    }

    public class AbstractMapVisualizer
    {
        public ModuleState State { get; private set; } = ModuleState.Initialized;
        public event Action<ModuleState> OnMapVisualizerStateChanged = delegate { };
        public event Action<UnityTile> OnTileVectorProcessingFinished = delegate { };

        internal void SetState(ModuleState state)
        {
            if (State == state) return;
            State = state;
            OnMapVisualizerStateChanged(state);
        }
    }

    // A map placed at its location's centre: world xz = (Mercator metres - CenterMercator) * WorldRelativeScale, in the
    // map object's frame; the scale makes a tile UnityTileSize units wide, or, with worldScale, a unit one metre on the
    // ground at the centre (Mercator stretches ground lengths by 1/cos(latitude)). Each initialization or update lays
    // out the tiles round the centre tile (tileRange each way) as children named z/x/y (UnityTile) on the map object's
    // layer, the terrain flat at elevation 0 with a collider whose top is the ground; each tile asks the vector tileset
    // for its data and builds the polygons of the listed sub-layers as its children (mesh, renderer, mesh collider, and
    // the behaviours a sub-layer names, which give them their look, tag and layer). The visualizer works until every
    // tile's data is in.
    public class AbstractMap : MonoBehaviour
    {
        public static AbstractMap Instance { get; private set; }

        // A layer of the vector tileset by name, and the behaviours (class names) each of its features carries.
        [Serializable]
        public class VectorSubLayer
        {
            public string layerName;
            public List<string> behaviours = new List<string>();
        }
        public bool worldScale;
        public string vectorTilesetId = "mapbox.mapbox-streets-v8";
        public List<VectorSubLayer> vectorSubLayers = new List<VectorSubLayer>();
        public int tileRange = 1;

        Vector2d _center;
        float _zoom = 16;
        Vector2d _centerMercator;
        float _worldRelativeScale = 1;
        readonly List<GameObject> _tiles = new List<GameObject>();
        int _generation, _pending;

        public float UnityTileSize { get; set; } = 100;
        public bool IsInitialized { get; private set; }
        public Vector2d CenterLatitudeLongitude => _center;
        public Vector2d CenterMercator => _centerMercator;
        public float WorldRelativeScale => _worldRelativeScale;
        public float Zoom => _zoom;
        public int AbsoluteZoom => (int)Math.Floor(_zoom);
        public AbstractMapVisualizer MapVisualizer { get; } = new AbstractMapVisualizer();

        public event Action OnInitialized = delegate { };
        public event Action OnUpdated = delegate { };

        protected virtual void Awake() { Instance = this; }

        protected virtual void Start()
        {
            if (!IsInitialized) Initialize(_center, AbsoluteZoom);
        }

        public virtual void Initialize(Vector2d latLon, int zoom)
        {
            Recompute(latLon, zoom);
            IsInitialized = true;
            OnInitialized();
        }

        public virtual void SetCenterLatitudeLongitude(Vector2d centerLatitudeLongitude) { _center = centerLatitudeLongitude; }

        public virtual void UpdateMap() => UpdateMap(_center, _zoom);

        public virtual void UpdateMap(Vector2d latLon, float zoom)
        {
            Recompute(latLon, zoom);
            OnUpdated();
        }

        void Recompute(Vector2d latLon, float zoom)
        {
            _center = latLon;
            _zoom = Math.Clamp(zoom, 0, 22);
            _centerMercator = Conversions.LatLonToMeters(latLon);
            _worldRelativeScale = worldScale ? (float)Math.Cos(latLon.x * Math.PI / 180)
                : (float)(UnityTileSize / Conversions.TileBounds(new UnwrappedTileId(AbsoluteZoom, 0, 0)).Size.x);
            MapVisualizer.SetState(ModuleState.Working);
            // Every initialization and update destroys all tiles and builds them again, and
            // requests of an older generation are ignored when they answer; the SDK keeps loaded
            // tiles and reuses tile objects as the map moves.
            foreach (var old in _tiles) Destroy(old);
            _tiles.Clear();
            int generation = ++_generation;
            _pending = 0;
            var centre = Conversions.LatitudeLongitudeToTileId(latLon.x, latLon.y, AbsoluteZoom);
            for (int dy = -tileRange; dy <= tileRange; dy++)
                for (int dx = -tileRange; dx <= tileRange; dx++)
                    if (centre.Y + dy >= 0 && centre.Y + dy < 1 << centre.Z)
                        AddTile(new UnwrappedTileId(centre.Z, centre.X + dx, centre.Y + dy), generation);
            if (_pending == 0) MapVisualizer.SetState(ModuleState.Finished);
        }

        void AddTile(UnwrappedTileId id, int generation)
        {
            var rect = Conversions.TileBounds(id);
            float size = (float)(rect.Size.x * _worldRelativeScale);
            var go = new GameObject(id.ToString()) { layer = gameObject.layer };
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector2d(rect.Min.x + rect.Size.x / 2 - _centerMercator.x, rect.Min.y + rect.Size.y / 2 - _centerMercator.y).ToVector3xz() * _worldRelativeScale;
            var tile = go.AddComponent<UnityTile>();
            tile.Set(id.Canonical, rect, _worldRelativeScale);
            var ground = go.AddComponent<BoxCollider>();
            (ground.center, ground.size) = (new Vector3(0, -0.5f, 0), new Vector3(size, 1, size));
            _tiles.Add(go);
            if (vectorSubLayers.Count == 0) return;
            var data = new VectorTile();
            tile.AddTile(data);
            _pending++;
            data.Initialize(MapboxAccess.Instance, tile.CanonicalTileId, vectorTilesetId, () =>
            {
                if (generation != _generation || this == null) return;   // the map moved on meanwhile
                if (data.HasError) Debug.LogWarning("Mapbox tile " + tile.CanonicalTileId + ": " + data.Exceptions[0].Message);
                else if (go != null) AddFeatures(go, size, data);
                if (--_pending == 0) MapVisualizer.SetState(ModuleState.Finished);
            });
        }

        // Each polygon of a listed sub-layer: its outer ring, flat on the tile, as a fan of triangles.
        void AddFeatures(GameObject tile, float size, VectorTile data)
        {
            foreach (var sub in vectorSubLayers)
                foreach (var layer in data.Layers)
                {
                    if (layer.Name != sub.layerName) continue;
                    foreach (var rings in layer.Polygons)
                    {
                        // Only the first ring of each polygon is used, filled as a fan from its
                        // first point. This covers a convex outline exactly, but holes and any
                        // further rings are left out; the SDK triangulates a polygon together with
                        // its holes.
                        var ring = rings[0];
                        if (ring.Count < 3) continue;
                        var vertices = new Vector3[ring.Count];
                        for (int i = 0; i < ring.Count; i++)
                            vertices[i] = new Vector3((ring[i].x / layer.Extent - 0.5f) * size, 0, (0.5f - ring[i].y / layer.Extent) * size);
                        var triangles = new int[(ring.Count - 2) * 3];
                        for (int i = 0; i < ring.Count - 2; i++) (triangles[i * 3], triangles[i * 3 + 1], triangles[i * 3 + 2]) = (0, i + 1, i + 2);
                        var mesh = new Mesh { name = sub.layerName, vertices = vertices, triangles = triangles };
                        var feature = new GameObject(sub.layerName);
                        feature.transform.SetParent(tile.transform, false);
                        feature.AddComponent<MeshFilter>().sharedMesh = mesh;
                        feature.AddComponent<MeshRenderer>();
                        feature.AddComponent<MeshCollider>().sharedMesh = mesh;
                        foreach (var behaviour in sub.behaviours)
                        {
                            // A behaviour is looked up by class name in Unity's default script
                            // assembly, so the name must include its namespace, and a type from
                            // another assembly is not found.
                            var type = Type.GetType(behaviour + ", Assembly-CSharp");
                            if (type != null) feature.AddComponent(type);
                            else Debug.LogWarning("Mapbox sub-layer " + sub.layerName + ": no behaviour " + behaviour);
                        }
                    }
                }
        }

        /// <summary>
        /// queryHeight is ignored, so the point always lies on the map plane (local y 0); the SDK
        /// sets y to the terrain height at that point when queryHeight is true.
        /// </summary>
        public virtual Vector3 GeoToWorldPosition(Vector2d latitudeLongitude, bool queryHeight = true)
            => transform.TransformPoint(Conversions.GeoToWorldPosition(latitudeLongitude, _centerMercator, _worldRelativeScale).ToVector3xz());

        public virtual Vector2d WorldToGeoPosition(Vector3 realworldPoint)
            => transform.InverseTransformPoint(realworldPoint).GetGeoPosition(_centerMercator, _worldRelativeScale);

        // The terrain is flat: elevation 0 and no tile.
        public virtual float QueryElevation(Vector2d latlong, out UnityTile tile)
        {
            tile = null;
            return 0;
        }
    }
}

namespace Mapbox.Unity.MeshGeneration.Data
{
    public class UnityTile : MonoBehaviour
    {
        readonly List<Tile> _tiles = new List<Tile>();
        public CanonicalTileId CanonicalTileId { get; private set; }
        public RectD Rect { get; private set; }
        public float TileScale { get; private set; }

        public void AddTile(Tile tile) => _tiles.Add(tile);
        internal void Set(CanonicalTileId id, RectD rect, float scale) => (CanonicalTileId, Rect, TileScale) = (id, rect, scale);
    }

    public class VectorFeatureUnity
    {
    }

    public class MeshData
    {
    }

    public class VectorEntity
    {
        public GameObject GameObject;
    }

    public class AtlasInfo : ScriptableObject { }
}

namespace Mapbox.Unity.MeshGeneration.Modifiers
{
    public interface IReplacementCriteria { }

    public interface IReplaceable
    {
        HashSet<IReplacementCriteria> Criteria { get; set; }
    }

    public class MeshModifier : ScriptableObject
    {
        public virtual void Initialize() { }
        public virtual void Run(VectorFeatureUnity feature, MeshData md, UnityTile tile = null) { }
    }
}
