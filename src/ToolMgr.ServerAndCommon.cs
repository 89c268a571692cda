/*
 * Wraps server calls, background-music loading, screenshots, screen recording, avatars, points,
 * paging, geographic distance and collider helpers for the ToolMgr component. Each server wrapper
 * builds a fresh ServerSpaceDataRequester and runs its coroutine on this component, so results
 * come back later through the supplied callbacks. Music and avatar code share caches:
 * LocalData.bGMClipDict, Constant.musicMemoryStreamDict, playerSkinInfoDict and the clip held by
 * UISettings. Repeated requests use these caches instead of downloading again. Update advances a
 * double-click timer that HandleModelView_PC reads to decide when a second click on a
 * ModelViewTrigger object opens the model view panel.
 */
using System;
using System.Net;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using Unity.Mathematics;
using System.Linq;

/// <summary>
/// 工具类
/// </summary>
public partial class ToolMgr : MS.Entity
{
    #region 服务器相关
    /// <summary>
    /// 场景点赞或取消点赞服务器请求（方法）
    /// </summary>
    /// <returns></returns>
    IEnumerator IELikeOrNoLikeSpaceMessage(string spaceId, string id, string likeStatus, Action<string, string> LikeOrNoLikeSpaceMessageCallBack, Action ErrorCallBack)
    {
        // Yielding on StartCoroutine makes this coroutine finish only after the request coroutine
        // has completed. Because it runs on this component, it stops if this component's
        // GameObject is disabled or destroyed.
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        yield return StartCoroutine(serverSpaceDataRequester.LikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, LikeOrNoLikeSpaceMessageCallBack, ErrorCallBack));
    }

    /// <summary>
    /// 玩家进入场景（方法）
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="PlayerIntoSpaceCallBack"></param>
    public void PlayerIntoSpace(string spaceId, Action PlayerIntoSpaceCallBack)
    {
        // 玩家进入场景（方法）
        StartCoroutine(IEPlayerIntoSpace(spaceId, PlayerIntoSpaceCallBack));
    }

    /// <summary>
    ///  玩家进入场景（协程）
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="PlayerIntoSpaceCallBack"></param>
    /// <returns></returns>
    IEnumerator IEPlayerIntoSpace(string spaceId, Action PlayerIntoSpaceCallBack)
    {
        // A new requester is created per call, so no request state is shared between two players
        // entering at once.
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        yield return StartCoroutine(serverSpaceDataRequester.PlayerIntoSpace(spaceId, PlayerIntoSpaceCallBack));
    }

    /// <summary>
    /// AB点赞（方法）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ABLikesCallBack"></param>
    public void ABLikes(string id, Action<string> ABLikesCallBack, Action ABLikesErrorCallBack)
    {
        // Returns immediately; ABLikesCallBack or ABLikesErrorCallBack is invoked later by the
        // request coroutine.
        StartCoroutine(IEABLikes(id, ABLikesCallBack, ABLikesErrorCallBack));
    }

    /// <summary>
    /// AB点赞（协程）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ABLikesCallBack"></param>
    /// <returns></returns>
    public IEnumerator IEABLikes(string id, Action<string> ABLikesCallBack, Action ABLikesErrorCallBack)
    {
        // The arguments are passed error callback first, which selects an ABLikes overload
        // returning an enumerator rather than the void ABLikes above; swapping them would not
        // compile against StartCoroutine.
        yield return StartCoroutine(ABLikes(id, ABLikesErrorCallBack, ABLikesCallBack));
    }

    /// <summary>
    /// AB观看（方法）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ABViewsCallBack"></param>
    public void ABViews(string id, Action<string> ABViewsCallBack, Action ABViewsErrorCallBack)
    {
        StartCoroutine(IEABViews(id, ABViewsCallBack, ABViewsErrorCallBack));
    }

    /// <summary>
    /// AB观看（协程）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ABViewsCallBack"></param>
    /// <returns></returns>
    public IEnumerator IEABViews(string id, Action<string> ABViewsCallBack, Action ABViewsErrorCallBack)
    {
        // Same pattern as IEABLikes: the error-first argument order selects the
        // enumerator-returning ABViews overload.
        yield return StartCoroutine(ABViews(id, ABViewsErrorCallBack, ABViewsCallBack));
    }

    /// <summary>
    /// 检查该玩家是否已经点赞过该AB（方法）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="CheckWhetherLikeABCallBack"></param>
    public void CheckWhetherLikeAB(string id, Action<string, bool> CheckWhetherLikeABCallBack, Action CheckWhetherLikeABErrorCallBack)
    {
        // The bool passed to CheckWhetherLikeABCallBack reports the like state for id once the
        // request finishes.
        StartCoroutine(IECheckWhetherLikeAB(id, CheckWhetherLikeABCallBack, CheckWhetherLikeABErrorCallBack));
    }

    /// <summary>
    /// 检查该玩家是否已经点赞过该AB（协程）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="CheckWhetherLikeABCallBack"></param>
    /// <returns></returns>
    public IEnumerator IECheckWhetherLikeAB(string id, Action<string, bool> CheckWhetherLikeABCallBack, Action CheckWhetherLikeABErrorCallBack)
    {
        // Error-first argument order selects the enumerator-returning CheckWhetherLikeAB overload,
        // not the void wrapper.
        yield return StartCoroutine(CheckWhetherLikeAB(id, CheckWhetherLikeABErrorCallBack, CheckWhetherLikeABCallBack));
    }



    /// <summary>
    /// 播放已选部件的音乐（方法）
    /// </summary>
    public void PlaySelectedBGM()
    {
        // Started by name, so it can be stopped with StopCoroutine("IEPlaySelectedBGM"), and a
        // rename of the coroutine must be mirrored in this string.
        StartCoroutine("IEPlaySelectedBGM");
    }

    /// <summary>
    /// 播放已选部件的音乐（协程）
    /// </summary>
    /// <returns></returns>
    IEnumerator IEPlaySelectedBGM()
    {
        // The custom BGM preference is stored as "musicId_suffix". An empty value means no custom
        // track and falls through to the space's own BGM in the else branch.
        string temp = PlayerPrefs.GetString(LocalData.currCustomBGMInfoPre, "");
        if (!string.IsNullOrEmpty(temp))
        {
            // Splitting on '_' needs at least two parts; a value without an underscore throws
            // IndexOutOfRangeException at accessInfo[1]. Extra parts are ignored, e.g. "42_mp3_x"
            // gives musicId 42 and suffix mp3.
            var accessInfo = temp.Split('_');
            string musicId = accessInfo[0];
            string musicSuffix = accessInfo[1];
            // The per-user folder is created up front so a later write into it cannot fail for a
            // missing directory.
            string folderpath = ConstDef.DownloadTempFilePath + "/UploadedMusics/" + GameStart.username;
            if (!Directory.Exists(folderpath))
            {
                Directory.CreateDirectory(folderpath);
            }
            // Example: CurrentUserId 7, musicId 42 and suffix mp3 give
            // ".../UploadedMusics/<username>/Music_7_42.mp3".
            string filepath = folderpath + "/Music_" + GameStart.CurrentUserId + "_" + musicId + "." + musicSuffix;
            if (File.Exists(filepath))
            {
                // Only the exact strings "mp3" and "wav" map to a decoder type; any other suffix,
                // including "MP3", stays AudioType.UNKNOWN.
                AudioType audioType = AudioType.UNKNOWN;
                if (musicSuffix == "mp3")
                {
                    audioType = AudioType.MPEG;
                }
                if (musicSuffix == "wav")
                {
                    audioType = AudioType.WAV;
                }

                UnityWebRequest musicRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + filepath, audioType);
                yield return musicRequest.SendWebRequest();
                // On failure only the error is logged; whatever BGM is already playing is left as
                // it is.
                if (musicRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(musicRequest.error);
                }
                else
                {
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(musicRequest);
                    // When the settings UI is open, the clip is also kept on it, so the
                    // no-custom-track branch below can replay it without reloading.
                    if (MS.UIMgr.Ins.GetUI<UISettings>() != null)
                    {
                        MS.UIMgr.Ins.GetUI<UISettings>().currDownloadAudioClip = clip;
                    }

                    MS.AudioMgr.Ins.PlayBGM(clip, true);

                }
            }
            else
            {
                // When the custom music file is not on disk it is downloaded, and
                // DownloadMusicCallBack plays it once the download completes.
                DownloadEditSpaceSingleMusic(musicId, musicSuffix, DownloadMusicCallBack);
            }

        }
        else
        {
            // 开始该场景BGMMusicId
            if (MS.UIMgr.Ins.GetUI<UISettings>() != null)
            {
                // With no custom track, a clip the settings UI already holds takes priority over
                // the space BGM.
                UISettings settingUI = MS.UIMgr.Ins.GetUI<UISettings>();
                if (settingUI.currDownloadAudioClip != null)
                {
                    MS.AudioMgr.Ins.PlayBGM(settingUI.currDownloadAudioClip, true);

                }
                else
                {
                    // The current track is stopped first so it does not keep playing while the
                    // space BGM is loaded. LocalData.startBGMInfo is overwritten even when the
                    // stored info is empty, in which case nothing new starts.
                    AudioSource bgmSource = MS.AudioMgr.Ins.sourceBGM;
                    if (bgmSource.isPlaying)
                    {
                        bgmSource.Stop();
                    }
                    string bgmInfo = PlayerPrefs.GetString(LocalData.currSpaceBGMInfoPre, "");
                    LocalData.startBGMInfo = bgmInfo;
                    if (!string.IsNullOrEmpty(bgmInfo))
                    {
                        StartCoroutine(IEPlaySpaceBGM(bgmInfo));
                    }
                }
            }
            else
            {
                // Same path as the branch above, taken when the settings UI is not open.
                AudioSource bgmSource = MS.AudioMgr.Ins.sourceBGM;
                if (bgmSource.isPlaying)
                {
                    bgmSource.Stop();
                }
                string bgmInfo = PlayerPrefs.GetString(LocalData.currSpaceBGMInfoPre, "");
                LocalData.startBGMInfo = bgmInfo;
                if (!string.IsNullOrEmpty(bgmInfo))
                {
                    StartCoroutine(IEPlaySpaceBGM(bgmInfo));
                }

            }

        }

    }


    /// <summary>
    /// 下载音乐完成后播放（回调）
    /// </summary>
    /// <param name="audioClip"></param>
    void DownloadMusicCallBack(AudioClip audioClip)
    {
        // Storing the clip on UISettings lets IEPlaySelectedBGM replay it without another
        // download; when the settings UI is closed the clip is only played.
        UISettings settingUI = null;
        if (MS.UIMgr.Ins.GetUI<UISettings>() != null)
        {
            settingUI = MS.UIMgr.Ins.GetUI<UISettings>();
            settingUI.currDownloadAudioClip = audioClip;
        }
        MS.AudioMgr.Ins.PlayBGM(audioClip, true);
    }

    /// <summary>
    /// 播放场景的BGM（协程）
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    IEnumerator IEPlaySpaceBGM(string info)
    {
        // The short wait puts the loading at least one frame after the caller starts the
        // coroutine.
        yield return new WaitForSeconds(0.01f);

        // info has the form "spaceId_musicId_suffix", as read from LocalData.currSpaceBGMInfoPre;
        // fewer than three parts throws IndexOutOfRangeException.
        var accessInfo = info.Split('_');
        string spaceId = accessInfo[0];
        string musicId = accessInfo[1];
        string musicSuffix = accessInfo[2];

        AudioClip clip = null;
        string serverCheckUrl = "https://www.game-platform.example/api/v1/game/editor/space/play/music/download";
        // The server URL is only used when the clip is not already decoded in memory, on disk, or
        // held as raw bytes.
        serverCheckUrl = serverCheckUrl + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&musicId=" + musicId + "&spaceId=" + spaceId;

        AudioType audioType = AudioType.UNKNOWN;
        if (musicSuffix == "mp3")
        {
            audioType = AudioType.MPEG;
        }
        if (musicSuffix == "wav")
        {
            audioType = AudioType.WAV;
        }

        // Sources are tried in order: decoded clips in LocalData.bGMClipDict by musicId, then the
        // file on disk, then raw bytes in Constant.musicMemoryStreamDict. The server is contacted
        // only after all three miss.
        if (!LocalData.bGMClipDict.ContainsKey(musicId))
        {
            // The folder name is "Space" followed directly by the user name, with no separator
            // between them.
            string folderpath = ConstDef.DownloadTempFilePath + "/BGM/Space" + GameStart.username;
            if (!Directory.Exists(folderpath))
            {
                Directory.CreateDirectory(folderpath);
            }
            string filepath = folderpath + "/Music_" + GameStart.CurrentUserId + "_" + musicId + "." + musicSuffix;
            if (File.Exists(filepath))
            {
                UnityWebRequest bGMRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + filepath, audioType);
                yield return bGMRequest.SendWebRequest();
                // A failed read of the disk file stops the BGM, so no earlier track keeps playing.
                if (bGMRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(bGMRequest.error);
                    MS.AudioMgr.Ins.StopBGM();
                }
                else
                {
                    clip = DownloadHandlerAudioClip.GetContent(bGMRequest);
                    // The decoded clip is cached by musicId alone, so the same musicId in another
                    // space reuses it.
                    LocalData.bGMClipDict[musicId] = clip;
                    MS.AudioMgr.Ins.PlayBGM(clip, true);
                }
            }
            else
            {
                yield return new WaitForEndOfFrame();
                if (!Constant.musicMemoryStreamDict.ContainsKey(musicId))
                {
                    MemoryStream ms = new MemoryStream();
                    // The download waits for the whole response without blocking the main thread and
                    // keeps the raw bytes in Constant.musicMemoryStreamDict, so a second request
                    // for the same musicId reuses the cached bytes instead of hitting the server
                    // again.
                    UnityWebRequest downloadRequest = UnityWebRequest.Get(serverCheckUrl);
                    yield return downloadRequest.SendWebRequest();
                    if (downloadRequest.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(downloadRequest.error);
                        downloadRequest.Dispose();
                        MS.AudioMgr.Ins.StopBGM();
                        yield break;
                    }
                    // The response is already fully in memory here, and the request is disposed
                    // right after its data is wrapped, so nothing below touches downloadRequest
                    // again.
                    Stream requestBody = new MemoryStream(downloadRequest.downloadHandler.data);
                    downloadRequest.Dispose();
                    // Copies the wrapped bytes into ms in 1024-byte chunks while loaded counts
                    // them. Example: 2500 bytes are read as 1024, 1024 and 452, then Read returns
                    // 0 and the loop ends.
                    var bufferLen = 1024;
                    var loadsize = bufferLen;
                    var loaded = 0;
                    var buffer = new byte[bufferLen];
                    loadsize = requestBody.Read(buffer, 0, buffer.Length);
                    while (loadsize > 0)
                    {
                        loaded += loadsize;
                        ms.Write(buffer, 0, loadsize);
                        loadsize = requestBody.Read(buffer, 0, buffer.Length);
                      
                    }
                    var arrays = ms.ToArray();
                    ms.Read(arrays, 0, arrays.Length);
                    Debugger.Log("DownloadBindSpaceSingleMusicFromService ! Constant.musicMemoryStreamDict.ContainsKey(musiceId) musiceId:" + musicId);
                    // Raw bytes are cached before the file is written, so a later call for the
                    // same musicId skips the download even if the file has been removed.
                    Constant.musicMemoryStreamDict[musicId] = arrays;
                    requestBody.Close();
                }
                byte[] data = Constant.musicMemoryStreamDict[musicId];
                File.WriteAllBytes(filepath, data);

                UnityWebRequest bGMRequest = UnityWebRequestMultimedia.GetAudioClip("file://" + filepath, audioType);
                yield return bGMRequest.SendWebRequest();
                if (bGMRequest.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(bGMRequest.error);
                }
                else
                {
                    clip = DownloadHandlerAudioClip.GetContent(bGMRequest);
                }
                LocalData.bGMClipDict[musicId] = clip;

                MS.AudioMgr.Ins.PlayBGM(clip, true);

                Debugger.Log("DownloadBindSpaceSingleMusic end   !audioClip.length=" + clip.length);
                Debugger.Log("Constant.musicAudioClipDict.Count=======" + Constant.musicAudioClipDict.Count);
            }
        }
        else
        {
            // Cache hit: the stored clip plays with no wait beyond the initial delay.
            clip = LocalData.bGMClipDict[musicId];
            MS.AudioMgr.Ins.PlayBGM(clip, true);
        }
    }

    /// <summary>
    /// 玩家离开场景（方法）
    /// </summary>
    /// <param name="PlayerLeftSpaceCallBack"></param>
    public void PlayerLeftSpace(Action PlayerLeftSpaceCallBack = null)
    {
        // 玩家离开场景（方法）
        StartCoroutine(IEPlayerLeftSpace(PlayerLeftSpaceCallBack));
    }

    /// <summary>
    /// 玩家离开场景（协程）
    /// </summary>
    /// <param name="PlayerLeftSpaceCallBack"></param>
    /// <returns></returns>
    IEnumerator IEPlayerLeftSpace(Action PlayerLeftSpaceCallBack = null)
    {
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        // The optional callback is forwarded unchanged to the requester.
        yield return StartCoroutine(serverSpaceDataRequester.PlayerLeftSpace(PlayerLeftSpaceCallBack));
    }

    /// <summary>
    /// 检测是否中奖（方法）
    /// </summary>
    /// <param name="DetectLotteryCallBack"></param>
    public void DetectLottery(Action<ServerLotteryData> DetectLotteryCallBack = null)
    {
        // 检测是否中奖（方法）
        StartCoroutine(IEDetectLottery(DetectLotteryCallBack));
    }

    /// <summary>
    /// 检测是否中奖（协程）
    /// </summary>
    /// <param name="DetectLotteryCallBack"></param>
    /// <returns></returns>
    IEnumerator IEDetectLottery(Action<ServerLotteryData> DetectLotteryCallBack)
    {
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        // The lottery result reaches the caller only through DetectLotteryCallBack, which is null
        // when the caller omits it.
        yield return StartCoroutine(serverSpaceDataRequester.DetectLottery(DetectLotteryCallBack));
    }
    #endregion

    #region 通用执行的方法
    /// <summary>
    /// 拍照保存（PC）
    /// </summary>
    /// <param name="TakePhotosAndSaveCallBack">文件路径名</param>
    public void TakePhotosAndSave_PC(Action<string> TakePhotosAndSaveCallBack)
    {
        // 拍照保存（PC）
        int year = DateTime.Now.Year, month = DateTime.Now.Month, day = DateTime.Now.Day, hour = DateTime.Now.Hour, minute = DateTime.Now.Minute, second = DateTime.Now.Second;
        // The components are not zero-padded; 9:05:03 gives "_9-5-3". Two calls within the same
        // second produce the same name, and the later File.WriteAllBytes replaces the earlier
        // photo.
        string photoName = "Photo" + "_" + year.ToString() + "-" + month.ToString() + "-" + day.ToString() + "_" + hour.ToString() + "-" + minute.ToString() + "-" + second.ToString();
        // Photos go to a per-user Photos folder under the temp download path, created here if
        // absent.
        string folderpath = ConstDef.DownloadTempFilePath + "/" + GameStart.username + "/Photos/";
        if (!Directory.Exists(folderpath))
        {
            Directory.CreateDirectory(folderpath);
        }
        string fileName = photoName + ".jpg";
        string filePath = folderpath + fileName;
        int width = Screen.width;
        int height = Screen.height;
        // 创建一个和屏幕大小相同的RenderTexture  
        RenderTexture rt = new RenderTexture(width, height, 24);
        // 将相机的输出设置为这个RenderTexture  
        Camera.main.targetTexture = rt;
        // 对相机进行一次渲染  
        Camera.main.Render();
        // 激活这个RenderTexture并将它设置为当前的渲染纹理  
        RenderTexture.active = rt;
        // 创建一个新的Texture2D对象  
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        // 读取RenderTexture中的像素值并将它们写入到Texture2D中  
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // ReadPixels copies from RenderTexture.active, which is why rt was made active before the
        // read.
        screenShot.Apply();
        // 重置相关参数  
        Camera.main.targetTexture = null;
        // The camera target and the active texture are both cleared before rt is destroyed, so the
        // main camera renders to the screen again and no destroyed texture stays active.
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        // 最后，将这张图片编码成一个JPG并保存  
        byte[] bytes = screenShot.EncodeToJPG();
        // The JPG is written synchronously, so the callback receives the full path only after the
        // file exists.
        File.WriteAllBytes(filePath, bytes);


        TakePhotosAndSaveCallBack(filePath);
    }

    /// <summary>
    /// 开始录制（PC）
    /// </summary>
    /// <param name="StartRecordVideo_PCCallBack"></param>
    public void StartRecordVideo_PC(Action StartRecordVideo_PCCallBack)
    {
        // Recordings go to a per-user RecordVideos folder, which must exist before capture starts.
        string folderpath = ConstDef.DownloadTempFilePath + "/" + GameStart.username + "/RecordVideos/";
        if (!Directory.Exists(folderpath))
        {
            Directory.CreateDirectory(folderpath);
        }
        // Output folder and extension are set on the shared CaptureFromScreen instance before
        // StartCapture, so they apply to this recording.
        CaptureFromScreen.Ins.OutputFolderPath = folderpath;
        CaptureFromScreen.Ins.FilenameExtension = "mp4";
        CaptureFromScreen.Ins.StartCapture();

        // The callback runs as soon as StartCapture returns, without waiting for any capture
        // event.
        StartRecordVideo_PCCallBack();
    }

    /// <summary>
    /// 录制停止（PC）
    /// </summary>
    /// <param name="StopRecordVideo_PCCallBack">文件路径</param>
    public void StopRecordVideo_PC(Action<string> StopRecordVideo_PCCallBack)
    {
        CaptureFromScreen.Ins.StopCapture();

        // LastFilePath is read only after StopCapture has been called, and the caller gets it as
        // the video path.
        string videoPath = CaptureFromScreen.Ins.LastFilePath;
        StopRecordVideo_PCCallBack(videoPath);
    }

    /// <summary>
    /// 获取玩家头像
    /// </summary>
    /// <returns></returns>
    public Sprite GetPlayerIcon(string skinName)
    {
        Sprite sprite = null;
        Dictionary<string, Sprite> playerIconDict = MS.GameMgr.Ins.playerIconSpritesDict;
        // Unknown skin names fall back to the "DefaultAvatar_Male" entry; if that key is missing
        // too, the dictionary indexer throws KeyNotFoundException.
        if (playerIconDict.ContainsKey(skinName))
        {
            sprite = playerIconDict[skinName];
        }
        else
        {
            skinName = "DefaultAvatar_Male";
            sprite = playerIconDict[skinName];
        }
        return sprite;
    }

    /// <summary>
    /// Returns the cached sprite for skinCode at once; otherwise it downloads the sprite through
    /// ServerSpaceDataRequester, caches it in playerSkinInfoDict, then calls back. Only
    /// UnityWebRequest.Result.Success is handled, so on any other result the callback is never
    /// invoked.
    /// </summary>
    public IEnumerator IEGetPlayerIcon(string skinCode, Action<Sprite> GetPlayerIconCallBack)
    {
        if (playerSkinInfoDict.ContainsKey(skinCode))
        {
            GetPlayerIconCallBack(playerSkinInfoDict[skinCode]);
            yield break;
        }
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        yield return StartCoroutine(serverSpaceDataRequester.SetPlayerIconSprite(skinCode, (UnityWebRequest.Result result, Sprite sprite) =>
        {
            switch (result)
            {
                case UnityWebRequest.Result.Success:
                    playerSkinInfoDict[skinCode] = sprite;
                    GetPlayerIconCallBack(playerSkinInfoDict[skinCode]);
                    break;
            }

        }));
    }

    /// <summary>
    /// 设置玩家头像
    /// </summary>
    /// <param name="image"></param>
    /// <param name="skinCode"></param>
    public void SetPlayerIconImg(Image image, string skinCode)
    {
        // A cached sprite is applied at once; otherwise the download coroutine applies it when it
        // arrives. With a cached entry and a null image, nothing happens.
        if (playerSkinInfoDict.ContainsKey(skinCode))
        {
            if (image != null)
            {
                image.sprite = playerSkinInfoDict[skinCode];
                // White removes any tint, so the sprite shows in its own colours.
                image.color = Color.white;
            }
        }
        else
        {
            StartCoroutine(IESetPlayerIconSprite(image, skinCode));
        }
    }

    /// <summary>
    ///  获取玩家头像
    /// </summary>
    /// <param name="image"></param>
    /// <param name="skinCode"></param>
    /// <returns></returns>
    public IEnumerator IESetPlayerIconSprite(Image image, string skinCode)
    {
        string avatarIdString = skinCode;
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        // On success the sprite is cached only while image is non-null. A destroyed or missing
        // image therefore leaves playerSkinInfoDict unchanged, and the next call downloads again.
        yield return StartCoroutine(serverSpaceDataRequester.SetPlayerIconSprite(avatarIdString, (UnityWebRequest.Result result, Sprite sprite) =>
        {
            switch (result)
            {
                case UnityWebRequest.Result.Success:
                    if (image != null)
                    {
                        playerSkinInfoDict[skinCode] = sprite;
                        image.sprite = sprite;
                        image.color = Color.white;
                    }
                    break;
            }
        }));
    }

    /// <summary>
    ///  获取个人积分（方法）
    /// </summary>
    /// <param name="GetPersonalGradeCallBack"></param>
    /// <param name="GetPersonalGradeErrorCallBack"></param>
    public void GetPersonalGrade(Action<string> GetPersonalGradeCallBack, Action<string> GetPersonalGradeErrorCallBack)
    {
        StartCoroutine(IEGetPersonalGrade(GetPersonalGradeCallBack, GetPersonalGradeErrorCallBack));
    }

    /// <summary>
    /// 获取个人积分（协程）
    /// </summary>
    /// <param name="GetPersonalGradeCallBack"></param>
    /// <param name="GetPersonalGradeErrorCallBack"></param>
    /// <returns></returns>
    IEnumerator IEGetPersonalGrade(Action<string> GetPersonalGradeCallBack, Action<string> GetPersonalGradeErrorCallBack)
    {
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        // Both callbacks take a string; which one fires is decided by the requester's
        // GetPersonalGrade.
        yield return StartCoroutine(serverSpaceDataRequester.GetPersonalGrade(GetPersonalGradeCallBack, GetPersonalGradeErrorCallBack));
    }

    /// <summary>
    /// 添加积分值（方法）
    /// </summary>
    /// <param name="type"></param>
    public void AddIntegralValue(string type)
    {
        StartCoroutine(IEAddIntegralValue(type));
    }


    /// <summary>
    /// 添加积分值（协程）
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    IEnumerator IEAddIntegralValue(string type)
    {
        Debugger.Log("AddIntegralValue   type:" + type);
        Debugger.Log("AddIntegralValue   GameStart.CurrentUserId:" + GameStart.CurrentUserId);
        // The same userId, sessionId and actionType go into both the query string and a JSON body.
        // userId is written unquoted as a JSON number, while sessionId and actionType are quoted
        // strings.
        string jsonParam = "{ \"userId\": " + GameStart.CurrentUserId + ",\"sessionId\": \"" + GameStart.SessionId + "\",\"actionType\": \"" + type + "\"  }";
        string serverUrl = "https://www.game-platform.example/api/v1/game/editor/integral/add?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&actionType=" + type;


        string requestJson = "";
        // PostWwwForm only provides a POST request here; its form upload handler is replaced below
        // by a raw UTF-8 JSON body. The using block disposes the request when the coroutine leaves
        // it.
        using (UnityWebRequest request = UnityWebRequest.PostWwwForm(serverUrl, jsonParam))
        {
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // The auth header value comes from CommonFunction.RSAEncrypt applied to NetData.rsaKey
            // and NetData.rsaKeyValue.
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(jsonParam));
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();
            // Results are only logged; the caller of AddIntegralValue gets no callback on either
            // success or failure.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("login error: " + request.error);
            }
            else
            {
                requestJson = request.downloadHandler.text;
                // Statuses are detected by substring match on the raw text, not by parsing. A body
                // containing {"status":2004 also contains {"status":200 and not 2001, so it is
                // logged by this check and by the 2004 check.
                if (requestJson.Contains("{\"status\":200") && !requestJson.Contains("{\"status\":2001"))
                {
                    Debugger.Log("requestJson=====" + requestJson);
                }

                if (requestJson.Contains("{\"status\":2004"))
                {
                    Debugger.Log("Add integral value is  error !error:" + requestJson);
                }

                if (requestJson.Contains("{\"status\":2005"))
                {
                    Debugger.Log("Add integral value is  error !error:" + requestJson);
                }
            }
        }

    }

    /// <summary>
    /// 上传玩家皮肤（方法）
    /// </summary>
    /// <param name="skinName"></param>
    /// <param name="UploadPlayerSkinNameCallBack"></param>
    /// <param name="UploadPlayerSkinNameErrorCallBack"></param>
    public void UploadPlayerSkinName(string skinName, Action UploadPlayerSkinNameCallBack, Action UploadPlayerSkinNameErrorCallBack)
    {
        StartCoroutine(IEUploadPlayerSkinName(skinName, UploadPlayerSkinNameCallBack, UploadPlayerSkinNameErrorCallBack));
    }

    /// <summary>
    /// 上传玩家皮肤（协程）
    /// </summary>
    /// <param name="skinName"></param>
    /// <param name="UploadPlayerSkinCallBack"></param>
    /// <param name="UploadPlayerSkinErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator IEUploadPlayerSkinName(string skinName, Action UploadPlayerSkinCallBack, Action UploadPlayerSkinErrorCallBack)
    {
        ServerSpaceDataRequester serverSpaceDataRequester = new();
        // Success and error callbacks are forwarded to the requester in the same order they were
        // received.
        yield return StartCoroutine(serverSpaceDataRequester.UploadPlayerSkinName(skinName, UploadPlayerSkinCallBack, UploadPlayerSkinErrorCallBack));

    }

    /// <summary>
    /// 转换小数点字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string SwitchPointStr(string str)
    {
        // Drops a dot with nothing after it, then turns an empty string or "0" into "0.00".
        // Examples: "12." becomes "12", "12.5" is unchanged, "0." becomes "0" and then "0.00", "."
        // becomes "" and then "0.00". A null str throws NullReferenceException at Contains.
        string switchStr = str;
        // 修正空字符串以及点之后没有小数字符
        if (switchStr.Contains("."))
        {
            string[] split_str = switchStr.Split('.');
            // Only the part right after the first dot is checked, so "1.2.3" keeps its original
            // text.
            if (string.IsNullOrEmpty(split_str[1]))
            {
                switchStr = split_str[0];
            }
            else
            {
                switchStr = str;
            }
        }
        if (string.IsNullOrEmpty(switchStr) || switchStr.Equals("0"))
        {
            switchStr = "0.00";
        }
        return switchStr;
    }


    /// <summary>
    /// 检查模型是否在摄像机的视锥体内（方法）
    /// </summary>
    /// <param name="cam"></param>
    /// <param name="renderer"></param>
    /// <returns></returns>
    public bool IsModelInView(Camera cam, Renderer renderer)
    {
        // The test uses the renderer's world-space bounding box against the six frustum planes. An
        // object therefore counts as in view when any part of that box falls inside the frustum,
        // even if the mesh is hidden behind other objects.
        return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), renderer.bounds);
    }


    /// <summary>
    /// 获取普通的距离（方法）
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    /// <returns></returns>
    public float GetLonLatDistance(double3 pos1, double3 pos2)
    {
        // x is read as longitude and y as latitude, both in degrees; z is ignored.
        double radLat1 = Rad(pos1.y);
        double radLng1 = Rad(pos1.x);
        double radLat2 = Rad(pos2.y);
        double radLng2 = Rad(pos2.x);

        double a = radLat1 - radLat2;
        double b = radLng1 - radLng2;
        // Haversine great-circle distance, 2·asin(sqrt(sin²(Δlat/2) + cos lat1·cos
        // lat2·sin²(Δlng/2))) times EARTH_RADIUS, so the unit is that of EARTH_RADIUS. The value
        // is rounded to two decimals by formatting with "0.00" and parsing it back. Example: two
        // points one degree of latitude apart on one meridian give 0.01745 rad times EARTH_RADIUS.
        return float.Parse((2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2))) * EARTH_RADIUS).ToString("0.00"));
    }
    private static double Rad(double d)
    {
        // Degrees to radians, e.g. 180 becomes π.
        return d * Math.PI / 180d;
    }

    /// <summary>
    /// 计算分页总页数（方法）
    /// </summary>
    /// <param name="totalElements"></param>
    /// <param name="elementsPerPage"></param>
    /// <returns></returns>
    public int CalculateTotalPages(int totalElements, int elementsPerPage)
    {
        // 计算总页数
        int totalPages = totalElements / elementsPerPage;
        // 如果有多余的元素，那么需要额外一页
        if (totalElements % elementsPerPage > 0)
        {
            // Example: 25 elements at 10 per page give 2 full pages plus a remainder of 5, so 3
            // pages; 20 elements give exactly 2.
            totalPages++;
        }
        // 如果总页数为0，设置为1
        if (totalPages == 0)
        {
            // Zero or negative totals also end here: -5 / 10 is 0 and -5 % 10 is -5, which is not
            // positive, so the result is 1. An elementsPerPage of 0 throws DivideByZeroException
            // at the division.
            totalPages = 1;
        }
        return totalPages;
    }

    /// <summary>
    /// 查找模型中的MeshRenderer （方法）
    /// </summary>
    /// <param name="transform_P"></param>
    /// <returns></returns>
    public MeshRenderer FindMeshRendererInChildren(Transform transform_P)
    {
        // Depth-first search that checks a transform before its children, with children in
        // hierarchy order. It returns the first MeshRenderer found, or null when the whole subtree
        // has none.
        MeshRenderer meshRenderer = transform_P.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            return meshRenderer;
        }
        else
        {
            foreach (Transform child in transform_P)
            {
                meshRenderer = FindMeshRendererInChildren(child);
                if (meshRenderer != null)
                {
                    return meshRenderer;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 增加盒子碰撞体（方法）
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="meshRenderer"></param>
    public void AddBoxColliderToRenderer(GameObject obj, MeshRenderer meshRenderer)
    {
        // meshRenderer.bounds is in world space. Its size is assigned to the collider as is, while
        // its centre is converted into obj's local space; the trigger flag makes the collider
        // report overlaps without blocking movement.
        Bounds meshBounds = meshRenderer.bounds;
        var collider = obj.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.size = meshBounds.size;
        collider.center = obj.transform.InverseTransformPoint(meshBounds.center);
    }

    /// <summary>
    /// 增强的自包围盒碰撞体（方法）
    /// </summary>
    /// <param name="gameObject_P"></param>
    /// <returns></returns>
    public BoxCollider AddEnclosingBoxCollider(GameObject gameObject_P)
    {
        // Any exception still leaves the object with a collider: the outer catch logs it, adds a
        // default BoxCollider and returns that.
        try
        {
            // 初始化包围盒
            Renderer[] renderers = null;
            try
            {
                // Inactive children are included. If this lookup throws, the search is retried for
                // MeshRenderer only.
                renderers = gameObject_P.GetComponentsInChildren<Renderer>(true);
            }
            catch
            {
                renderers = gameObject_P.GetComponentsInChildren<MeshRenderer>(true);
            }

            // With no renderers, null is returned and no collider is added.
            if (renderers.Length == 0)
            {
                Debugger.LogWarning("No Renderer found in " + gameObject_P.name + " or its children.");
                return null;
            }

            // 初始化包围盒
            Bounds bounds = renderers[0].bounds;

            // The box starts as the first renderer's world bounds and grows to enclose each
            // further renderer. It stays aligned to the world axes, so rotated children enlarge
            // it.
            for (int i = 1; i < renderers.Length; i++)
            {
                // 累加每一个子物体的包围盒
                Bounds childBounds = renderers[i].bounds;
                bounds.Encapsulate(childBounds);

                //myland模型，且功能或者部分隐藏，没有碰撞体
                if (renderers[i].gameObject.name.ToLower().Contains("calrinia"))
                {
                    // Children whose name contains "calrinia", in any case, also get a
                    // MeshCollider; the first renderer is skipped because the loop starts at 1.
                    renderers[i].gameObject.GetOrAddComponent<MeshCollider>();
                }
            }

            // 在局部空间中创建包围盒
            Vector3 localCenter = gameObject_P.transform.InverseTransformPoint(bounds.center);
            // Centre and size are converted from world space into this object's local space, so
            // the BoxCollider covers the combined box under the object's own position and scale.
            Vector3 localSize = gameObject_P.transform.InverseTransformVector(bounds.size);

            // 创建碰撞器
            var collider = gameObject_P.AddComponent<BoxCollider>();
            collider.center = localCenter;
            collider.size = localSize;
            collider.isTrigger = true;

            return collider;
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
            return gameObject_P.AddComponent<BoxCollider>();
        }

    }

    /// <summary>
    ///  计算物体碰撞盒的顶部世界位置（方法）
    /// </summary>
    /// <param name="boxCollider"></param>
    /// <returns></returns>
    public Vector3 CalculateTopPosition(BoxCollider boxCollider, Transform trans)
    {
        // 获取BoxCollider的局部中心点
        Vector3 localCenter = boxCollider.center;

        // 计算局部空间内顶部的中心点
        Vector3 localTopCenter = localCenter;
        // Example: centre (0,1,0) and size y 2 give local top (0,2,0), which trans then maps to
        // world space. The point lies on the box when trans is the transform that owns
        // boxCollider.
        localTopCenter.y += boxCollider.size.y * 0.5f;
        return trans.TransformPoint(localTopCenter);
    }
    #endregion


    protected override void Update()
    {
        // The double-click timer advances before this frame's click is handled. A pending first
        // click therefore expires once more than doubleclickSpeed_ModelView seconds pass without a
        // second one.
        base.Update();

        #region LookAtObject 锁定物体 相关
        if (firstClick_ModelView)
        {
            timer_ModelView += Time.deltaTime;
            if (timer_ModelView > doubleclickSpeed_ModelView)
            {
                firstClick_ModelView = false;
                timer_ModelView = 0;
            }
        }

        HandleModelView_PC();
        #endregion
    }


    #region ModelView 模型检视 相关
    /// <summary>
    /// 判断鼠标/触控是否位于指定canvas上(这边指定已经打开的编辑面板canvas上)
    /// </summary>
    /// <returns></returns>
    public bool PointerIsOnCurrentCanvas()
    {
        // Raycasts every UI element under the mouse through the current EventSystem and discards
        // hits on objects named "SceneWindow". Any remaining hit means the pointer is over other
        // UI.
        bool pointerIsOnCurrentCanvas = false;
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);
        List<RaycastResult> tempRaycast = new List<RaycastResult>();
        foreach (var item in raycastResults)
        {
            if (item.gameObject.name == "SceneWindow")
            {
                tempRaycast.Add(item);
            }
        }
        // Hits are gathered first and removed in a second loop because a List cannot be modified
        // while foreach enumerates it.
        foreach (var item in tempRaycast)
        {
            raycastResults.Remove(item);
        }
        tempRaycast.Clear();

        if (raycastResults.Count > 0)
        {
            pointerIsOnCurrentCanvas = true;
        }

        return pointerIsOnCurrentCanvas;
    }

    void HandleModelView_PC()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks over UI return before the raycast and leave the double-click state untouched.
            if (PointerIsOnCurrentCanvas())
                return;

            ray_ModelView = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Raycasts up to 100 units against layer_ModelView. A hit counts as a click only when
            // canModelView is true and the collider's object has ModelViewTrigger.
            if (Physics.Raycast(ray_ModelView, out hit_ModelView, 100f, layer_ModelView))
            {
                if (canModelView && hit_ModelView.collider.gameObject.GetComponent<ModelViewTrigger>() != null)
                {
                    // A second click within doubleclickSpeed_ModelView opens the panel, and the
                    // state resets either way, so a third click starts a new pair. With a 0.3 s
                    // limit, clicks at 0 and 0.2 s open it; clicks at 0 and 0.5 s do not, because
                    // Update has already cleared the first click and the second becomes a new
                    // first click.
                    if (firstClick_ModelView)
                    {
                        if (timer_ModelView <= doubleclickSpeed_ModelView)
                        {
                            StartCoroutine(CallModelViewPanel());
                        }
                        firstClick_ModelView = false;
                        timer_ModelView = 0;
                    }
                    else
                    {
                        firstClick_ModelView = true;
                        timer_ModelView = 0;
                    }
                }
            }
            else
            {
                // Clicking where the ray hits nothing cancels a pending first click. A hit on an
                // object without ModelViewTrigger leaves the pending click as it was.
                firstClick_ModelView = false;
                timer_ModelView = 0;
            }
        }
    }
#pragma warning disable

    /// <summary>
    /// Touch counterpart of HandleModelView_PC with the same double-tap rules, driven by the touch
    /// that GetOneTouchBegin reports and logging each step.
    /// </summary>
    void HandleModelView_Phone()
    {
        Touch currentTouch;
        if (GetOneTouchBegin(out currentTouch))
        {
            Debugger.Log("点击屏幕");
            if (PointerIsOnCurrentCanvas())
                return;

            // The ray starts from the touch position rather than the mouse position.
            ray_ModelView = Camera.main.ScreenPointToRay(currentTouch.position);
            if (Physics.Raycast(ray_ModelView, out hit_ModelView, 100f, layer_ModelView))
            {
                Debugger.Log("射线投射模型成功");
                if (canModelView && hit_ModelView.collider.gameObject.GetComponent<ModelViewTrigger>() != null)
                {
                    Debugger.Log("射线投射模型可检视模型成功");
                    if (firstClick_ModelView)
                    {
                        Debugger.Log("第二次点击");
                        if (timer_ModelView <= doubleclickSpeed_ModelView)
                        {
                            Debugger.Log("双击了物体：" + hit_ModelView.collider.gameObject.name);
                            StartCoroutine(CallModelViewPanel());
                        }
                        firstClick_ModelView = false;
                        timer_ModelView = 0;
                    }
                    else
                    {
                        Debugger.Log("第一次点击");
                        firstClick_ModelView = true;
                        timer_ModelView = 0;
                    }
                }
            }
            else
            {
                Debugger.Log("射线投射模型失败");
                firstClick_ModelView = false;
                timer_ModelView = 0;
            }
        }
    }
    #endregion
}
