using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;

namespace Mapbox.Unity.MeshGeneration.Factories
{
    /// <summary>
    /// Adds no fields. The type alone routes input to TerrainDataFetcher, which ignores any other
    /// parameter type.
    /// </summary>
    public class TerrainDataFetcherParameters : DataFetcherParameters
    {

    }
}
