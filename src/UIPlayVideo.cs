/*
 * Shows a selected video in a panel, sizes its image to fit a fixed display box, and locks player
 * control while the panel is open. Awake builds one material that the image reuses. Open takes the
 * VideoPlayer and a type name, and OnDisable undoes what Open set. The control flags go both to
 * shared local state and, when a networked local player exists, to that player's Mirror commands.
 * When no video material is ready yet, Open only shows the loading object and leaves controls
 * untouched.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UIPlayVideo : UIBase {

    public Button btnClose;
    public RawImage rawImgVideo;
    private string videoType;
    private VideoPlayer videoPlayer;
    private Material videoMaterial;
    public GameObject loadingVideoObj;
    /// <summary>
    /// The material is built once here and assigned again in Open, because OnDisable clears it from
    /// the image.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Shader shader = Shader.Find("UI/Default");
        videoMaterial = new Material(shader);
        rawImgVideo.material = videoMaterial;
        btnClose.onClick.AddListener(delegate()
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });
    }

    /// <summary>
    /// Expects args[0] to be a VideoPlayer and args[1] to name an ObjectType member; Enum.Parse
    /// throws on any other name.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        videoPlayer = args[0] as VideoPlayer;
        videoType = args[1].ToString();
        ObjectType objectType = (ObjectType)System.Enum.Parse(typeof(ObjectType), videoType);
        rawImgVideo.texture = null;
        if (LocalData.currSelectedVideoMat == null) { loadingVideoObj.SetActive(true); }
        else
        {
            loadingVideoObj.SetActive(false);
            switch (objectType)
            {
                case ObjectType.Video:
                    rawImgVideo.material = videoMaterial;
                    rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                    Debugger.Log("this.videoPlayer.witth=======" + videoPlayer.renderMode);
                    Debugger.Log("this.videoPlayer.height=======" + videoPlayer.height);
                    rawImgVideo.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                    break;
                case ObjectType.YoutubeVideo:
                    rawImgVideo.material = videoMaterial;
                    rawImgVideo.material.mainTexture = LocalData.currSelectedVideoMat.mainTexture;
                    rawImgVideo.transform.localScale = UnityEngine.Vector3.one;
                    break;
            }
            rawImgVideo.SetNativeSize();
            float width = 1660.0f;  //展示宽度  
            float height = 830.0f; //展示高度
            float realWidth = 0.0f;  //根据参数计算得到的实际宽度  
            float x;
            float y;
            int[] resolution = null;  //存储x轴y轴的分辨率  
            x = videoPlayer.width;//原始宽度  
            y = videoPlayer.height;//原始高度  
                                   //宽比高大  
            if (x / y > 1)
            {
                // A wide video is fitted by width only when its aspect is at least 2:1, because
                // only then does the scaled height stay within 830.
                if (width * y / x <= height)
                {
                    resolution = ToolMgr.Ins.SetRelativeLength(width, videoPlayer.texture);
                }
                else
                {
                    // Otherwise it is fitted to height. A 1920x1080 video gives 1660*1080/1920 =
                    // 933.75, which is more than 830, so the width becomes 830*1920/1080 = 1475.55
                    // and the size is truncated to 1475x830.
                    realWidth = height * x / y;
                    resolution = new int[] { (int)System.Math.Truncate(realWidth), (int)System.Math.Truncate(height) };
                }
            }
            //高比宽大  
            if (y / x > 1)
            {
                resolution = ToolMgr.Ins.SetRelativeLength(height, videoPlayer.texture);
            }
            //高等于宽  
            if (x == y)
            {
                // A square video gets a fixed 760x760 size instead of being fitted to the display
                // box.
                resolution = new int[] { 760, 760 };
            }

            rawImgVideo.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(resolution[0], resolution[1]);

            // Control is locked only once the video is shown; OnDisable resets these flags.
            LocalData.isOtherInterac = true;
            LocalData.isCanCtrlUser = false;

            // 多人中需要同步人物状态，不能移动&跳跃 增加按钮和观看状态
            Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
            if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
            }
        }
    }

    /// <summary>
    /// Clears the image and unlocks control on every disable, including when Open only showed the
    /// loading object.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        rawImgVideo.texture = null;
        rawImgVideo.material = null;

        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
    }
}
