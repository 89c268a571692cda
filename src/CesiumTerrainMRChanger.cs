/*
 * Gives every mesh renderer of each tile GameObject that the Cesium tileset on this GameObject
 * creates the material held in myMaterial.
 */
using CesiumForUnity;
using UnityEngine;

public class CesiumTerrainMRChanger : MonoBehaviour
{
    public static CesiumTerrainMRChanger Instance;  // Static 'instance' instance
    public Material myMaterial;

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
        Cesium3DTileset tileSet = gameObject.GetComponent<Cesium3DTileset>();

        if (tileSet != null)
        {
            tileSet.OnTileGameObjectCreated += SetCustomTileSetMaterial;
        }
    }
    private void SetCustomTileSetMaterial(GameObject go)
    {
        if (go != null)
        {
            var meshRenders = go.GetComponentsInChildren<MeshRenderer>();
            foreach(var me in meshRenders)
            {
                // sharedMaterial points all renderers at the one asset, so editing that asset
                // changes every tile.
                me.sharedMaterial = myMaterial;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
