/*
 * Shows a chat attachment in a full panel. A picture is put straight on the RawImage. A video is
 * streamed from a URL into a temporary RenderTexture, which the same RawImage then displays. Open
 * reads the arguments, Update keeps the loading indicator in step with playback and applies
 * mouse-wheel zoom, and OnDisable hands the temporary texture back. Open relies on the VideoPlayer
 * and RectTransform cached in Awake, so it must run after Awake.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using YoutubePlayer;

public class UIPlayChatMediaMessage : UIBase
{
    public Button btnClose;
    public RawImage rawImgVideoPlayer;
    public GameObject loadingVideoObj;
    /// <summary>
    /// Multiplier applied to the scroll-wheel axis each frame; Update shows a worked step.
    /// </summary>
    private float zoomRate = 1.5f;
    private VideoPlayer videoPlayer;
    private RectTransform rectRawImg;
    private RenderTexture rendTextPlayerAppear;
    private FileType fileType;
    private string fullPath;
    private Texture texture;

    protected override void Awake()
    {
        base.Awake();
        videoPlayer = rawImgVideoPlayer.GetComponent<VideoPlayer>();
        rectRawImg = rawImgVideoPlayer.GetComponent<RectTransform>();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    /// <summary>
    /// Expects args[0] as a FileType, args[1] as the file path or URL, and args[2] as a Texture;
    /// for a video the texture is used only for its width and height.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);

        loadingVideoObj.SetActive(false);
        fileType = (FileType)args[0];
        fullPath = (string)args[1];
        texture = args[2] as Texture;

        if (fileType == FileType.Picture)
        {
            rawImgVideoPlayer.texture = texture;
            rawImgVideoPlayer.SetNativeSize();
        }

        if (fileType == FileType.Video)
        {
            // The render target takes the size of the passed texture, with 32-bit colour and sRGB;
            // OnDisable releases it.
            rendTextPlayerAppear = RenderTexture.GetTemporary(texture.width, texture.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
            videoPlayer.targetTexture = rendTextPlayerAppear;
            videoPlayer.source = VideoSource.Url;

            videoPlayer.url = fullPath;
            videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
            // Unmutes audio track 0 for direct audio output.
            videoPlayer.SetDirectAudioMute(0, false);
            videoPlayer.isLooping = true; //循环播放
            videoPlayer.Play();

            rawImgVideoPlayer.texture = rendTextPlayerAppear;
            rawImgVideoPlayer.SetNativeSize();
        }

        // Position and zoom are reset on every open so a previous zoom does not carry over.
        rectRawImg.localPosition = Vector3.zero;
        rectRawImg.localScale = Vector3.one;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (rendTextPlayerAppear != null)
        {
            // The player is detached from the texture before the texture goes back to the
            // temporary pool.
            videoPlayer.targetTexture = null;
            RenderTexture.ReleaseTemporary(rendTextPlayerAppear);
            rendTextPlayerAppear = null;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (fileType == FileType.Video)
        {
            // isPlaying is false both while the URL is still preparing and when playback stops, so
            // the indicator shows during loading too.
            if (!videoPlayer.isPlaying)
            {
                if (!loadingVideoObj.activeSelf)
                {
                    loadingVideoObj.SetActive(true);
                }
            }
            else
            {
                if (loadingVideoObj.activeSelf)
                {
                    loadingVideoObj.SetActive(false);
                }
            }
        }

        var mouseScrollWheel = Input.GetAxis("Mouse ScrollWheel"); //有正负号，判断方向
        mouseScrollWheel *= this.zoomRate;
        // A wheel step is applied only when the new x scale stays within 0.1 to 5; a step that
        // would leave that range is skipped, not clamped. Example: an axis value of 0.1 times 1.5
        // gives 0.15, so a scale of 1 becomes 1.15 on all three axes.
        if (rectRawImg.localScale.x + mouseScrollWheel <= 5 && rectRawImg.localScale.x + mouseScrollWheel >= 0.1f)
        {
            rectRawImg.localScale = new Vector3(rectRawImg.localScale.x + mouseScrollWheel, rectRawImg.localScale.y + mouseScrollWheel, rectRawImg.localScale.z + mouseScrollWheel);
        }
    }
}
