/*
 * Request passed to a fetcher: the tile id, the tileset id and the target tile.
 */
using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;

namespace Mapbox.Unity.MeshGeneration.Factories
{
    public class DataFetcherParameters
    {
        public CanonicalTileId canonicalTileId;
        public string tilesetId;
        public UnityTile tile;
    }
}
