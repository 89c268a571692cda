/*
 * Opens a zoomable preview of the media object selected in the scene. It draws that object's
 * material main texture through a private UI/Default material and sizes the RawImage to fit a
 * fixed box. Open also marks the local user as busy with another interaction and not controllable,
 * both in LocalData and through MirrorPlayer commands. OnDisable reverses both flags and clears
 * the selected material. LocalData.currSelectedVideoMat must be set before Open; when it is null,
 * the panel only shows its loading object.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UIPlayMedia : UIBase
{
    public Button btnClose;
    public RawImage rawImgVideo;

    private RectTransform rectRawImg;
    private float zoomRate = 1.5f;
    private string videoType;
    private VideoPlayer videoPlayer;
    private Material videoMaterial;
    public GameObject loadingVideoObj;

    protected override void Awake()
    {
        base.Awake();
        rectRawImg = rawImgVideo.GetComponent<RectTransform>();

        // A material instance of its own, so changing its mainTexture does not affect a shared
        // material.
        Shader shader = Shader.Find("UI/Default");
        videoMaterial = new Material(shader);
        rawImgVideo.material = videoMaterial;

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);

        rectRawImg.localPosition = Vector3.zero;
        rectRawImg.localScale = Vector3.one;
        videoPlayer = args[0] as VideoPlayer;
        // args[1] must be the exact name of an ObjectType member, because Enum.Parse throws on any
        // other text.
        videoType = args[1].ToString();
        var realVidRenderTexture = args[2] as Texture;

        ObjectType type = (ObjectType)System.Enum.Parse(typeof(ObjectType), videoType);

        rawImgVideo.texture = null;

        // Returning here skips the sizing and the interaction flags, so the panel stays in its
        // loading state.
        if (LocalData.currSelectedVideoMat == null)
        {
            loadingVideoObj.SetActive(true);
            return;
        }
        else
        {
            loadingVideoObj.SetActive(false);
        }

        // Video, YoutubeVideo and Painting all take the same path; any other type leaves the
        // RawImage texture null from the step above.
        switch (type)
        {
            case ObjectType.Video:
                rawImgVideo.material = videoMaterial;
                rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                break;
            case ObjectType.YoutubeVideo:
                rawImgVideo.material = videoMaterial;
                rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                break;
            case ObjectType.Painting:
                rawImgVideo.material = videoMaterial;
                rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                Debugger.Log("UIPlayMedia Painting==========");
                break;
            default:
                break;
        }

        rawImgVideo.SetNativeSize();

        float widthMax = 1660;// UI规定最大宽
        float heightMax = 830;// UI规定最大高
        float widthBgImg = 0;
        float texWidth = realVidRenderTexture.width;
        float texHeight = realVidRenderTexture.height;
        int[] texSize = null;
        // A landscape texture fills the 1660 width when that keeps its height within 830;
        // otherwise the height is pinned to 830. Example: for 1920 by 1080, 1660*1080/1920 =
        // 933.75, which exceeds 830, so the width becomes 830*1920/1080 ≈ 1475.6, truncated to
        // 1475 by 830.
        if (texWidth / texHeight > 1f)
        {
            //横屏
            if (widthMax * texHeight / texWidth <= heightMax)
            {
                texSize = ToolMgr.Ins.SetRelativeLength(widthMax, realVidRenderTexture);
            }
            else
            {
                widthBgImg = heightMax * texWidth / texHeight;
                texSize = new int[] { (int)System.Math.Truncate(widthBgImg), (int)System.Math.Truncate(heightMax) };
            }
        }
        // A portrait texture is sized against the 830 height through SetRelativeLength.
        if (texHeight / texWidth > 1f)
        {
            //竖屏
            texSize = ToolMgr.Ins.SetRelativeLength(heightMax, realVidRenderTexture);
        }
        // A square texture always gets a fixed 760 by 760 box.
        if (texWidth == texHeight)
        {
            texSize = new int[] { 760, 760 };
        }
        rectRawImg.sizeDelta = new Vector2(texSize[0], texSize[1]);

        // These flags are set only once the media is shown; OnDisable resets them whether or not
        // this point was reached.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null)
        {
            if (localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        var mouseScrollWheel = Input.GetAxis("Mouse ScrollWheel"); //有正负号，判断方向
        mouseScrollWheel *= this.zoomRate;
        // A wheel step is skipped, not clamped, when the resulting x scale would fall outside 0.1
        // to 5; all three axes get the same increment.
        if (rectRawImg.localScale.x + mouseScrollWheel <= 5 && rectRawImg.localScale.x + mouseScrollWheel >= 0.1f)
        {
            rectRawImg.localScale = new Vector3(rectRawImg.localScale.x + mouseScrollWheel, rectRawImg.localScale.y + mouseScrollWheel, rectRawImg.localScale.z + mouseScrollWheel);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        rawImgVideo.texture = null;
        rawImgVideo.material = null;
        
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        // Cleared so that the next Open waits for a fresh selection.
        LocalData.currSelectedVideoMat = null;

        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null)
        {
            if (localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);
            }
        }
    }
}
