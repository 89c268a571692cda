/*
 * Represents one grid cell that can carry a floor model. Half a second after Awake, the cell
 * destroys itself unless it is parented under an object named GridTemplateContainer.
 * CreateFloorMatAndModel starts a coroutine that builds the model only while createIndex is 0 or
 * 1. It instantiates the selected floor prefab from the AssetMgr cache or through YooAsset,
 * registers it with PutFloorOnGridMgr's current floor container, and applies the maps material.
 * OnDestroy unregisters and destroys that model, so the model lives only as long as its cell.
 */
using MS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

public class GridTemplate : MonoBehaviour
{
    public GameObject selectorSquareObj;
    public SpriteRenderer spriteRenderer;

    public GameObject floorModelObj;
    /// <summary>
    /// Counts coroutine runs; only runs seeing 0 or 1 build or re-texture the model, later runs
    /// just increment it.
    /// </summary>
    public int createIndex = 0;

    void Awake()
    {
        spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();

        // Checked after 0.5 s rather than at once, so a parent assigned after Awake still counts.
        Invoke("DestroyOutsideContainer", 0.5f);
    }

    void DestroyOutsideContainer()
    {
        if (this.transform.parent == null)
        {
            Destroy(this.gameObject);
            return;
        }
        if (!this.transform.parent.name.Equals("GridTemplateContainer"))
        {
            Destroy(this.gameObject);
        }
    }

    public void ShowOrHideSelectorSquare(bool isShowSelectorSquare)
    {
        if (this.gameObject == null)
        {
            return;
        }

        if (isShowSelectorSquare)
        {
            selectorSquareObj.SetActive(true);
        }
        else
        {
            selectorSquareObj.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (floorModelObj != null)
        {
            // Unregisters first so the container list keeps no reference to a destroyed model.
            if (PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.floorModelsList.Contains(floorModelObj))
            {
                PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.floorModelsList.Remove(floorModelObj);
            }
            Destroy(floorModelObj);
        }
    }

    public void CreateFloorMatAndModel(CreateFloorModelType createFloorModelType)
    {
        StopCoroutine(IECreateFloorMatAndModel());
        StartCoroutine(IECreateFloorMatAndModel());
    }

    IEnumerator IECreateFloorMatAndModel()
    {
        // A zero-second wait defers the work to a later frame than the call.
        yield return new WaitForSeconds(0);
        var assetObjsDict = AssetMgr.Ins.assetObjsDict;
        var mapsName = LocalData.putFloorOnGridData.foorMapsName;
        var floorName = "";
        if (LocalData.currSelecFloorTemplObj != null)
        {
            floorName = LocalData.currSelecFloorTemplObj.name;
        }
        else
        {
            // Falls back to a prefab named Floor1 when no floor template is selected.
            floorName = "Floor1";
        }
        if (createIndex <= 1)
        {
            AssetHandle assetHandle;
            // An existing model is kept, so a second run only reapplies the material.
            if (floorModelObj == null)
            {
                GameObject floorObj = null;
                if (assetObjsDict.ContainsKey(floorName))
                {
                    floorObj = Object.Instantiate(assetObjsDict[floorName] as GameObject);
                    floorObj.name = assetObjsDict[floorName].name;
                }
                else
                {
                    assetHandle = YooAssets.LoadAssetAsync<GameObject>(floorName);
                    yield return assetHandle;
                    // Checked again after the await because another load may have cached the same
                    // key meanwhile, and adding a duplicate key would throw.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(floorName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(floorName, assetHandle.AssetObject);
                    }
                    floorObj = Object.Instantiate(assetHandle.AssetObject as GameObject);
                    floorObj.name = assetHandle.AssetObject.name;
                }
                floorModelObj = floorObj;
                Transform floorContainer = null;
                if (PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer != null)
                {
                    floorContainer = PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.gridFloorContainer;
                    // Parented with worldPositionStays false; world position, rotation and scale
                    // are then set explicitly to match this cell.
                    floorObj.transform.SetParent(floorContainer.transform, false);
                }
                else
                {
                    floorObj.transform.SetParent(this.transform, false);
                }
                floorObj.transform.position = this.transform.position + Vector3.up * 0;
                floorObj.transform.eulerAngles = this.transform.eulerAngles;
                floorObj.transform.localScale = Vector3.one;

                if (PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer != null)
                {
                    if (!PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.floorModelsList.Contains(floorObj))
                    {
                        PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.floorModelsList.Add(floorObj);
                    }
                }
            }
            Material mapsMat = null;
            if (assetObjsDict.ContainsKey(mapsName))
            {
                mapsMat = assetObjsDict[mapsName] as Material;
            }
            else
            {
                assetHandle = YooAssets.LoadAssetAsync<Material>(mapsName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(mapsName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(mapsName, assetHandle.AssetObject);
                }
                mapsMat = assetHandle.AssetObject as Material;
            }
            // Requires a FloorCtrl on the model root; the cell's GameObject name is passed with
            // the material.
            floorModelObj.GetComponent<FloorCtrl>().SetFloorMaps(mapsMat, this.gameObject.name);
        }

        createIndex++;
    }
}
