/*
 * Fetches elevation data as raw PNG raster tiles. FetchData quietly ignores parameters that are
 * not terrain parameters. It starts a request for canonicalTileId, and the completion callback
 * reports either FetchingError or DataRecieved.
 */
using UnityEngine;
using System;
using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;

namespace Mapbox.Unity.MeshGeneration.Factories
{

    [CreateAssetMenu(menuName = "Mapbox/Data Fetchers/Terrain Data Fetcher")]
    public class TerrainDataFetcher : DataFetcher
    {
        public override void FetchData(DataFetcherParameters parameters)
        {
            TerrainDataFetcherParameters terrainDataParameters = parameters as TerrainDataFetcherParameters;
            if (terrainDataParameters == null) { return; }

            RawPngRasterTile pngRasterTile = new RawPngRasterTile();

            pngRasterTile.Initialize(_fileSource, terrainDataParameters.canonicalTileId, terrainDataParameters.tilesetId, () =>
            {
                // Drops the result when the tile now holds a different id, so a late response
                // never lands on a reused tile; tile must be non-null here.
                if (terrainDataParameters.tile.CanonicalTileId != pngRasterTile.Id) { return; }
                if (pngRasterTile.HasError)
                {
                    // The error arguments carry the requested id and a null tile.
                    FetchingError(terrainDataParameters.tile, pngRasterTile, new TileErrorEventArgs(terrainDataParameters.canonicalTileId, pngRasterTile.GetType(), null, pngRasterTile.Exceptions));
                    return;
                }
                DataRecieved(terrainDataParameters.tile, pngRasterTile);
            });
        }

        /// <summary>
        /// Empty default delegates let the callbacks be invoked with no null check.
        /// </summary>
        public Action<UnityTile, RawPngRasterTile> DataRecieved = delegate { };
        public Action<UnityTile, RawPngRasterTile, TileErrorEventArgs> FetchingError = delegate { };
    }
}
