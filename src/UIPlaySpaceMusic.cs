/*
 * Plays a space's background music in step with the server and slides a playlist panel in and out.
 * isPlayMusic is true while music is stopped, so a click that finds it true asks ToolMgr for the
 * track now playing and its playtime. The callback plays the clip from
 * LocalData.currSpaceMusicAudioClipsDict or downloads it. When a track finishes,
 * PlaySpaceAudioCallBack queries the server again. This loop runs while isPlayMusic stays false
 * and the local player is inside the space, and OnDisable resets it to stopped.
 */
using DG.Tweening;
using MS;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPlaySpaceMusic : UIBase
{
    /// <summary>
    /// 按钮：播放音乐切换
    /// </summary>
    public Button btnMusicSwitch;
    /// <summary>
    /// 按钮：播放列表切换
    /// </summary>
    public Button btnSpacePlayList;
    /// <summary>
    /// 空间音乐播放状态
    /// </summary>
    private Text txtCurrState;
    /// <summary>
    /// 场景 ID
    /// </summary>
    public string spaceId;
    /// <summary>
    /// 播放列表 GameObject
    /// </summary>
    public GameObject spacePlayListObj;
    /// <summary>
    /// 播放列表 内容控制脚本
    /// </summary>
    public SpacePlayListContent spacePlayListContent;

    /// <summary>
    /// True means stopped, so a click starts playback. The server callbacks read it to drop a
    /// result that arrives after the user has stopped the music.
    /// </summary>
    public bool isPlayMusic = true;
    /// <summary>
    /// 标记播放列表是否已打开
    /// </summary>
    [NonSerialized]
    public bool isOpenSpacePlayList = true;
    /// <summary>
    /// 动画持续时间
    /// </summary>
    private float animTime = 0.2f;
    /// <summary>
    /// 当前播放音频信息
    /// </summary>
    private ServerCurrPlayingMusicInfo info = new ServerCurrPlayingMusicInfo();
    /// <summary>
    /// 播放列表动画
    /// </summary>
    private Tween tweenSpacePlayList;

    public override void Open(params object[] args)
    {
        base.Open(args);
        // args[0] must hold the space id. Calling Open with no arguments throws.
        spaceId = args[0].ToString();
    }


    protected override void Awake()
    {
        base.Awake();
        // The button's first child must carry a Text component, which holds the label for the next
        // action.
        txtCurrState = btnMusicSwitch.transform.GetChild(0).GetComponent<Text>();
        btnMusicSwitch.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (isPlayMusic)
            {
                txtCurrState.text = "Pause Music";
                // Playback starts only when the server answer reaches
                // GetSpaceCurrMusicPlayingTimesCallBack.
                ToolMgr.Ins.GetSpaceCurrMusicPlayingTimes(spaceId, GetSpaceCurrMusicPlayingTimesCallBack);
                isPlayMusic = false;
            }
            else
            {
                txtCurrState.text = "Play Music";
                AudioMgr.Ins.PauseSpaceAudio();
                isPlayMusic = true;
            }
        });
        btnSpacePlayList.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Killing a running tween first stops two tweens from fighting over the position when
            // the button is clicked mid-slide.
            if (tweenSpacePlayList != null)
            {
                tweenSpacePlayList.Kill();
            }
            if (isOpenSpacePlayList)
            {
                tweenSpacePlayList = spacePlayListObj.transform.DOLocalMove(Vector3.zero, animTime);
                isOpenSpacePlayList = false;

            }
            else
            {
                tweenSpacePlayList = spacePlayListObj.transform.DOLocalMove(new Vector3(0, -350, 0), animTime);
                isOpenSpacePlayList = true;
            }
        });
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Resetting here means the panel reopens silent with the label offering play.
        txtCurrState.text = "Play Music";
        AudioMgr.Ins.PauseSpaceAudio();
        isPlayMusic = true;
    }

    /// <summary>
    /// 获取当前播放音频信息回调函数
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="serverCurrPlayingMusicInfo"></param>
    private void GetSpaceCurrMusicPlayingTimesCallBack(string spaceId, ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo)
    {
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        // The answer is dropped without a local player or a MirrorPlayer. If the player has left
        // the space, audio is paused.
        if (localPlayer == null)
        {
            return;
        }
        if (localPlayer.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        if (!localPlayer.GetComponent<MirrorPlayer>().isEnterSpace)
        {
            AudioMgr.Ins.PauseSpaceAudio();
            return;
        }
        //如果本地设置为不播放音乐，直接不执行操作
        if (isPlayMusic)
        {
            AudioMgr.Ins.PauseSpaceAudio();
            return;
        }
        // A null id stops the work here, so the fetch-and-play loop ends until the next click.
        if (serverCurrPlayingMusicInfo.data.id != null)
        {
            AudioClip audioClip = null;
            info = serverCurrPlayingMusicInfo;
            if (LocalData.currSpaceMusicAudioClipsDict.ContainsKey(info.data.id))
            {
                audioClip = LocalData.currSpaceMusicAudioClipsDict[info.data.id];
                // InvariantCulture makes a value such as "12.5" parse the same in every locale. A
                // non-numeric playtime throws FormatException.
                AudioMgr.Ins.PlaySpaceAudio(audioClip, info, spaceId, PlaySpaceAudioCallBack, float.Parse(info.data.playtime, System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                // The text after the last dot is passed on as the file extension, so "song.mp3"
                // gives "mp3".
                string[] name = info.data.fileName.Split('.');
                ToolMgr.Ins.DownloadBindSpaceSingleMusic(info.data.id, spaceId, name.Length > 1 ? name[name.Length - 1] : "", DownloadEditSpaceSingleMusicCallBack);
            }
        }
    }

    /// <summary>
    /// 下载单个空间绑定的音频文件回调函数
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="audioClip"></param>
    private void DownloadEditSpaceSingleMusicCallBack(string spaceId, AudioClip audioClip)
    {
        // The state is checked again because the user may have stopped the music or left the space
        // while the download ran.
        if (audioClip != null && !isPlayMusic)
        {
            Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
            MirrorPlayer mirrorPlayer = localPlayer != null ? localPlayer.GetComponent<MirrorPlayer>() : null;
            if (mirrorPlayer == null || !mirrorPlayer.isEnterSpace)
            {
                return;
            }
            AudioMgr.Ins.PlaySpaceAudio(audioClip, info, spaceId, PlaySpaceAudioCallBack, float.Parse(info.data.playtime, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// 播放音频回调函数
    /// </summary>
    /// <param name="spaceId"></param>
    private void PlaySpaceAudioCallBack(string spaceId)
    {
        //播放完当前音频后重新获取服务器端当前音频播放信息
        ToolMgr.Ins.GetSpaceCurrMusicPlayingTimes(spaceId, GetSpaceCurrMusicPlayingTimesCallBack);
    }
}
