/*
 * Settings panel that turns background music and sound effects on or off through AudioMgr and
 * pushes both slider values to AudioMgr every frame. On Awake it requests the music list from
 * ToolMgr. For each returned model it instantiates a BGMItem under bGMListContent, joins it to the
 * content's ToggleGroup and records it in the public lists. The BGMItem prefab is loaded once
 * through YooAssets and then reused from AssetMgr's shared dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Google.Protobuf.WellKnownTypes;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;
using static System.Collections.Specialized.BitVector32;

/// <summary>
/// 设置
/// </summary>
public class UISettings : UIBase
{
    public Button btnClose;
    public Toggle toggleBGM;
    public Toggle toggleSound;
    public Slider sliderBGM;
    public Slider sliderSound;
    public Transform bGMListContent;
    [System.NonSerialized]
    public ToggleGroup toggleGroup;
    public List<string> musicIdList = new List<string>();
    public List<MusicModel> musicModelsList = new List<MusicModel>();
    public List<BGMItem> bGMItemsList = new List<BGMItem>();
    [System.NonSerialized]
    public AudioClip currDownloadAudioClip;
    protected override void Awake()
    {
        base.Awake();

        // The group must be fetched before InitBGMList, because each created item is assigned to
        // it.
        toggleGroup = bGMListContent.GetComponent<ToggleGroup>();

        btnClose.onClick.AddListener(() => {
            AudioMgr.Ins.PlayClickAudio("Close");
                // Closing re-shows the main screen's settings button, which assumes UIMain is
                // open.
                UIMgr.Ins.GetUI<UIMain>().btnSettings.gameObject.SetActive(true);
                Close();
            }
            );

        toggleBGM.onValueChanged.AddListener((bool value) =>
        {
            OnToggleClickBGM(value);
        });

        toggleSound.onValueChanged.AddListener((bool value) =>
        {
            OnToggleClickSound(value);
        });

        InitBGMList();
    }



    /// <summary>
    /// 背景音乐播放开关按钮点击的响应事件
    /// </summary>
    /// <param name="isOn"></param>
    public void OnToggleClickBGM(bool isOn)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        

        if (isOn)
        {
            AudioMgr.Ins.SetActiveBGM(true);
            // Turning music back on reapplies the current slider value.
            AudioMgr.Ins.SetBGMVolume(sliderBGM.value);
        }
        else
        {
            AudioMgr.Ins.SetActiveBGM(false);
        }
    }
    /// <summary>
    /// 系统音效播放开关按钮点击的响应事件
    /// </summary>
    /// <param name="isOn"></param>
    public void OnToggleClickSound(bool isOn)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        

        if (isOn)
        {
            AudioMgr.Ins.SetActiveClickAudio(true);
            AudioMgr.Ins.SetActiveSpecificAudio(true);
            // A single slider drives both click and specific sound volumes.
            AudioMgr.Ins.SetClickAudioVolume(sliderSound.value);
            AudioMgr.Ins.SetSpecificAudioVolume(sliderSound.value);
        }
        else
        {
            AudioMgr.Ins.SetActiveClickAudio(false);
            AudioMgr.Ins.SetActiveSpecificAudio(false);
        }
    }

    public void InitBGMList()
    {
       
        // The item and model lists are emptied before the asynchronous request. Entries are added
        // back in the callback.
        bGMItemsList.Clear();
        musicModelsList.Clear();

        ToolMgr.Ins.GetMusicList(GetMusicListCallBack);
    }
    private void GetMusicListCallBack(List<MusicModel> musicModels)
    {
        StartCoroutine(IECreateUIBGMListItems(musicModels));
    }
    private IEnumerator IECreateUIBGMListItems(List<MusicModel> musicModels)
    {

        // The items are built after a short wait, one per model. An empty list creates nothing.
        yield return new WaitForSeconds(0.01f);

        if (musicModels.Count > 0)
        {
                string BGMItemName = "BGMItem";

                GameObject bGMItemObj = null;
                // The saved custom BGM info is read once and passed to every item for its setup.
                string currCustomBGMInfo = PlayerPrefs.GetString(LocalData.currCustomBGMInfoPre, "");

                var initDict = AssetMgr.Ins.assetObjsDict;

                for (int i = 0; i < musicModels.Count; i++)
                {



                // Uses the cached prefab when present. Otherwise it waits for a YooAssets load and
                // caches the result.
                if (initDict.ContainsKey(BGMItemName))
                {

                    bGMItemObj = GameObject.Instantiate(initDict[BGMItemName] as GameObject);
                    bGMItemObj.name = BGMItemName;
                }
                else
                {
                    AssetHandle loadAssetObj = YooAssets.LoadAssetAsync<GameObject>(BGMItemName);
                    yield return loadAssetObj;

                        //保存到字典
                        if (!AssetMgr.Ins.assetObjsDict.ContainsKey(BGMItemName))
                        {
                            AssetMgr.Ins.assetObjsDict.Add(BGMItemName, loadAssetObj.AssetObject);
                        }

                        bGMItemObj = GameObject.Instantiate(loadAssetObj.AssetObject as GameObject);
                        bGMItemObj.name = loadAssetObj.AssetObject.name;

                }

                // Passing false keeps the prefab's local layout values under the list content.
                bGMItemObj.transform.SetParent(bGMListContent, false);
                    bGMItemObj.transform.localScale = Vector3.one;
                    bGMItemObj.GetComponent<Toggle>().group = toggleGroup;

                    BGMItem bGMItem = bGMItemObj.GetComponent<BGMItem>();
                    bGMItem.SetBGMItemInfo(musicModels[i], currCustomBGMInfo);
                    musicIdList.Add(musicModels[i].MusicId);
                    bGMItemsList.Add(bGMItem);
                    musicModelsList.Add(musicModels[i]);

                }

            }
    }
    /// <summary>
    /// Volumes are pushed every frame, whatever state the toggles are in.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        AudioMgr.Ins.SetBGMVolume(sliderBGM.value);
        AudioMgr.Ins.SetClickAudioVolume(sliderSound.value);
        AudioMgr.Ins.SetSpecificAudioVolume(sliderSound.value);
    }

}
