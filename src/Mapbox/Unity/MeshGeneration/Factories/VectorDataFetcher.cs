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
            VectorDataFetcherParameters vectorDaraParameters = parameters as VectorDataFetcherParameters;
            if (vectorDaraParameters == null) { return; }

            // The optimized-style constructor reads style.Id and style.Modified, so style must be
            // non-null when useOptimizedStyle is true.
            VectorTile vectorTile = vectorDaraParameters.useOptimizedStyle ? new VectorTile(vectorDaraParameters.style.Id, vectorDaraParameters.style.Modified) : new VectorTile();
            // The vector tile is added to the UnityTile before the request starts.
            vectorDaraParameters.tile.AddTile(vectorTile);
            vectorTile.Initialize(_fileSource, vectorDaraParameters.tile.CanonicalTileId, vectorDaraParameters.tilesetId, () =>
            {
                // A result for a tile that now has a different id is dropped, with no callback.
                if (vectorDaraParameters.tile.CanonicalTileId != vectorTile.Id) { return; }
                if (vectorTile.HasError)
                {
                    FetchingError(vectorDaraParameters.tile, vectorTile, new TileErrorEventArgs(vectorDaraParameters.tile.CanonicalTileId, vectorTile.GetType(), vectorDaraParameters.tile, vectorTile.Exceptions));
                    return;
                }
                DataRecieved(vectorDaraParameters.tile, vectorTile);
            });
        }

        public Action<UnityTile, VectorTile> DataRecieved = delegate { };
        public Action<UnityTile, VectorTile, TileErrorEventArgs> FetchingError = delegate { };
    }
}
