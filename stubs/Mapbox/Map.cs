// Stand-in for the Mapbox Unity SDK (Mapbox.Map, Mapbox.Platform, not available here): only the members this
// project calls. Tiles are fetched over the project's HTTP path (UnityWebRequest) and kept as bytes; a vector tile's
// polygons are decoded for the map (AbstractMap) to build; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Google.Protobuf;
using Mapbox.Platform;
using Mapbox.Unity.MeshGeneration.Data;

namespace Mapbox.Map
{
    public struct CanonicalTileId : IEquatable<CanonicalTileId>
    {
        public readonly int Z;
        public readonly int X;
        public readonly int Y;

        internal CanonicalTileId(int z, int x, int y) { Z = z; X = x; Y = y; }

        public bool Equals(CanonicalTileId o) => Z == o.Z && X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is CanonicalTileId o && Equals(o);
        public override int GetHashCode() => HashCode.Combine(Z, X, Y);
        public static bool operator ==(CanonicalTileId a, CanonicalTileId b) => a.Equals(b);
        public static bool operator !=(CanonicalTileId a, CanonicalTileId b) => !a.Equals(b);
        public override string ToString() => Z + "/" + X + "/" + Y;
    }

    // A tile id whose X may lie outside [0, 2^Z) when the map wraps around the antimeridian.
    public struct UnwrappedTileId : IEquatable<UnwrappedTileId>
    {
        public readonly int Z;
        public readonly int X;
        public readonly int Y;

        public UnwrappedTileId(int z, int x, int y) { Z = z; X = x; Y = y; }

        // The tile it repeats: X wrapped into [0, 2^Z).
        internal CanonicalTileId Canonical => new CanonicalTileId(Z, ((X % (1 << Z)) + (1 << Z)) % (1 << Z), Y);

        public bool Equals(UnwrappedTileId o) => Z == o.Z && X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is UnwrappedTileId o && Equals(o);
        public override int GetHashCode() => HashCode.Combine(Z, X, Y);
        public override string ToString() => Z + "/" + X + "/" + Y;
    }

    public class TileErrorEventArgs : EventArgs
    {
        public CanonicalTileId TileId { get; }
        public Type TileType { get; }
        public UnityTile UnityTileInstance { get; }
        public ReadOnlyCollection<Exception> Exceptions { get; }

        public TileErrorEventArgs(CanonicalTileId tileId, Type tileType, UnityTile unityTile, ReadOnlyCollection<Exception> exceptions)
        {
            TileId = tileId; TileType = tileType; UnityTileInstance = unityTile; Exceptions = exceptions;
        }
    }

    public abstract class Tile
    {
        readonly List<Exception> _exceptions = new List<Exception>();

        public CanonicalTileId Id { get; private set; }
        public string TilesetId { get; private set; }
        public bool HasError => _exceptions.Count > 0;
        public ReadOnlyCollection<Exception> Exceptions => _exceptions.AsReadOnly();
        public IAsyncRequest Request { get; private set; }

        internal abstract string Extension { get; }
        internal abstract void ParseData(byte[] data);

        public void Initialize(IFileSource fileSource, CanonicalTileId canonicalTileId, string tilesetId, Action callback)
        {
            Id = canonicalTileId;
            TilesetId = tilesetId;
            _exceptions.Clear();
            string tileset = tilesetId != null && tilesetId.StartsWith("mapbox://", StringComparison.Ordinal) ? tilesetId.Substring("mapbox://".Length) : tilesetId;
            string uri = "https://api.mapbox.com/v4/" + tileset + "/" + Id.Z + "/" + Id.X + "/" + Id.Y + Extension;
            Request = fileSource.Request(uri, response =>
            {
                if (response.HasError) _exceptions.AddRange(response.Exceptions);
                else
                {
                    try { ParseData(response.Data); }
                    catch (Exception e) { _exceptions.Add(e); }
                }
                callback?.Invoke();
            }, 10, Id, tilesetId);
        }
    }

    public class RasterTile : Tile
    {
        public byte[] Data { get; private set; }
        internal override string Extension => ".png";
        internal override void ParseData(byte[] data) => Data = data;
    }

    public class RetinaRasterTile : RasterTile { internal override string Extension => "@2x.png"; }
    public class ClassicRasterTile : RasterTile { internal override string Extension => ".png"; }
    public class ClassicRetinaRasterTile : RasterTile { internal override string Extension => "@2x.png"; }
    public class RawPngRasterTile : RasterTile { internal override string Extension => ".pngraw"; }

    public class VectorTile : Tile
    {
        readonly string _styleId, _modified;

        public VectorTile() { }
        public VectorTile(string styleId, string modified) { _styleId = styleId; _modified = modified; }

        public byte[] Data { get; private set; }
        internal override string Extension => ".vector.pbf" + (_styleId != null ? "?style=" + _styleId + "@" + _modified : "");
        /// <summary>
        /// Here the bytes are decoded at once into polygon layers, and a decode error ends up in
        /// the tile's exceptions through the catch in Initialize; the SDK's vector tile gives
        /// access to every feature type of each layer.
        /// </summary>
        internal override void ParseData(byte[] data) { Data = data; Layers = Decode(data); }

        // A layer of the tile: its name, its extent (the tile's width in its units) and its polygons, each a list of rings
        // (the outer one first) of points in those units, y down.
        internal sealed class Layer
        {
            public string Name = "";
            public uint Extent = 4096;
            public readonly List<List<List<UnityEngine.Vector2>>> Polygons = new List<List<List<UnityEngine.Vector2>>>();
        }
        internal List<Layer> Layers { get; private set; } = new List<Layer>();

        // Mapbox Vector Tile: Tile.layers = 3; Layer name = 1, features = 2, extent = 5; Feature type = 3 (3: polygon),
        // geometry = 4, packed commands (id in the low 3 bits: 1 MoveTo, 2 LineTo, 7 ClosePath; count above) each followed
        // by its zigzag-encoded x, y deltas. Points and lines are not read.
        static List<Layer> Decode(byte[] data)
        {
            var layers = new List<Layer>();
            var tile = new CodedInputStream(data);
            for (uint tag; (tag = tile.ReadTag()) != 0;)
            {
                if (WireFormat.GetTagFieldNumber(tag) != 3) { tile.SkipLastField(); continue; }
                var layer = new Layer();
                var l = new CodedInputStream(tile.ReadBytes().ToByteArray());
                for (uint t; (t = l.ReadTag()) != 0;)
                    switch (WireFormat.GetTagFieldNumber(t))
                    {
                        case 1: layer.Name = l.ReadString(); break;
                        case 2: if (Polygon(l.ReadBytes()) is var rings && rings.Count > 0) layer.Polygons.Add(rings); break;
                        case 5: layer.Extent = l.ReadUInt32(); break;
                        default: l.SkipLastField(); break;
                    }
                layers.Add(layer);
            }
            return layers;
        }

        static List<List<UnityEngine.Vector2>> Polygon(ByteString feature)
        {
            var f = new CodedInputStream(feature.ToByteArray());
            uint type = 0;
            var geometry = new List<uint>();
            for (uint tag; (tag = f.ReadTag()) != 0;)
                switch (WireFormat.GetTagFieldNumber(tag))
                {
                    case 3: type = f.ReadUInt32(); break;
                    case 4: var g = new CodedInputStream(f.ReadBytes().ToByteArray()); while (!g.IsAtEnd) geometry.Add(g.ReadUInt32()); break;
                    default: f.SkipLastField(); break;
                }
            var rings = new List<List<UnityEngine.Vector2>>();
            // A feature of any other type yields no rings, so Decode does not add it and a layer
            // keeps only its polygons.
            if (type != 3) return rings;
            int x = 0, y = 0;
            for (int i = 0; i < geometry.Count;)
            {
                uint command = geometry[i] & 7, count = geometry[i++] >> 3;
                for (uint n = 0; command != 7 && n < count && i + 1 < geometry.Count; n++)
                {
                    x += Zigzag(geometry[i++]);
                    y += Zigzag(geometry[i++]);
                    // Every MoveTo starts a new ring whatever its winding, so all outer rings and
                    // holes of a multi-part feature land in one list, in the order they were
                    // written.
                    if (command == 1) rings.Add(new List<UnityEngine.Vector2>());
                    if (rings.Count > 0) rings[rings.Count - 1].Add(new UnityEngine.Vector2(x, y));
                }
            }
            return rings;
        }

        static int Zigzag(uint v) => (int)(v >> 1) ^ -(int)(v & 1);
    }
}

namespace Mapbox.Platform
{
    public class Response
    {
        readonly List<Exception> _exceptions = new List<Exception>();

        public string RequestUrl { get; internal set; }
        public int? StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }
        public bool HasError => _exceptions.Count > 0;
        public System.Collections.ObjectModel.ReadOnlyCollection<Exception> Exceptions => _exceptions.AsReadOnly();
        internal void AddException(Exception e) => _exceptions.Add(e);
    }
}

namespace Mapbox.Platform.Cache
{
    public class CacheItem
    {
    }
}
