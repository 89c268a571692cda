/*
 * Music player panel for uploaded tracks. Play list items under playListContent are selected by
 * turning their toggles on, and the last and next buttons and PlayNextMusic choose which child to
 * select. currPlayingMusicIndex is that child index, isPlaying records whether the next press of
 * play/pause starts playback, and playMode, set by the mode button, decides how PlayNextMusic
 * moves on after a track. Uploading shows a wait hint, then fetches the music list and adds the
 * one new track to the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using MS;

public class UIPlayMusic : UIBase
{
    public Text textMusicName;
    public Button btnAddMusic;
    public Button btnPlayList;
    public Button btnPlayLast;
    public Button btnPlayOrPause;
    public Button btnPlayNext;
    public Button btnPlayMode;
    public Button btnSetVolume;
    public Slider sliderVolume;
    public List<AudioClip> audioClips = new List<AudioClip>();
    public PlayListContent playListContent;
    public GameObject playListObj;
    /// <summary>
    /// True while the list sits at its lowered position; the list button moves it up when true and
    /// down by 350 when false.
    /// </summary>
    public bool isOpenPlayList = true;
    private float animTime = 0.2f;
    private Tween tweenPlayList;
    /// <summary>
    /// Child index in playListContent; it starts at -1, so the first next press moves it to 0.
    /// </summary>
    public int currPlayingMusicIndex = -1;
    public string currPlayingMusicId;
    public PlayMode playMode;
    /// <summary>
    /// Starts at 1; each mode press advances it before choosing a sprite, as traced at the mode
    /// button.
    /// </summary>
    private int playModeIndex = 1;
    public List<Sprite> playModeSprisList = new List<Sprite>();
    public Sprite playSprite;
    public Sprite pauseSprite;
    /// <summary>
    /// True means playback is stopped and the button shows the play sprite, so the next press
    /// starts playing.
    /// </summary>
    [NonSerialized]
    public bool isPlaying = true;
    public List<MusicModel> musicModels = new List<MusicModel>();

    protected override void Awake()
    {
        base.Awake();

        btnAddMusic.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);

            UIMgr.Ins.Close(UIType.UIAnimTip2D);

            // 开启上传等待提示框
            UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");

            // The upload itself starts 0.2 seconds later in a coroutine; StopAllCoroutines
            // elsewhere in this class also cancels it if it has not yet run.
            StartCoroutine(IEDelayUploadMusic());
        });

        btnPlayList.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Any running list tween is killed first so that a new move does not compete with a
            // half-finished one.
            if (tweenPlayList != null)
            {
                tweenPlayList.Kill();
            }
            if (isOpenPlayList)
            {
                tweenPlayList = playListObj.transform.DOLocalMove(Vector3.zero, animTime);
                isOpenPlayList = false;
            }
            else
            {
                tweenPlayList = playListObj.transform.DOLocalMove(new Vector3(0, -350, 0), animTime);
                isOpenPlayList = true;
            }
        });

        btnPlayLast.onClick.AddListener(() => {
            if (musicModels.Count == 0) return;

            AudioMgr.Ins.PlayClickAudio("Click", false);
            OpenPlayListObj();

            currPlayingMusicIndex--;

            // Wraps to the last child: with 3 items, going back from 0 gives -1 and then 2.
            if (currPlayingMusicIndex < 0)
            {
                currPlayingMusicIndex = playListContent.transform.childCount - 1;
            }

            // Only the child at the new index is touched: its toggle goes on and the button shows
            // the pause sprite.
            for(int i = 0; i < playListContent.transform.childCount; i++)
            {
                if(currPlayingMusicIndex == i)
                {
                    btnPlayOrPause.GetComponent<Image>().sprite = this.pauseSprite;
                    isPlaying = false;
                    playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                }
            }
        });

        btnPlayOrPause.onClick.AddListener(() => {
            if(musicModels.Count == 0) return;

            AudioMgr.Ins.PlayClickAudio("Click", false);

            // Without a downloaded clip there is nothing to play or pause, so the press does
            // nothing.
            if (NetData.currDownloadAudioClip == null)
            {
                return;
            }

            PlayItem item = playListContent.GetPlayListItemById(currPlayingMusicId);
            Image musicState = btnPlayOrPause.GetComponent<Image>();

            if (isPlaying)
            {
                LocalData.isStopEditSpaceMusic = false;
                // Clears the stop flag before playing so that the end-of-track callback is allowed
                // to advance through PlayNextMusic.
                AudioMgr.Ins.PlayUploadedAudio(NetData.currDownloadAudioClip, item.musicModel, PlayUploadedAudioCallBack, false);
                musicState.sprite = this.pauseSprite;
                isPlaying = false;
            }
            else
            {
                // Setting the stop flag makes PlayNextMusic return early; stopping coroutines also
                // ends any pending upload delay.
                LocalData.isStopEditSpaceMusic = true;
                StopAllCoroutines();
                AudioMgr.Ins.PauseUploadedAudio();
                musicState.sprite = this.playSprite;
                isPlaying = true;
            }
        });

        btnPlayNext.onClick.AddListener(() =>
        {
            if (musicModels.Count == 0) return;

            AudioMgr.Ins.PlayClickAudio("Click", false);
            OpenPlayListObj();

            currPlayingMusicIndex++;
            // Wraps to the first child: with 3 items, 2 becomes 3 and then 0.
            if (currPlayingMusicIndex >= playListContent.transform.childCount)
            {
                currPlayingMusicIndex = 0;
            }

            for (int i = 0; i < playListContent.transform.childCount; i++)
            {
                if (currPlayingMusicIndex == i)
                {
                    btnPlayOrPause.GetComponent<Image>().sprite = this.pauseSprite;
                    isPlaying = false;
                    playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                }
            }
        });

        btnPlayMode.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            Image playModeImage = btnPlayMode.GetComponent<Image>();
            // The cycle starts from 1. One press gives 2, sprite 1 and SingleSongLoop; the next
            // gives 3, sprite 2 and RandomPlay, and resets the index to 0; the next gives 1,
            // sprite 0 and ListLoop. The sprite list therefore needs at least three entries.
            playModeIndex++;
            playModeImage.sprite = playModeSprisList[playModeIndex -1];
            if (playModeIndex == 1)
            {
                playMode = PlayMode.ListLoop;
            }
            if (playModeIndex == 2)
            {
                playMode = PlayMode.SingleSongLoop;
            }
            if (playModeIndex == 3)
            {
                playMode = PlayMode.RandomPlay;
                playModeIndex = 0;
            }
        });

        btnSetVolume.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Child 0 of the volume button marks mute. Showing it sets the volume to 0 and locks
            // the slider; hiding it restores the slider's current value.
            if (!btnSetVolume.transform.GetChild(0).gameObject.activeSelf)
            {
                btnSetVolume.transform.GetChild(0).gameObject.SetActive(true);
                sliderVolume.interactable = false;
                AudioMgr.Ins.SetUploadedAudioVolume(0);
            }
            else
            {
                btnSetVolume.transform.GetChild(0).gameObject.SetActive(false);
                sliderVolume.interactable = true;
                AudioMgr.Ins.SetUploadedAudioVolume(sliderVolume.value);
            }
        });

        sliderVolume.onValueChanged.AddListener((value) =>
        {
            AudioMgr.Ins.SetUploadedAudioVolume(sliderVolume.value);
        });

        // Registered here and removed in OnDestroy, so the handler lasts as long as this object.
        EventMgr.Ins.AddEvent(EventTypes.SetActiveBtnLastAndNext, SetActiveBtnLastAndNext);
    }

    IEnumerator IEDelayUploadMusic()
    {
        yield return new WaitForSeconds(.2f);
        ToolMgr.Ins.UploadMusic(UploadMusicCallBack);
    }

    /// <summary>
    /// 设置播放暂停音乐按钮的sprite
    /// </summary>
    /// <param name="isPlay">传入true代表为播放，传入false代表为暂停</param>
    public void SetPlayOrPauseSprite(bool isPlay)
    {
        // Passing true shows the pause sprite and sets isPlaying to false, the state in which the
        // button's next press pauses.
        Image musicState = btnPlayOrPause.GetComponent<Image>();
        if (isPlay)
        {
            musicState.sprite = this.pauseSprite;
            isPlaying = false;
        }
        else
        {
            musicState.sprite = this.playSprite;
            isPlaying = true;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Hiding the panel stops playback and resets the button, so reopening starts from the
        // stopped state with the play sprite.
        LocalData.isStopEditSpaceMusic = true;
        StopAllCoroutines();
        AudioMgr.Ins.PauseUploadedAudio();
        Image musicState = btnPlayOrPause.GetComponent<Image>();
        musicState.sprite = this.playSprite;
        isPlaying = true;
    }

    /// <summary>
    /// 设置上一首和下一首按钮的状态
    /// </summary>
    /// <param name="args">传入的true,false</param>
    public void SetActiveBtnLastAndNext(object args)
    {
        // Accepts a bool or its string form such as "True"; any other text makes bool.Parse throw.
        // Disabling the Button components stops both buttons from reacting to clicks.
        bool isActive = bool.Parse(args.ToString());
        btnPlayLast.enabled = isActive;
        btnPlayNext.enabled = isActive;
    }

    public void OpenPlayListObj()
    {
        // Acts only when the list is hidden: the list is shown and faded to full opacity through
        // its CanvasGroup, and this replaces any running list tween.
        if (!playListObj.activeSelf)
        {
            playListObj.SetActive(true);
            if (tweenPlayList != null)
            {
                tweenPlayList.Kill();
            }
            tweenPlayList = playListObj.GetComponent<CanvasGroup>().DOFade(1, animTime);
        }
    }

    /// <summary>
    /// 播放下一首                              
    /// </summary>
    public void PlayNextMusic()
    {
        // Does nothing after a pause or after the panel was disabled, since both set this flag.
        if (LocalData.isStopEditSpaceMusic)
        {
            return;
        }
        switch (playMode)
        {
            case PlayMode.ListLoop:
                currPlayingMusicIndex++;
                if (currPlayingMusicIndex >= playListContent.transform.childCount)
                {
                    currPlayingMusicIndex = 0;
                }

                for (int i = 0; i < playListContent.transform.childCount; i++)
                {
                    if (currPlayingMusicIndex == i)
                    {
                        btnPlayOrPause.GetComponent<Image>().sprite = this.pauseSprite;
                        isPlaying = false;
                        playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                    }
                }
                break;
            // The same toggle is turned off and then on because setting isOn to its current value
            // raises no change event, and the track would not restart.
            case PlayMode.SingleSongLoop:
                if (playListContent.transform.childCount > 0)
                {
                    for (int i = 0; i < playListContent.transform.childCount; i++)
                    {
                        if (currPlayingMusicIndex == i)
                        {
                            btnPlayOrPause.GetComponent<Image>().sprite = this.pauseSprite;
                            isPlaying = false;
                            playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
                            playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                break;
            case PlayMode.RandomPlay:
                // Range with int bounds excludes the maximum, so the result is 0 to count-1. With
                // no children it is 0 and the loop below selects nothing. The same track can be
                // picked again.
                currPlayingMusicIndex = UnityEngine.Random.Range(0, playListContent.transform.childCount);
                if (playListContent.transform.childCount > 0)
                {
                    for (int i = 0; i < playListContent.transform.childCount; i++)
                    {
                        if (currPlayingMusicIndex == i)
                        {
                            btnPlayOrPause.GetComponent<Image>().sprite = this.pauseSprite;
                            isPlaying = false;
                            playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
                            playListContent.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
                break;
        }
    }

    private void PlayUploadedAudioCallBack()
    {
        // Passed to PlayUploadedAudio as its callback and advances through PlayNextMusic.
        PlayNextMusic();
        Debugger.Log("Play end");
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 上传音乐结果返回
    /// </summary>
    private void UploadMusicCallBack()
    {
        // 关闭上传等待提示框
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload music completed!");
        // After the wait hint is closed, the fresh list is fetched to find which track was added.
        ToolMgr.Ins.GetMusicList(GetMusicListCallBack);
    }

    private void GetMusicListCallBack(List<MusicModel> musicModels)
    {
        // The parameter hides the field: musicModels is the fetched list and this.musicModels is
        // the local one.
        MusicModel newMusicModel = null;
        Debugger.Log("musicModels Count===="+ musicModels.Count);
        Debugger.Log("this.musicModels Count====" + this.musicModels.Count);

        // Picks the track that just finished uploading: a list of one is used as is, otherwise the
        // first fetched id that no local track has.
        if (musicModels.Count == 0)
        {
            return;
        }
        if (musicModels.Count > 0)
        {
            if(musicModels.Count == 1)
            {
                newMusicModel = musicModels[0];
            }
            if(musicModels.Count > 1)
            {
                // For example, local ids A and B with fetched A, B and C select C; if every
                // fetched id is already known, nothing is added.
                for (int i = 0; i < musicModels.Count; i++)
                {
                    MusicModel fetched = musicModels[i];
                    // A fetched item is new only when no local track has the same id.
                    if (!this.musicModels.Any(m => m.MusicId == fetched.MusicId))
                    {
                        newMusicModel = fetched;
                        break;
                    }
                }
            }
        }

        if (newMusicModel == null)
        {
            return;
        }

        Debugger.Log("musicId="+newMusicModel.MusicId);
        Debugger.Log("music Name="+newMusicModel.MusicName);
        // Only the single new track is added as a play list item.
        playListContent.CreateUIPlayListItem(newMusicModel);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters the handler added in Awake.
        EventMgr.Ins.RemoveEvent(EventTypes.SetActiveBtnLastAndNext);
    }
}
