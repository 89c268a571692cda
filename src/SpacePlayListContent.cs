/*
 * Rebuilds the current space's music list each time the object is enabled. It destroys the old
 * item children, then a coroutine creates one SpacePlayItem per music model of the space held in
 * LocalData.currEnterSpaceObj. The prefab comes from AssetMgr's shared dictionary, or is loaded
 * through YooAssets and added to that dictionary. Each item is set up with its index, the space
 * id, its model and this object's ToggleGroup. Disabling the object stops a build that is still
 * running.
 */
using MS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class SpacePlayListContent : MonoBehaviour
{
    private ToggleGroup toggleGroup;
    private Coroutine createItemsCoroutine;


    void Awake()
    {
        toggleGroup = GetComponent<ToggleGroup>();
    }


    private void OnEnable()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount and the indexes stay
                // stable through this loop.
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        createItemsCoroutine = StartCoroutine(IECreateSpacePlayItemsUI());
    }

    IEnumerator IECreateSpacePlayItemsUI()
    {
        // The wait lets the deferred destroys finish before new items are added.
        yield return new WaitForSeconds(0.01f);

        string Asset_SpacePlayItem = "SpacePlayItem";
        GameObject obj = null;
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
        SpaceTemplate space = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
        List<MusicModel> musicModels = space.templateData.musicModels;
        string currSpaceId = space.spaceId;

        if (musicModels.Count > 0)
        {
            for (int i = 0; i < musicModels.Count; i++)
            {
                if (dict.ContainsKey(Asset_SpacePlayItem))
                {
                    obj = Instantiate(dict[Asset_SpacePlayItem] as GameObject);
                    obj.name = Asset_SpacePlayItem;
                }
                else
                {
                    AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(Asset_SpacePlayItem);
                    yield return assetHandle;
                    // The key is checked again after the load, because Dictionary.Add throws on a
                    // duplicate key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(Asset_SpacePlayItem))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(Asset_SpacePlayItem, assetHandle.AssetObject);
                    }
                    obj = Instantiate(assetHandle.AssetObject as GameObject);
                    obj.name = assetHandle.AssetObject.name;
                }

                // Reparenting keeps the world scale, so localScale is reset to one.
                obj.transform.parent = transform;
                obj.transform.localScale = Vector3.one;
                SpacePlayItem spItem = obj.GetComponent<SpacePlayItem>();
                MusicModel musicModel = musicModels[i];
                spItem.SetSpacePlayItemInfo(i, currSpaceId, musicModel, toggleGroup);
            }
        }
    }

    private void OnDisable()
    {
        if (createItemsCoroutine != null)
        {
            StopCoroutine(createItemsCoroutine);
            createItemsCoroutine = null;
        }
    }
}
