/*
 * Adds a Mapbox mesh modifier asset, creatable from the asset menu, whose Run leaves the feature's
 * mesh data unchanged.
 */
using UnityEngine;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.MeshGeneration.Modifiers;
using Mapbox.Unity.Map;
using Newtonsoft.Json;

[CreateAssetMenu(menuName = "Mapbox/Modifiers/CustomBuildingMeshModifier")]
public class CustomBuildingMeshModifier : MeshModifier {
    public override void Run(VectorFeatureUnity feature, MeshData md, UnityTile tile = null)
    {
    }
}
