/*
 * Turns every child button under btnsContent into an on/off switch for a space prefab. The
 * button's name picks the prefab, and clicking destroys a scene object of that name if one is
 * found; otherwise it creates one. New objects come from MS.AssetMgr's asset cache, or are loaded
 * through YooAssets, cached and then instantiated, and are placed according to the button's index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class BtnCreateSpaces : MonoBehaviour
{
    public Transform btnsContent;

    private void Awake()
    {
        if (btnsContent.transform.childCount > 0)
        {
            for (int i = 0; i < btnsContent.transform.childCount; i++)
            {
                // A per-iteration copy so each listener keeps its own index instead of the loop
                // variable.
                int temp = i;
                btnsContent.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Takes the part after the first underscore; for example "Btn_Gallery" gives
                    // "Gallery". A name without an underscore throws, and any text after a second
                    // underscore is dropped.
                    string spaceName = btnsContent.transform.GetChild(temp).name.Split('_')[1];
                    Debugger.Log("spaceName====" + spaceName);
                    Debugger.Log("temp====" + temp);
                    StartCoroutine(IECreateSpace(spaceName, temp));
                });
            }
        }
    }

    System.Collections.IEnumerator IECreateSpace(string spaceName, int index)
    {
        // GameObject.Find only finds active objects, so an inactive copy is not destroyed and a
        // new one is created.
        GameObject spaceObj = GameObject.Find(spaceName);
        if (spaceObj != null)
        {
            Destroy(spaceObj);
        }
        else
        {
            Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;

            if (assetObjsDict.ContainsKey(spaceName))
            {
                spaceObj = Instantiate(assetObjsDict[spaceName] as GameObject);
                spaceObj.name = assetObjsDict[spaceName].name;
            }
            else
            {
                AssetHandle spaceHandle = YooAssets.LoadAssetAsync<GameObject>(spaceName);
                yield return spaceHandle;

                // Checked again because another load for the same name may have filled the cache
                // during the yield.
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(spaceName))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(spaceName, spaceHandle.AssetObject);
                }

                spaceObj = Instantiate(spaceHandle.AssetObject as GameObject);
                spaceObj.name = spaceHandle.AssetObject.name;
            }
            // Index 2, for example, puts the space at (200, 200, 0).
            spaceObj.transform.localPosition = Vector3.right * index * 100 + Vector3.up * 200;
        }
    }
}
