/*
 * Fetches vector tiles for a UnityTile. FetchData ignores parameters that are not vector
 * parameters. It attaches the new tile to the UnityTile before starting the request, and the
 * completion callback reports either FetchingError or DataRecieved.
 */
using Mapbox.Platform;
using Mapbox.Unity.Map;
using Mapbox.Map;
using UnityEngine;
using Mapbox.Unity.MeshGeneration.Data;
using System;

namespace Mapbox.Unity.MeshGeneration.Factories
{

	/// <summary>
	/// Vector data fetcher.
	/// </summary>
	[CreateAssetMenu(menuName = "Mapbox/Data Fetchers/Vector Data Fetcher")]
    public class VectorDataFetcher : DataFetcher
    {
        public override void FetchData(DataFetcherParameters parameters)
        {
            VectorDataFetcherParameters vectorDataParameters = parameters as VectorDataFetcherParameters;
            if (vectorDataParameters == null) { return; }

            // An optimized request builds the tile with the style's Id and Modified values;
            // otherwise a default tile is used.
            VectorTile vectorTile = vectorDataParameters.useOptimizedStyle ? new VectorTile(vectorDataParameters.style.Id, vectorDataParameters.style.Modified) : new VectorTile();
            // tile is required here, because both AddTile and the id lookup dereference it.
            vectorDataParameters.tile.AddTile(vectorTile);
            vectorTile.Initialize(_fileSource, vectorDataParameters.tile.CanonicalTileId, vectorDataParameters.tilesetId, () =>
            {
                // A result whose id no longer matches the tile's current id is discarded, so stale
                // responses are skipped.
                if (vectorDataParameters.tile.CanonicalTileId != vectorTile.Id) { return; }
                if (vectorTile.HasError)
                {
                    FetchingError(vectorDataParameters.tile, vectorTile, new TileErrorEventArgs(vectorDataParameters.tile.CanonicalTileId, vectorTile.GetType(), vectorDataParameters.tile, vectorTile.Exceptions));
                    return;
                }
                DataRecieved(vectorDataParameters.tile, vectorTile);
            });
        }

        /// <summary>
        /// Empty default delegates let the callbacks fire with no subscribers.
        /// </summary>
        public Action<UnityTile, VectorTile> DataRecieved = delegate { };
        public Action<UnityTile, VectorTile, TileErrorEventArgs> FetchingError = delegate { };
    }
}
