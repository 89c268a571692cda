// Stand-in for the Mapbox Unity SDK (Mapbox.Map, Mapbox.Platform, not available here): only the members this
// project calls. Tiles are fetched over the project's HTTP path (UnityWebRequest) and kept as bytes; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mapbox.Platform;
using Mapbox.Unity.MeshGeneration.Data;

namespace Mapbox.Map
{
    public struct CanonicalTileId : IEquatable<CanonicalTileId>
    {
        public readonly int Z;
        public readonly int X;
        public readonly int Y;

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
        internal override void ParseData(byte[] data) => Data = data;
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
