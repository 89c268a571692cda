/*
 * Vector fetch options: style is read only when useOptimizedStyle is true.
 */
using Mapbox.Platform;
using Mapbox.Map;
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;

namespace Mapbox.Unity.MeshGeneration.Factories
{
    public class VectorDataFetcherParameters : DataFetcherParameters

    {
        public bool useOptimizedStyle;
        public Style style;
    }
}
