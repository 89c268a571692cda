/*
 * Keeps the play list: one toggle item per music model, all joined to one ToggleGroup, with
 * parallel lists of items and music ids. When the UIPlayMusic panel is found, each model is also
 * appended to its musicModels. Awake clears the item list and the panel's models, then asks
 * ToolMgr for the music list. The callback builds every item in a coroutine and then reselects the
 * item matching the panel's current playing id. CreateUIPlayListItem adds a single item the same
 * way, and the public methods lock, stop or look up items through their toggles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class PlayListContent : MonoBehaviour
{
    public ToggleGroup toggleGroup;
    public List<string> musicIdList = new List<string>();
    public List<PlayItem> playItemsList = new List<PlayItem>();

    private void Awake()
    {
        InitPlayList();
    }
    /// <summary>
    /// 设置播放列表中的停靠功能
    /// </summary>
    public void SetActivePlayListAllitems(object args)
    {
        if (playItemsList.Count > 0)
        {
            // args.ToString() must read as a bool, such as "True" or "false", because bool.Parse
            // throws FormatException on anything else. Disabling the Toggle component makes the
            // item ignore clicks without changing its isOn.
            bool value = bool.Parse(args.ToString());
            for (int i = 0; i < playItemsList.Count; i++)
            {
                playItemsList[i].GetComponent<Toggle>().enabled = value;
            }
        }
    }

    public void StopAllMusic()
    {
        // Switching off is allowed first because, with allowSwitchOff false, a ToggleGroup turns
        // its last toggle back on when that toggle is set to off, so one item would stay on.
        toggleGroup.allowSwitchOff = true;
        if (playItemsList.Count > 0)
        {
            for (int i = 0; i < playItemsList.Count; i++)
            {
                playItemsList[i].GetComponent<Toggle>().isOn = false;
            }
        }
    }

    /// <summary>
    /// 根据Id获取Playitem
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PlayItem GetPlayListItemById(string id)
    {
        PlayItem returnPlayItem = null;
        if (playItemsList.Count > 0)
        {
            // The loop does not stop at a match, so with duplicate ids the last matching item is
            // returned; with no match it returns null.
            for (int i = 0; i < playItemsList.Count; i++)
            {
                if (playItemsList[i].musicId == id)
                {
                    returnPlayItem = playItemsList[i];
                }
            }
        }

        return returnPlayItem;
    }

    public void InitPlayList()
    {
        playItemsList.Clear();
        if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>() != null)
        {
            // The panel's models are cleared together with the item list so that both are refilled
            // from the same fetched list.
            MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>().musicModels.Clear();
        }

        ToolMgr.Ins.GetMusicList(GetMusicListCallBack);
    }

    /// <summary>
    /// 用于增加添加列表
    /// </summary>
    /// <param name="musicModel"></param>
    public void CreateUIPlayListItem(MusicModel musicModel)
    {
        StartCoroutine(IECreateUIPlayListItem(musicModel));
    }

    private IEnumerator IECreateUIPlayListItem(MusicModel musicModel)
    {
        string playItemName = "PlayItem";
        GameObject tempGo = null;
        Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
        // Uses the cached prefab when present; otherwise it loads the prefab through YooAssets and
        // caches it, and the ContainsKey recheck after the yield avoids a duplicate-key Add if
        // another load finished first.
        if (dict.ContainsKey(playItemName))
        {
            tempGo = GameObject.Instantiate(dict[playItemName] as GameObject);
            tempGo.name = playItemName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(playItemName);
            yield return handle;

            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(playItemName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(playItemName, handle.AssetObject);
            }

            tempGo = GameObject.Instantiate(handle.AssetObject as GameObject);
            tempGo.name = handle.AssetObject.name;
        }

        tempGo.transform.parent = this.transform;
        tempGo.transform.localScale = Vector3.one;
        // Joining the group makes this item's toggle mutually exclusive with the others in the
        // list.
        tempGo.GetComponent<Toggle>().group = toggleGroup;
        PlayItem playItem = tempGo.GetComponent<PlayItem>();
        playItem.SetPlayItemInfo(musicModel, true);
        musicIdList.Add(musicModel.MusicId);
        playItemsList.Add(playItem);

        if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>() != null)
        {
            MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>().musicModels.Add(musicModel);
        }
    }

    private void GetMusicListCallBack(List<MusicModel> musicModels)
    {
        StartCoroutine(IECreateUIPlayListItems(musicModels));
    }

    private IEnumerator IECreateUIPlayListItems(List<MusicModel> musicModels)
    {
        // The short wait defers the build by at least one frame after the callback.
        yield return new WaitForSeconds(0.01f);
        if (musicModels.Count > 0)
        {
            string playItemName = "PlayItem";
            GameObject tempGo = null;
            Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;

            for (int i = 0; i < musicModels.Count; i++)
            {
                if (dict.ContainsKey(playItemName))
                {
                    tempGo = GameObject.Instantiate(dict[playItemName] as GameObject);
                    tempGo.name = playItemName;
                }
                else
                {
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(playItemName);
                    yield return handle;

                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(playItemName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(playItemName, handle.AssetObject);
                    }

                    tempGo = GameObject.Instantiate(handle.AssetObject as GameObject);
                    tempGo.name = handle.AssetObject.name;
                }


                tempGo.transform.parent = this.transform;
                tempGo.transform.localScale = Vector3.one;
                tempGo.GetComponent<Toggle>().group = toggleGroup;
                PlayItem playItem = tempGo.GetComponent<PlayItem>();
                playItem.SetPlayItemInfo(musicModels[i], true);
                musicIdList.Add(musicModels[i].MusicId);
                playItemsList.Add(playItem);
                if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>() != null)
                {
                    MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>().musicModels.Add(musicModels[i]);
                }
            }

            if (playItemsList.Count > 0 && MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>() != null)
            {
                string currPlayId = MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>().currPlayingMusicId;
                if (!string.IsNullOrEmpty(currPlayId))
                {
                    for (int i = 0; i < playItemsList.Count; i++)
                    {
                        if (playItemsList[i].musicId == currPlayId)
                        {
                            // SetIsOnWithoutNotify marks the current song's item as on without
                            // firing the toggle's onValueChanged, so restoring the selection runs
                            // no toggle handlers.
                            playItemsList[i].GetComponent<Toggle>().SetIsOnWithoutNotify(true);
                        }
                    }
                }
            }
        }
    }

    private void OnDisable()
    {
        
    }
}
