/*
 * Builds a custom model from its glTF binary data as a child of this object. On success it starts
 * the coroutine that finds the ground elevation and places, turns and scales the model. On a load
 * or instantiate failure, or an exception, it logs the error and destroys the empty holder object.
 */
using System;
using GLTFast;
using UnityEngine;

public partial class CreateCustomBuildings
{
    /// <summary>
    /// 生成一个定制模型：builds the model from its glTF binary under this object, then looks up the
    /// ground elevation (SetCustomModle) and places, turns and scales it (PositionScaleRectTransform).
    /// </summary>
    private async void CreatePOILayerVisualizers(CustomModle csb)
    {
        // Without model bytes no object is created at all.
        if (csb == null || csb.GltfBytes == null)
        {
            Debugger.Log("CreatePOILayerVisualizers: no model data");
            return;
        }

        GameObject go = new GameObject(string.IsNullOrEmpty(csb.name) ? "CustomModle" + csb.id : csb.name);
        // false keeps the new object's local transform instead of preserving its world position.
        go.transform.SetParent(transform, false);
        var gltf = new GltfImport();
        try
        {
            bool success = await gltf.LoadGltfBinary(csb.GltfBytes);
            if (success)
            {
                // Instantiation is only tried once the binary has parsed.
                success = await gltf.InstantiateMainSceneAsync(go.transform);
            }
            if (!success)
            {
                Debugger.LogError("CreatePOILayerVisualizers: could not load the model " + csb.name);
                // This removes the empty holder so no stray object stays under this transform.
                Destroy(go);
                return;
            }
        }
        catch (Exception ex)
        {
            Debugger.LogError("CreatePOILayerVisualizers: " + ex.Message);
            Destroy(go);
            return;
        }

        // Placement starts only after the model is in the scene, because
        // PositionScaleRectTransform works on the loaded object.
        StartCoroutine(SetCustomModle(csb, go, PositionScaleRectTransform));
    }
}
