/*
 * Subscribes in Awake to the map's tile vector processing event; the handler is empty, so a
 * finished tile has no effect. map must be assigned before Awake.
 */
using Mapbox.Map;
using Mapbox.Unity.Map;
using Mapbox.Unity.MeshGeneration.Data;
using UnityEngine;
namespace MS.SubSystem
{
    public class GeoTester : MonoBehaviour
    {
        public AbstractMap map;
        private void Awake()
        {
            map.MapVisualizer.OnTileVectorProcessingFinished += OnTileVectorProcessingFinished;
        }

        private void OnTileVectorProcessingFinished(UnityTile unityTile)
        {
        }




    }

}
