/*
 * Image fetch options; useRetina defaults to true, choosing retina tile types.
 */
namespace Mapbox.Unity.MeshGeneration.Factories
{
    public class ImageDataFetcherParameters : DataFetcherParameters

    {
        public bool useRetina = true;
    }
}
