/*
 * Fills a scroll list with one flag item per sprite in nationFlagSpritesList and rebuilds it
 * whenever the object is enabled. A rebuild destroys the old children, resets the scrollbar and
 * starts a coroutine. The coroutine instantiates the "NationalFlagItem" prefab from the shared
 * asset cache, or loads it through YooAssets and caches it, then gives each item its sprite and a
 * name cut from the sprite's name. The coroutine handle is kept so that disabling the object stops
 * a build in progress.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// 资源市场中的国旗资源列表
/// </summary>
public class NationalFlagListContent : MonoBehaviour
{
    public UnityEngine.UI.ScrollRect scrollRect;
    public Scrollbar scrollbar;

    public List<Sprite> nationFlagSpritesList = new List<Sprite>();

    private Coroutine createItemsCoroutine;

    private void OnEnable()
    {
        CreateNationFlagItemsUI();
    }

    /// <summary>
    /// 获取物品列表
    /// </summary>
    public void CreateNationFlagItemsUI()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        // The scrollbar is reset to 1 before the new items arrive, so the rebuilt list does not
        // open at the old scroll offset.
        scrollbar.value = 1;
        createItemsCoroutine = StartCoroutine(IECreateNationFlagItemsUI());
    }


    IEnumerator IECreateNationFlagItemsUI()
    {
        yield return new WaitForSeconds(0.01f);

        string itemName = "NationalFlagItem";
        if (nationFlagSpritesList.Count > 0)
        {
            Debugger.Log("NationalFlagListContent  IECreateNationFlagItemsUI Count：" + nationFlagSpritesList.Count);
            for (int i = 0; i < nationFlagSpritesList.Count; i++)
            {
                GameObject tempGO = null;

                Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
                if (dict.ContainsKey(itemName))
                {
                    tempGO = GameObject.Instantiate(dict[itemName] as GameObject);
                    tempGO.name = dict[itemName].name;

                }
                else
                {
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                    yield return handle;

                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                    }

                    tempGO = GameObject.Instantiate(handle.AssetObject as GameObject);
                    tempGO.name = handle.AssetObject.name;
                }

                // Assigning parent keeps the world transform, so the local rotation and scale are
                // reset right after.
                tempGO.transform.parent = this.transform;
                tempGO.transform.localEulerAngles = Vector3.zero;
                tempGO.transform.localScale = Vector3.one;
                NationalFlagItem item = tempGO.GetComponent<NationalFlagItem>();

                Sprite sprite = nationFlagSpritesList[i];
                Debugger.Log("NationalFlagListContent  IECreateNationFlagItemsUI gameName：" + sprite.name);
                // Each sprite name must contain at least one underscore, and the part after the
                // first one is passed on; for example, a name like A_B_C passes B.
                string[] gameNames = sprite.name.Split('_');

                item.SetNationalFlagItemInfo(sprite, gameNames[1]);
            }
        }

        scrollRect.content = this.GetComponent<RectTransform>();

        yield break;
    }

    private void OnDisable()
    {
        // Stopping here leaves any items already built; the next OnEnable destroys them before it
        // starts again.
        if (createItemsCoroutine != null)
        {
            StopCoroutine(createItemsCoroutine);
            createItemsCoroutine = null;
        }
    }
}
