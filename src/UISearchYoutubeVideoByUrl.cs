/*
 * Lets the user paste a YouTube URL, preview the video, and upload it as an art entry whose image
 * is a thumbnail taken from the playing video. A search resets the preview and calls
 * SimpleYoutubeVideo.VideoPreparePlay. Its callback marks the search as successful, shows the
 * video through the shared RenderTexture and, after one second, copies a frame into a small
 * Texture2D. Save needs both the success flag and that thumbnail. It writes the thumbnail to a
 * per-user folder, uploads it with the URL through ToolMgr, and on success adds an item to the
 * open space info panel. Editing the URL or disabling the panel invalidates the search.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Collections.Specialized;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using YoutubePlayer;

public class UISearchYoutubeVideoByUrl : UIBase
{
    /// <summary>
    /// Shared render target of the preview VideoPlayer; it is released whenever a search restarts
    /// or the panel is disabled.
    /// </summary>
    public RenderTexture videoRenderTexture;
    public Sprite spriteYoutubeLogo;
    public RawImage rawImgYoutubeVideo;
    public InputField inputYoutubeUrl;
    public Button btnClose;
    public Button btnSearch;
    public Button btnSave;
    private VideoPlayer videoPlayer;
    private SimpleYoutubeVideo simpleYoutubeVideo;
    public Image imgTest;
    /// <summary>
    /// Thumbnail captured from the playing video; it stays null until the capture finishes, and
    /// every new search, URL edit and disable resets it.
    /// </summary>
    private Texture2D text2DThumbnail;


    protected override void OnEnable()
    {
        base.OnEnable();
        // The flag is shared, so success from an earlier search does not carry over into a new
        // opening.
        LocalData.isSearchVideoSuccessed = false;
        rawImgYoutubeVideo.texture = spriteYoutubeLogo.texture;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        videoPlayer.Stop();
        videoRenderTexture.Release();
        text2DThumbnail = null;


        // Restores the interaction and user-control flags both locally and through the
        // MirrorPlayer commands.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null)
        {
            if (localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        videoPlayer = rawImgYoutubeVideo.GetComponent<VideoPlayer>();
        simpleYoutubeVideo = rawImgYoutubeVideo.GetComponent<SimpleYoutubeVideo>();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        btnSearch.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (string.IsNullOrEmpty(inputYoutubeUrl.text))
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The YouTube URL is empty. Please enter it and try again.");
                return;
            }

            // Playback and the previous frame are cleared before the new request, so the old video
            // cannot be saved under the new URL.
            videoPlayer.Stop();
            videoRenderTexture.Release();
            LocalData.isSearchVideoSuccessed = false;
            text2DThumbnail = null;
            rawImgYoutubeVideo.texture = spriteYoutubeLogo.texture;
            simpleYoutubeVideo.VideoPreparePlay(inputYoutubeUrl.text, SearchVideoSuccessedCallBack);
            UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Searching video, please wait......");
        });

        // Any edit, even one back to the same text, means Save needs a fresh search.
        inputYoutubeUrl.onValueChanged.AddListener((string value) =>
        {
            LocalData.isSearchVideoSuccessed = false;
            text2DThumbnail = null;
        });

        btnSave.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Both checks matter: the flag is set as soon as the video is found, but the thumbnail
            // only one second after playback starts.
            if (!LocalData.isSearchVideoSuccessed || text2DThumbnail == null)
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You haven't found the YouTube video yet, so you can't upload it.");
                return;
            }
            StartCoroutine(IEUploadYoutubeVideoInfo());
        });
    }

    private void SearchVideoSuccessedCallBack(GameObject obj)
    {
        LocalData.isSearchVideoSuccessed = true;
        rawImgYoutubeVideo.texture = videoRenderTexture;
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully searched for YouTube video!");
        // This starts the VideoPlayer on the passed object; the thumbnail is later read from this
        // panel's own videoPlayer.
        obj.GetComponent<VideoPlayer>().Play();
        StartCoroutine(WaitForFirstFrame());
    }

    IEnumerator WaitForFirstFrame()
    {
        // The one-second wait gives the player time to produce a frame before its texture is read.
        yield return new WaitForSeconds(1f);
        TextureToTexture2D(videoPlayer.texture);
    }

    private void TextureToTexture2D(Texture texture)
    {
        // Target size from SetRelativeLength with a reference length of 120; the temporary render
        // texture below uses the same size.
        int[] texSize = ToolMgr.Ins.SetRelativeLength(120, texture);
        Texture2D t = new Texture2D(texSize[0], texSize[1], TextureFormat.RGBA32, false);
        Sprite newsprite = Sprite.Create(t, new Rect(0, 0, texSize[0], texSize[1]), new Vector2(0.5f, 0.5f));
        t.filterMode = FilterMode.Point;

        RenderTexture currentRT = RenderTexture.GetTemporary(texSize[0], texSize[1]);

        // Blit scales the video frame into the temporary texture, which must then be made active
        // because ReadPixels copies from RenderTexture.active.
        Graphics.Blit(texture, currentRT);
        RenderTexture.active = currentRT;

        text2DThumbnail = new Texture2D(texSize[0], texSize[1]);
        text2DThumbnail.ReadPixels(new Rect(0, 0, texSize[0], texSize[1]), 0, 0);
        // Apply uploads the read pixels so that EncodeToPNG and the sprite see them.
        text2DThumbnail.Apply();

        RenderTexture.ReleaseTemporary(currentRT);
        currentRT.Release();

        // The preview Image shows the captured thumbnail at its native size.
        newsprite = Sprite.Create(text2DThumbnail, new Rect(0, 0, text2DThumbnail.width, text2DThumbnail.height), new Vector2(0.5f, 0.5f));
        imgTest.sprite = newsprite;
        imgTest.SetNativeSize();
    }

    IEnumerator IEUploadYoutubeVideoInfo()
    {
        DateTime now = System.DateTime.Now;
        int year = now.Year;
        int month = now.Month;
        int day = now.Day;
        int hour = now.Hour;
        int minute = now.Minute;
        int second = now.Second;
        // Each part is appended as a plain integer with no padding or separators, so a month of 3
        // adds one digit and a month of 11 adds two.
        string timeStr = "_" + year + month + day + hour + minute + second;

        var folderPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        var thumbnailPath = folderPath + "/Youtube video thumbnail_" + timeStr + ".png";

        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        // The local file is written only once; an existing file with the same name is kept.
        if (!File.Exists(thumbnailPath))
        {
            File.WriteAllBytes(thumbnailPath, text2DThumbnail.EncodeToPNG());
        }

        // One-second pause before the upload; the request below returns the response text directly
        // from the call.
        yield return new WaitForSeconds(1f);
        try
        {
            var uploadFileInfo = new UploadFileInfo();
            uploadFileInfo.texture2D = text2DThumbnail;
            uploadFileInfo.uploadFileType = UploadFileType.Art;
            uploadFileInfo.filePath = thumbnailPath;
            uploadFileInfo.fileType = FileType.YoutubeVideo;
            uploadFileInfo.thumbnailPath = thumbnailPath;
            string description = "";
            string url = inputYoutubeUrl.text;
            //上传视频到网站
            NameValueCollection nvc = new NameValueCollection();
            // Form fields sent with the upload; name carries the full local thumbnail path.
            nvc.Add("userId", GameStart.CurrentUserId);
            nvc.Add("sessionId", GameStart.SessionId);
            nvc.Add("name", thumbnailPath);
            nvc.Add("fileType", uploadFileInfo.fileType.ToString());
            nvc.Add("description", description);
            nvc.Add("url", url);

            var newFileInfo = new FileData();
            // ulong.Parse throws on a non-numeric user id; the catch below takes it and only logs.
            newFileInfo.userId = ulong.Parse(GameStart.CurrentUserId);
            newFileInfo.name = thumbnailPath;
            newFileInfo.fileType = uploadFileInfo.fileType.ToString();
            newFileInfo.description = description;
            newFileInfo.url = url;

            string result = ToolMgr.Ins.UploadMaterial(uploadFileInfo.thumbnailPath, uploadFileInfo.thumbnailPath, nvc);
            Debugger.Log("result===========" + result);
            // "{\"status\":200" also matches the start of "{\"status\":2001", so that code is
            // excluded explicitly along with the other listed ones.
            if (result.Contains("{\"status\":200") && !result.Contains("{\"status\":2001") && !result.Contains("{\"status\":1003") && !result.Contains("{\"status\":1004") && !result.Contains("{\"status\":1006"))
            {
                JObject jsonObject = JObject.Parse(result);
                if (jsonObject != null)
                {
                    // A missing "data" field throws here, and the catch below takes it.
                    string dataValue = jsonObject["data"].ToString();
                    Debugger.Log("dataValue===" + dataValue);
                    if (!string.IsNullOrEmpty(dataValue))
                    {
                        var getUploadFileData = JsonConvert.DeserializeObject<UploadFileData>(dataValue);

                        newFileInfo.seo = getUploadFileData.seo;
                        newFileInfo.unitPrice = getUploadFileData.unitPrice;

                        Debugger.Log("Upload file success");
                        // A second copy is named after the user id and the id the server returned;
                        // for example, user 7 and id 42 give ".../Youtube video
                        // thumbnail_7_42.png".
                        string artFilePath = folderPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + getUploadFileData.id + ".png";
                        if (!File.Exists(artFilePath))
                        {
                            File.WriteAllBytes(artFilePath, text2DThumbnail.EncodeToPNG());
                        }
                        // The new item is added only if the space info panel exists and both it
                        // and its YouTube content are active.
                        if (uploadFileInfo.uploadFileType == UploadFileType.Art && UIMgr.Ins.GetUI<UISetSpaceInfo>() != null && UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf && UIMgr.Ins.GetUI<UISetSpaceInfo>().uIYoutubeVideoContent.gameObject.activeSelf)
                        {
                            UIMgr.Ins.GetUI<UISetSpaceInfo>().uIYoutubeVideoContent.CreateUIArtItem(uploadFileInfo.fileType, newFileInfo, getUploadFileData.id, uploadFileInfo.texture2D);
                        }
                        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Upload youtube video completed!");
                        Close();
                        // Ends the coroutine after closing, so nothing further runs.
                        yield break;
                    }
                }
            }
            else
            {
                // On a rejected upload the panel stays open, and Save can be pressed again.
                Debugger.Log(result);
            }
        }
        catch (Exception e)
        {
            // An exception is only logged; the panel stays open as well.
            Debugger.Log("SavePicture  error ! error:" + e.ToString());
        }
    }
}
