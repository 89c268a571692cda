/*
 * Tile cache contract keyed by tileset id and canonical tile id, with a size cap and whole or
 * per-tileset clearing.
 */
using Mapbox.Map;

namespace Mapbox.Platform.Cache
{
    public interface ICache
    {
        uint MaxCacheSize { get; }

        void Add(string tilesetId, CanonicalTileId tileId, CacheItem item, bool replaceIfExists);

        CacheItem Get(string tilesetId, CanonicalTileId tileId);

        void Clear();

        void Clear(string tilesetId);

        void ReInit();
    }
}
