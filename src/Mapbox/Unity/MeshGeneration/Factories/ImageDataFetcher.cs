using System;
using UnityEngine;
using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Platform;

namespace Mapbox.Unity.MeshGeneration.Factories
{

    /// <summary>
    /// A specialized class for <c>RasterTile</c> (an image from a tileset) fetching..
    /// <para>
    /// An example usage of this class in the Map (Image) -> Map image layer (with <c>RasterLayerVisualizer.cs</c>) -> <c>MapImageFactory.cs</c>.
    /// </para>
    /// <para>
    /// In the <c>MapImageFactory.cs</c> this class is created and a <c>RasterTile</c> is returned to the <c>MapImageFactory.cs</c> from the file source (ex. <c>MapboxAccess.cs</c> using a HTTP request).
    /// </para>
    /// </summary>
    [CreateAssetMenu(menuName = "Mapbox/Data Fetchers/Image Data Fetcher")]
    public class ImageDataFetcher : DataFetcher
    {
        /// <summary>
        /// Builds a raster tile for the parameters' tile (without one yet, for their canonicalTileId) and
        /// reports the result through DataRecieved or FetchingError once the request completes.
        /// </summary>
        public override void FetchData(DataFetcherParameters parameters)
        {
            ImageDataFetcherParameters imageDataParameters = parameters as ImageDataFetcherParameters;
            // Parameters of any other type are ignored, so neither callback fires for them.
            if (imageDataParameters == null) { return; }

            //capture this particular raster tile to pass on as state
            RasterTile rasterTile;
            if (imageDataParameters.tilesetId.StartsWith("mapbox://", StringComparison.Ordinal))
            {
                rasterTile = imageDataParameters.useRetina ? new RetinaRasterTile() : new RasterTile();
            }
            else
            {
                rasterTile = imageDataParameters.useRetina ? new ClassicRetinaRasterTile() : new ClassicRasterTile();
            }

            //When running this in the editor path of getting the map from directory it is possible for tile not to be here yet
            if (imageDataParameters.tile != null)
            {
                imageDataParameters.tile.AddTile(rasterTile);
            }

            rasterTile.Initialize(_fileSource, imageDataParameters.tile != null ? imageDataParameters.tile.CanonicalTileId : imageDataParameters.canonicalTileId, imageDataParameters.tilesetId, () =>
            {
                // The UnityTile may have moved to another tile id while the request was in flight.
                // A result for an old id is dropped without firing either callback.
                if (imageDataParameters.tile != null && imageDataParameters.tile.CanonicalTileId != rasterTile.Id) { return; }

                if (rasterTile.HasError)
                {
                    FetchingError(imageDataParameters.tile, rasterTile, new TileErrorEventArgs(rasterTile.Id, rasterTile.GetType(), imageDataParameters.tile, rasterTile.Exceptions));
                    return;
                }
                DataRecieved(imageDataParameters.tile, rasterTile);
            });
        }

        /// <summary>
        /// An empty delegate as the default lets these run before anyone subscribes, with no null
        /// check.
        /// </summary>
        public Action<UnityTile, RasterTile> DataRecieved = delegate { };
        public Action<UnityTile, RasterTile, TileErrorEventArgs> FetchingError = delegate { };
    }
}
