/*
 * When enabled, waits 0.5 s, lifts itself and loads the "Water4Advanced" material. It then adds a
 * lower child copy of itself without this script or collider, puts the material into two slots on
 * its own renderer, and makes sure a disabled GerstnerDisplace is present. Disabling stops a
 * pending load and destroys the children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Water;

// This script softwares wave functions onto the location of flooding on map!!!
public class WaterMesh : MonoBehaviour
{
    float heightRate = 0.03f;

    void OnEnable()
    {
        // Stopping by name first keeps a re-enable from running two delayed loads at once.
        StopCoroutine("IEDelayCreateWaterModel");

        StartCoroutine("IEDelayCreateWaterModel");
    }

    private void Start()
    {
        gameObject.layer = 4;
        gameObject.tag = "Water";
    }
    IEnumerator IEDelayCreateWaterModel()  // Set Water Geometry
    {
        yield return new WaitForSeconds(0.5f);

        // With heightRate 0.03 the object sits at 0.08, and the copy sits 0.03 above this object's
        // origin in its local space.
        transform.localPosition = Vector3.up * (heightRate + 0.05f);

        MS.AssetMgr.Ins.LoadAsset<Material>("Water4Advanced", LoadMaterialCallBack);
    }

    private void LoadMaterialCallBack(Object assetObj)
    {
        GameObject smallCopy = Instantiate(gameObject);
        smallCopy.tag = "Untagged";
        // The copy loses this script so it does not start its own delayed copy, and loses the tag
        // so only the original is tagged "Water".
        if (smallCopy.GetComponent<WaterMesh>() != null)
            Destroy(smallCopy.GetComponent<WaterMesh>());
        MeshCollider mcol = smallCopy.GetComponent<MeshCollider>();
        if (mcol != null)
            Destroy(mcol);

        smallCopy.transform.parent = transform;
        smallCopy.transform.localPosition = Vector3.up * heightRate;

        smallCopy.transform.localScale = Vector3.one;
        Material[] mats = new Material[2];
        mats[0] = assetObj as Material;
        mats[1] = assetObj as Material;
        // Applied only to the original's renderer; the copy was made before this and keeps its
        // earlier materials.
        GetComponent<MeshRenderer>().materials = mats;

        GerstnerDisplace ger = GetComponent<GerstnerDisplace>();
        if (ger == null)
        {
            ger = gameObject.AddComponent<GerstnerDisplace>();
        }
        ger.enabled = false;
    }

    void OnDisable()
    {
        StopCoroutine("IEDelayCreateWaterModel");

        if (transform.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every child is reached.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

}
