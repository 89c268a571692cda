/*
 * Drives a floor-selection panel. Two tab toggles choose which content rect the shared scroll view
 * shows. On Awake, a coroutine builds one FloorItem per sprite in floorMapsSpritesList, using a
 * cached or asynchronously loaded prefab. ShowOrHide shows the panel background only for
 * Space-tagged objects whose SpaceTemplate has a gridFloorRoot. Disabling the panel destroys the
 * floor template held in LocalData, clears its stored model name and switches off the active
 * toggle recorded on the UISetSpaceGoData panel's SetGridFloor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class SetGridFloor : MonoBehaviour
{
    /// <summary>
    /// Floor model items assigned in the Inspector; ResetFloorModelsToggles walks this list.
    /// </summary>
    [SerializeField]
    public List<FloorItem> floorModelItemsList = new List<FloorItem>();
    [NonSerialized]
    public List<FloorItem> floorMapsItemsList = new List<FloorItem>();
    
    public List<Sprite>floorMapsSpritesList = new List<Sprite>();
    GameObject bgObj;
    public Toggle[] toggles;
    [NonSerialized]
    public Toggle currAvtiveToggle;//当前选中切换Toggle

    public ScrollRect scrollRect;
    public Scrollbar scrollbar;
    public RectTransform floorModelContentRect;
    public RectTransform FloorMapsContentRect;
    
    private void Awake()
    {
        // The first child serves as the panel background that ShowOrHide toggles.
        bgObj = transform.GetChild(0).gameObject;
        
        for (int i = 0; i < toggles.Length; i++)
        {
            // Copy of the loop counter for the closure; capturing i directly would leave every
            // listener reading toggles[toggles.Length].
            int index = i;
            toggles[i].onValueChanged.AddListener((isOn) =>
            {
                // Acts only when this toggle turns on; turning it off does nothing.
                if (toggles[index].isOn)
                {
                    MS.AudioMgr.Ins.PlayClickAudio("Click");
                    
                    // Both name checks run independently, so a name containing both FloorModel and
                    // FloorMaps ends on the maps content.
                    if (toggles[index].name.Contains("FloorModel"))
                    {
                        scrollRect.content = floorModelContentRect;
                    }
                    if (toggles[index].name.Contains("FloorMaps"))
                    {
                        scrollRect.content = FloorMapsContentRect;
                    }
                };
            });
        }
        
        // With no sprites assigned, the coroutine never starts and floorMapsItemsList stays empty.
        if (floorMapsSpritesList.Count>0)
        {
            StartCoroutine(IECreateFloorMapsItemsUI());
        }
    }
    

    public void ResetFloorModelsToggles()
    {
        if (floorModelItemsList.Count>0)
        {
            for (int i = 0; i < floorModelItemsList.Count; i++)
            {
                if (floorModelItemsList[i].toggleFloor.isOn)
                {
                    floorModelItemsList[i].toggleFloor.isOn = false;
                }
            }
        }
    }
    
    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        if (LocalData.currSelecFloorTemplObj !=null)
        {
            Destroy(LocalData.currSelecFloorTemplObj);
        }
        
        LocalData.currSelecFloorTemplObj = null;
        LocalData.putFloorOnGridData.floorModelName = "";
        
        
        //因为点击空间icon关联的是SetSpaceGO,所以需要在此处将currAvtiveToggle.isOn=false,currAvtiveToggle=null
        if (UIMgr.Ins.GetUI<UISetSpaceGoData>() != null &&
            UIMgr.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle != null)
        {
            // The toggle is switched off and then forgotten, so the next selection starts with no
            // active toggle.
            UIMgr.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle.isOn =
                false;
            UIMgr.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle = null;
        }
    }

    /// <summary>
    /// 右侧显示网格推平
    /// </summary>
    /// <param name="selectObj"></param>
    public void ShowOrHide(GameObject selectObj)
    {
        // Null or non-Space selections return without touching bgObj, so the background keeps its
        // previous state.
        if (selectObj ==null)
        {
            return;
        }

        if (selectObj.tag != "Space")
        {
            return;
        }
        
        //判断selectObj是否有gridFloorRoot 有则显示 没有则隐藏
        if (selectObj.GetComponent<SpaceTemplate>().gridFloorRoot == null)
        {
            // A Space without a gridFloorRoot hides the background; a Space-tagged object must
            // carry a SpaceTemplate.
            bgObj.SetActive(false);
            return;
        }
        else
        {
            bgObj.SetActive(true);
          
        }
    }

    IEnumerator IECreateFloorMapsItemsUI()
    {
        // Yields once before building, so item creation runs after Awake has returned.
        yield return new WaitForSeconds(0);
        
        Dictionary<string, UnityEngine.Object> objDict = AssetMgr.Ins.assetObjsDict;
        string assetName = "FloorItem";
        GameObject temp=null;
        for (int i = 0; i < floorMapsSpritesList.Count; i++)
        {
            // The first pass usually loads the prefab through YooAssets and caches it in
            // assetObjsDict; later passes instantiate straight from the cache.
            if (objDict.ContainsKey(assetName))
            {
                temp = Instantiate(objDict[assetName] as GameObject);
                temp.name = objDict[assetName].name;
            }
            else
            {
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return handle;
                
                // Checked again after the wait because the key may have been added meanwhile, and
                // Dictionary.Add throws on a duplicate key.
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName,handle.AssetObject);
                }
                temp = Instantiate(handle.AssetObject as GameObject);
                temp.name = handle.AssetObject.name;
            }
            
            // Setting parent keeps the world transform, so scale and rotation are reset under the
            // content rect.
            temp.transform.parent = FloorMapsContentRect.transform;
            temp.transform.localScale = Vector3.one;
            temp.transform.localEulerAngles = Vector3.zero;
            FloorItem floorItem = temp.GetComponent<FloorItem>();

            Sprite sprite = floorMapsSpritesList[i];
            ToggleGroup toggleGroup = FloorMapsContentRect.GetComponent<ToggleGroup>();
            string floorMapName = sprite.name;
            // Strips the suffix for the item name; for example, a sprite named Stone_render yields
            // Stone.
            if (floorMapName.Contains("_render"))
            {
                floorMapName =floorMapName.Replace("_render", "");
            }
            floorItem.SetFloorItemInfo(sprite,floorMapName,FloorType.Maps,toggleGroup,i);
            
            // Keeps the same FloorItem from being listed twice.
            if (!floorMapsItemsList.Contains(floorItem))
                floorMapsItemsList.Add(floorItem);
        }
    }
}
