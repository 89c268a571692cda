/*
 * Builds music item views under this transform from a list of music models. Enabling the object
 * destroys the existing children. The callback starts a coroutine that waits briefly, then creates
 * one "MusicItem" per model, taking the prefab from the shared asset dictionary or loading it
 * through YooAssets and caching it. Each item is filled from its model, and the model's id is
 * appended to musicIdList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

public class MusicsListContent : MonoBehaviour
{
    public List<string> musicIdList = new List<string>();

    private void OnEnable()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed and
                // stepping through the indices reaches every child.
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    private void getMusicListCallBack(List<MusicModel> musicModels)
    {
        StartCoroutine(IELoadUIMusicsListItems(musicModels));
    }

    private IEnumerator IELoadUIMusicsListItems(List<MusicModel> musicModels)
    {
        yield return new WaitForSeconds(0.01f);
        if (musicModels.Count > 0)
        {
            string musicItemName = "MusicItem";
            GameObject tempGo = null;

            Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;

            for (int i = 0; i < musicModels.Count; i++)
            {
                if (dict.ContainsKey(musicItemName))
                {
                    tempGo = GameObject.Instantiate(dict[musicItemName] as GameObject);
                    tempGo.name = musicItemName;
                }
                else
                {
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(musicItemName);
                    yield return handle;

                    // The key is checked again after the yield because it may have been added
                    // while this coroutine waited, and Dictionary.Add throws on a duplicate key.
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(musicItemName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(musicItemName, handle.AssetObject);
                    }

                    tempGo = GameObject.Instantiate(handle.AssetObject as GameObject);
                    tempGo.name = handle.AssetObject.name;
                }


                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the new parent instead of preserving its world values.
                tempGo.transform.SetParent(this.transform, false);
                tempGo.transform.localScale = Vector3.one;
                MusicItem musicItem = tempGo.GetComponent<MusicItem>();
                musicItem.SetMusicItemInfo(musicModels[i]);
                musicIdList.Add(musicModels[i].MusicId);
            }
        }
    }

    public void AddMusicsListItem()
    {

    }
}
