/*
 * Represents one playlist row and ties its controls to the shared UIPlayMusic screen. Turning the
 * play toggle on records this track as current and asks ToolMgr to download its clip. The download
 * callback plays the clip, and when playback ends the row asks the screen for the next track. The
 * shared LocalData.isStopEditSpaceMusic flag makes both callbacks return early while it is true.
 * The select toggle keeps this row's MusicModel in the screen's musicModels list, and the delete
 * button removes the track on the server and then the row itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayItem : MonoBehaviour
{
    public string musicId;
    public Toggle togglePlay;
    public Toggle toggleIsSelect;
    public Text txtMusicName;
    public Text txtMusicLength;
    public Text txtPlayTime;
    public Button btnDelete;
    public string musicExtensions;

    public MusicModel musicModel = new MusicModel();
    private void Awake()
    {
        togglePlay.onValueChanged.AddListener((bool isOn) =>
        {
            // Cancels any coroutine this row started before either branch runs.
            StopAllCoroutines();
            if (isOn)
            {
                // Clears the shared stop flag; otherwise the download and playback callbacks below
                // would return without playing.
                LocalData.isStopEditSpaceMusic = false;
                ToggleGroup toggleGroup = MS.UIMgr.Ins.GetUI<UIPlayMusic>().playListContent.toggleGroup;
                // Once a track plays, the group no longer lets clicking the active toggle switch
                // every row off.
                if (toggleGroup.allowSwitchOff)
                {
                    toggleGroup.allowSwitchOff = false;
                }
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().SetPlayOrPauseSprite(true);
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().currPlayingMusicId = musicId;
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().textMusicName.text = txtMusicName.text;
                // The row's position under its parent becomes the current index; the third row
                // gives 2.
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().currPlayingMusicIndex = transform.GetSiblingIndex();
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().isPlaying = false;
                // The download runs asynchronously; playback starts only in the callback, if the
                // stop flag is still false.
                ToolMgr.Ins.DownloadEditSpaceSingleMusic(musicId, musicExtensions, DownloadEditSpaceSingleMusicCallBack);
            }
            else
            {
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().SetPlayOrPauseSprite(false);
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().currPlayingMusicId = "";
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().textMusicName.text = "";
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().currPlayingMusicIndex = 0;
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().isPlaying = true;
                // Pauses rather than stops, so the uploaded audio is not discarded.
                MS.AudioMgr.Ins.PauseUploadedAudio();
            }
        });
        toggleIsSelect.onValueChanged.AddListener((bool isOn) =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            if (isOn)
            {
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().musicModels.Add(musicModel);
            }
            else
            {
                MS.UIMgr.Ins.GetUI<UIPlayMusic>().musicModels.Remove(musicModel);
            }
        });
        btnDelete.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Close");
            // The row stays in the list until the server delete calls back.
            ToolMgr.Ins.DeleteMusicById(musicId, DeleteMusicByIdCallBack);
        });
    }
    void DeleteMusicByIdCallBack()
    {
        Debugger.Log("Delete music success!");
        // Drops this row and its id from the parent's lists before the object is destroyed, so no
        // stale reference remains.
        transform.parent.GetComponent<PlayListContent>().playItemsList.Remove(GetComponent<PlayItem>());
        transform.parent.GetComponent<PlayListContent>().musicIdList.Remove(musicModel.MusicId);
        MS.UIMgr.Ins.GetUI<UIPlayMusic>().musicModels.Remove(musicModel);
        // 如果播放列表中的音乐被删除，就停止播放。
        if (!string.IsNullOrEmpty(MS.UIMgr.Ins.GetUI<UIPlayMusic>().currPlayingMusicId)
        && musicId == MS.UIMgr.Ins.GetUI<UIPlayMusic>().currPlayingMusicId)
        {
            // Setting the stop flag below makes any pending download or end-of-playback callback
            // return without playing or advancing.
            MS.AudioMgr.Ins.StopUploadedAudio();
            MS.UIMgr.Ins.GetUI<UIPlayMusic>().textMusicName.text = "Music";
            MS.UIMgr.Ins.GetUI<UIPlayMusic>().playListContent.StopAllMusic();
            StopAllCoroutines();
            LocalData.isStopEditSpaceMusic = true;
            MS.UIMgr.Ins.GetUI<UIPlayMusic>().SetPlayOrPauseSprite(false);
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// 从服务器下载对应的音乐AudioClip并播放
    /// </summary>
    /// <param name="audioClip">音乐文件</param>
    void DownloadEditSpaceSingleMusicCallBack(AudioClip audioClip)
    {
        // A clip that arrives after playback was stopped is discarded.
        if (LocalData.isStopEditSpaceMusic)
            return;
        // 网络下载的AudioClip
        NetData.currDownloadAudioClip = audioClip;
        // 播放或暂停当前音乐
        MS.AudioMgr.Ins.PlayUploadedAudio(NetData.currDownloadAudioClip, musicModel, PlayUploadedAudioCallBack);
    }
    IEnumerator IEPlayNextMusic(float time)
    {
        yield return new WaitForSeconds(time);
    }
    void PlayUploadedAudioCallBack()
    {
        if (LocalData.isStopEditSpaceMusic)
            return;
        // Advances only when the track ends without a stop in between.
        MS.UIMgr.Ins.GetUI<UIPlayMusic>().PlayNextMusic();
        Debugger.Log("Play end");
    }
    /// <summary>
    /// 设置音乐信息
    /// </summary>
    public void SetPlayItemInfo(MusicModel musicModel, bool isShowDeleteBtn = false)
    {
        this.musicModel = musicModel;
        this.musicId = musicModel.MusicId;
        this.txtMusicName.text = musicModel.MusicName;
        this.txtMusicLength.text = musicModel.MusicLength;
        this.musicExtensions = musicModel.MusicExtensions;
        if (isShowDeleteBtn)
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }
    }
}
