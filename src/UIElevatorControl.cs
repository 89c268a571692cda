/*
 * Rebuilds a list of floor toggles for the elevator the player has entered. OnEnable destroys the
 * old list items and, if LocalData.currEnterElevatorObj is set, starts a coroutine. The coroutine
 * reads floorCount from that elevator's ElevatorCtrl and creates one ElevatorFloorItem per floor,
 * from the AssetMgr cache or a YooAsset async load. It labels the items from the top floor down
 * and puts each toggle into the content's ToggleGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MS;
using YooAsset;

/// <summary>
/// 电梯 楼层 UI 控制
/// </summary>
public class UIElevatorControl : UIBase
{
    public Transform elevatorListContent;
    /// <summary>
    /// ToggleGroup on the list content, fetched in Awake so every created toggle can join it and
    /// only one floor is on at a time.
    /// </summary>
    private ToggleGroup floorToggleGroup;
    private ElevatorCtrl currElevatorCtrl;
    protected override void Awake()
    {
        base.Awake();

        floorToggleGroup = elevatorListContent.GetComponent<ToggleGroup>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and GetChild(i) stays valid.
        if ( elevatorListContent.transform.childCount > 0)
        {
            for(int i = 0; i < elevatorListContent.transform.childCount; i++)
            {
                Destroy(elevatorListContent.transform.GetChild(i).gameObject);
            }
        }

        if (LocalData.currEnterElevatorObj == null)
        {
            return;
        }

        StartCoroutine(IECreateUIElevatorFloorItems());
    }

    private IEnumerator IECreateUIElevatorFloorItems()
    {
        // Waiting yields at least one frame, by which time the deferred Destroy calls above have
        // removed the old items.
        yield return new WaitForSeconds(0.01f);
        currElevatorCtrl = LocalData.currEnterElevatorObj.GetComponent<ElevatorCtrl>();
        int floorCount = currElevatorCtrl.floorCount;
        var floorItemName = "ElevatorFloorItem";
        GameObject prefab = null;
        // Starts one above floorCount and is decremented before use, so labels run from floorCount
        // down to 1; floorCount 3 gives "3", "2", "1", top floor first.
        int floorCountTemp = floorCount + 1;
        for (int i = 0; i < floorCount; i++)
        {
            floorCountTemp--;
            var assetsDict = AssetMgr.Ins.assetObjsDict;
            if (assetsDict.ContainsKey(floorItemName))
            {
                prefab = Instantiate(assetsDict[floorItemName] as GameObject);
            }
            else
            {
                AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(floorItemName);
                yield return assetHandle;
                // Checked again after the yield because the key may have been added while waiting,
                // and Dictionary.Add throws on a duplicate key.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(floorItemName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(floorItemName, assetHandle.AssetObject);
                }
                prefab = Instantiate(assetHandle.AssetObject as GameObject);
            }
            prefab.name = floorItemName;
            // Parented without keeping world position, then the local transform is reset so the
            // layout group places the item.
            prefab.transform.SetParent(elevatorListContent, false);
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localEulerAngles = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            prefab.GetComponent<ElevatorFloorItem>().SetFloorItemInfo(floorCountTemp.ToString());
            prefab.GetComponent<Toggle>().group = floorToggleGroup;

        }
    }
}
