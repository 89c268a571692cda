/*
 * Drives one row of a background-music list. Turning its toggle on plays that track. The clip is
 * read from a per-user local folder when a file named from the current user id, music id and
 * extension is there; otherwise ToolMgr is asked to download the track, and the clip it hands back
 * is played. Either way the clip is stored on UISettings before AudioMgr plays it, and the
 * id_extension pair is saved to PlayerPrefs. SetBGMItemInfo compares that saved pair so the same
 * row turns itself back on. DeleteMusicByIdCallBack takes the row out of the playlist lists and
 * stops playback if the row was the current track.
 */
using System.Collections;
using System.IO;
using MS;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class BGMItem : MonoBehaviour
{
    /// <summary>
    /// Replaced wholesale by SetBGMItemInfo; musicId and musicExtensions are copies of its fields
    /// taken there.
    /// </summary>
    public MusicModel musicModel = new MusicModel();
    public string musicId;
    public Toggle togglePlay;
    public Text txtMusicName;
    public Text txtMusicLength;
    public Text txtPlayTime;

    public string musicExtensions;

    private void Awake()
    {
        // Every change stops this item's coroutines first, so switching off, or on again, abandons
        // an unfinished local load before any new one starts.
        togglePlay.onValueChanged.AddListener((isOn) =>
        {
            StopAllCoroutines();
            if (isOn)
            {
                ToggleGroup toggleGroup = SingletonMono<UIMgr>.Ins.GetUI<UISettings>().toggleGroup;
                // Once any row has been switched on, the group no longer lets the last toggle be
                // switched off, so one track always stays selected.
                if (toggleGroup.allowSwitchOff)
                {
                    toggleGroup.allowSwitchOff = false;
                }
                StartCoroutine(nameof(IEPlayBGMAudio));
            }
        });
    }

    private IEnumerator IEPlayBGMAudio()
    {
        // Yields once before touching the file system.
        yield return new WaitForSeconds(0.0f);
        string path = ConstDef.DownloadTempFilePath + "/UploadedMusics/" + GameStart.username + "/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // Example: user id 7, musicId "12" and extension "mp3" give
        // ".../UploadedMusics/<username>/Music_7_12.mp3".
        string fileName = path + "Music_" + GameStart.CurrentUserId + "_" + musicId + "." + musicExtensions;
        if (File.Exists(fileName))
        {
            // Any extension other than "mp3" or "wav" is passed on as UNKNOWN.
            AudioType audioType = AudioType.UNKNOWN;
            if (musicExtensions == "mp3")
            {
                audioType = AudioType.MPEG;
            }
            if (musicExtensions == "wav")
            {
                audioType = AudioType.WAV;
            }
            UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + fileName, audioType);
            yield return musicRequest.SendWebRequest();
            // On failure the error is only logged; nothing plays, but the PlayerPrefs entry below
            // is still written.
            if (musicRequest.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(musicRequest.error);
            }
            else
            {
                AudioClip audioClip = DownloadHandlerAudioClip.GetContent(musicRequest);
                UISettings settingsUI = SingletonMono<UIMgr>.Ins.GetUI<UISettings>();
                settingsUI.currDownloadAudioClip = audioClip;
                AudioMgr.Ins.PlayBGMAudio(settingsUI.currDownloadAudioClip, musicModel, PlayBGMAudioEndCallBack, true);
            }
        }
        else
        {
            //开始下载
            ToolMgr.Ins.DownloadEditSpaceSingleMusic(musicId, musicExtensions, DownloadeMusicCallBack);
        }
        // Saved in every case, found, failed or sent for download, in the same id_extension form
        // that SetBGMItemInfo compares against.
        string currCustomBGMInfo = musicId + "_" + musicExtensions;
        PlayerPrefs.SetString(LocalData.currCustomBGMInfoPre, currCustomBGMInfo);
    }

    private void DeleteMusicByIdCallBack()
    {
        Debugger.Log("Delete music success!");
        // Both the PlayItem list and the id list on the parent PlayListContent, plus UIPlayMusic's
        // model list, lose this entry before the object is destroyed.
        transform.parent.GetComponent<PlayListContent>().playItemsList.Remove(GetComponent<PlayItem>());
        transform.parent.GetComponent<PlayListContent>().musicIdList.Remove(musicModel.MusicId);
        SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().musicModels.Remove(musicModel);
        // Playback and the player UI are reset only when this row's id is the one UIPlayMusic
        // marks as playing; an empty current id never matches.
        if ((string.IsNullOrEmpty(SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().currPlayingMusicId) == false)
        && (musicId == SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().currPlayingMusicId))
        {
            AudioMgr.Ins.StopUploadedAudio();
            SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().textMusicName.text = "Music";
            SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().playListContent.StopAllMusic();
            StopAllCoroutines();
            LocalData.isStopEditSpaceMusic = true;
            SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().SetPlayOrPauseSprite(false);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Download counterpart of the local-file branch: the same store-then-play steps with the clip
    /// handed back.
    /// </summary>
    private void DownloadeMusicCallBack(AudioClip audioClip)
    {
        UISettings settingsUI = SingletonMono<UIMgr>.Ins.GetUI<UISettings>();
        settingsUI.currDownloadAudioClip = audioClip;
        AudioMgr.Ins.PlayBGMAudio(settingsUI.currDownloadAudioClip, musicModel, PlayBGMAudioEndCallBack,true);
    }

    IEnumerator IEPlayNextMusic(float time)
    {
        yield return new WaitForSeconds(time);
    }

    private void PlayBGMAudioEndCallBack()
    {
        Debugger.Log("Play end");
    }

    public void SetBGMItemInfo(MusicModel musicModel, string currCustomBGMInfo)
    {
        this.musicModel = musicModel;
        musicId = musicModel.MusicId;
        txtMusicName.text = musicModel.MusicName;
        txtMusicLength.text = musicModel.MusicLength;
        musicExtensions = musicModel.MusicExtensions;
        // An empty or null saved value leaves the toggle as it was. A match turns the toggle on,
        // which fires the Awake listener and starts playback.
        if (!string.IsNullOrEmpty(currCustomBGMInfo))
        {
            string str = musicId + "_" + musicExtensions;
            if (currCustomBGMInfo.Equals(str))
            {
                togglePlay.isOn = true;
            }
        }
    }
}
