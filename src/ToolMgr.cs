/*
 * Collects Unity helpers used across the app: snapping objects onto colliders, spacing points on
 * circles in the world and on the screen, checking pointer-over-UI, sizing quads from texture
 * aspect ratios, zero-padding numeric ids, and loading local pictures or videos through the
 * Windows open-file dialog. The picture and video loaders share lastOpenFilePath as the dialog's
 * starting folder, hand results back through caller callbacks, and show a wait hint once a file is
 * chosen. Video loading runs as a coroutine on the cached AVPro MediaPlayer to pull a poster
 * frame. The WebGL section captures the screen and drives RecorderWebGL, chaining create, start,
 * stop and save through its callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Mirror;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static RenderHeads.Media.AVProVideo.MediaPlayer;
using MS;
using UnityEngine.Networking;

public partial class ToolMgr : Entity
{
    /// <summary>
    /// Holds the sprite built from the last WebGL screenshot; GetImageSprite reads it back, so
    /// DownLoad must set it first.
    /// </summary>
    Sprite sprite;
    /// <summary>
    /// Target of the latest full-screen capture, reallocated on each IEScreenCapture call at the
    /// current screen size.
    /// </summary>
    Texture2D texture2D;

    /// <summary>
    /// Filled in Awake from the MediaPlayer on this same GameObject, so that component must sit
    /// beside ToolMgr or video loading meets a null player.
    /// </summary>
    [System.NonSerialized]
    public MediaPlayer mediaPlayer;


    /// <summary>
    /// Full path of the last file picked in any of the three dialogs; once set, it replaces
    /// ConstDef.DownloadTempFilePath as the dialog's initial directory.
    /// </summary>
    private string lastOpenFilePath;


    private const double playFramesPerSec = 38.46153846153846;
    public GameObject pfb_MusicListRow;
    /// <summary>
    /// 音乐播放界面表头Pfb
    /// </summary>
    public GameObject pfb_MusicPlayRow;

    public GameObject m_MusicListHeader;


    public GameObject m_MusicPlayHeader;

    /// <summary>
    /// 模式切换的第一次触发
    /// </summary>
    public bool firstClick_ModelView = false;

    /// <summary>
    /// 模式切换0.5s计时
    /// </summary>
    public float timer_ModelView = 0.0f;

    /// <summary>
    /// 从屏幕点击射出ray
    /// </summary>
    private Ray ray_ModelView;
    private RaycastHit hit_ModelView;

    /// <summary>
    /// Static shortcut to the shared instance; GetObjSize and GetCustomImgSize call
    /// GetTextureMaxDate through it rather than through this.
    /// </summary>
    public static ToolMgr Ins => Singleton<ToolMgr>.Ins;

    /// <summary>
    /// Runs base.Awake before caching the player so the Entity setup completes first.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mediaPlayer = GetComponent<MediaPlayer>();
    }
    /// <summary>
    /// 设置obj的位置为中心点
    /// </summary>
    /// <param name="tf"></param>
    public void SetPosByHitPoint(Transform tf, Vector3 offset)
    {
        // Casts straight down from the object's own position; no max distance is passed, so
        // Unity's default range applies.
        if (Physics.Raycast(tf.position, -tf.up * 1000, out RaycastHit hit))
        {
            Debugger.Log(hit.collider.gameObject.name);
            Debugger.Log(hit.collider.transform.position);

            // Moves the object to the hit collider's transform position plus offset, not to the
            // exact hit point, so it lands on that collider's pivot; if neither ray hits, the
            // position is left unchanged.
            tf.transform.position = hit.collider.transform.position + offset;
        }
        else if (Physics.Raycast(tf.position, tf.up * 1000, out RaycastHit hit1))
        {
            // Reached only when nothing lies below: the same snap is tried with the first collider
            // above.
            Debugger.Log(hit1.collider.gameObject.name);
            Debugger.Log(hit1.collider.transform.position);
            tf.transform.position = hit1.collider.transform.position + offset;
        }
    }

    /// <summary>
    /// 以player为圆心进行取点
    /// </summary>
    /// <param name="player">圆心</param>
    /// <param name="radius">r</param>
    /// <param name="posNum">取点全部点数量</param>
    /// <returns></returns>
    public List<Vector3> SetFullCirclePointsPos(Transform player, float radius, int posNum)
    {
        List<Vector3> points = new List<Vector3>();
        // Splits the full circle evenly, starting from player.right and turning about world Y;
        // e.g. posNum 4 gives steps of 90 degrees at 0, 90, 180 and 270. With posNum 0 the loop
        // never runs and an empty list comes back.
        float angle = 360f / posNum;

        for (int i = 0; i < posNum; i++)//循环取点
        {
            Vector3 pos = player.right.normalized * radius;//在玩家右边的取点半径记为pos
            Vector3 rotatePos = Quaternion.Euler(0, angle * i, 0) * pos + player.transform.position;//绕Y轴每次旋转角度
            points.Add(rotatePos);
        }
        return points;
    }

    /// <summary>
    /// Returns screen-space points around the screen centre at z 0, first point straight above the
    /// centre, then going counter-clockwise since screen y grows upward. posNum is a float, so a
    /// fractional count such as 4.5 still yields 5 points.
    /// </summary>
    public List<Vector3> SetScreenFullCirclePointsPos(float radius, float posNum)
    {
        List<Vector3> points = new List<Vector3>();

        // Screen.width / 2 is integer division, so on an odd width the centre sits half a pixel
        // left.
        Vector3 screenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        for (int i = 0; i < posNum; i++)//循环取点
        {
            // The +90 degree offset puts index 0 at the top; e.g. posNum 4 gives angles 90, 180,
            // 270 and 360.
            var angle = (360f / posNum) * i + 90f;
            Vector3 pos = screenCenter + new Vector3(radius * Mathf.Cos(angle * Mathf.PI / 180), radius * Mathf.Sin(angle * Mathf.PI / 180), 0);
            points.Add(pos);
        }
        return points;
    }

    /// <summary>
    /// 检测是否选中UI
    /// </summary>
    /// <returns></returns>
    public bool WhetherSelectedUI()
    {
        // Returns true only when the pointer is over a UI element and the EventSystem also has a
        // selected object; hovering UI with nothing selected returns false.
        bool result = false;
        if (EventSystem.current.IsPointerOverGameObject())
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// 以player为圆心进行取点
    /// </summary>
    /// <param name="player">圆心</param>
    /// <param name="radius">r</param>
    /// <param name="posNum">取点全部点数量</param>
    /// <returns></returns>
    public List<Vector3> SetHalfCirclePointsPos(Transform player, float radius, int posNum)
    {
        List<Vector3> points = new List<Vector3>();
        // Spreads points over half a turn from player.forward; the last point stops one step short
        // of 180, e.g. posNum 4 gives 0, 45, 90 and 135 degrees.
        float angle = 180f / posNum;

        for (int i = 0; i < posNum; i++)//循环取点
        {
            Vector3 pos = player.forward.normalized * radius;//在玩家前方的取点半径记为pos
            Vector3 rotatePos = Quaternion.Euler(0, angle * i, 0) * pos + player.transform.position;//绕Y轴每次旋转角度
            points.Add(rotatePos);
        }
        return points;
    }
    /// <summary>
    /// Returns 10 raised to (maxLengths - 1), e.g. 4 gives 1000; any value of 1 or less leaves the
    /// loop unentered and returns 1.
    /// </summary>
    public double GetTextureMaxDate(double maxLengths)
    {

        double textureMaxDate = 1;
        for (int i = 0; i < maxLengths - 1; i++)
        {
            textureMaxDate *= 10;
        }
        return textureMaxDate;
    }

    /// <summary>
    /// Makes the texture readable, then scales target so its longer side is 1 and its shorter side
    /// is the aspect ratio, with thickness on x, height on y and width on z. Returns [width,
    /// height], or an empty list when target or texture is null.
    /// </summary>
    public List<double> GetObjSize(GameObject target, Texture texture, bool needSetPos = false, float thickness = 0.005f)
    {
        List<double> sizeList = new List<double>();
        if (target == null || texture == null)
        {
            return sizeList;
        }
        // Blits into a temporary RenderTexture and reads it back, so source textures that are not
        // CPU-readable still yield pixel dimensions; the previously active RenderTexture is
        // restored afterwards.
        Texture2D tex = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        RenderTexture currentRT = RenderTexture.active;
        RenderTexture render = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, render);
        RenderTexture.active = render;
        tex.ReadPixels(new Rect(0, 0, render.width, render.height), 0, 0);
        tex.Apply();
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(render);

        //float 默认精度是6~7位，有效数字27位
        double maxWidth = 0;
        double maxHeight = 0;
        if (tex.width > tex.height)
        {
            // Both sides are divided by the same power of ten, so the ratio is unchanged. E.g.
            // 1920x1080: ceil(log10 1920) is 4, the divisor is 1000, 1.08 / 1.92 is 0.5625, which
            // rounds to 0.56, giving width 1 and height 0.56.
            maxWidth = tex.width / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.width)));
            maxHeight = tex.height / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.width)));
            maxHeight = Math.Round(maxHeight / maxWidth, 2, MidpointRounding.AwayFromZero);
            maxWidth = 1;

            // Only landscape images are lifted by half their height, which rests the quad's bottom
            // edge on its parent's origin; portrait and square images keep their position.
            if (needSetPos)
            {
                target.transform.localPosition = new Vector3(target.transform.localPosition.x, float.Parse((maxHeight / 2).ToString()), target.transform.localPosition.z);
            }
        }
        else if (tex.width < tex.height)
        {
            // Mirror of the landscape branch: height becomes 1 and width the rounded ratio, e.g.
            // 1080x1920 gives width 0.56.
            maxWidth = tex.width / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.height)));
            maxHeight = tex.height / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.height)));
            maxWidth = Math.Round(maxWidth / maxHeight, 2, MidpointRounding.AwayFromZero);
            maxHeight = 1;
        }
        else
        {
            // Square images get 1 by 1.
            maxWidth = 1;
            maxHeight = 1;
        }


        sizeList.Add(maxWidth);
        sizeList.Add(maxHeight);

        target.transform.localScale = new Vector3(thickness, (float)maxHeight, (float)maxWidth);
        Transform borderTf = null;
        // The border is taken by sibling index: the third child when the parent has three or more
        // children, otherwise the second, so the parent needs at least two children.
        if (target.transform.parent.childCount >= 3)
        {
            borderTf = target.transform.parent.GetChild(2);
        }
        else
        {
            borderTf = target.transform.parent.GetChild(1);
        }
        Vector3 objScale = target.transform.localScale;
        Vector3 borderScale = borderTf.transform.localScale;
        // Keeps the border's depth and makes it 0.01 larger than the image on both visible axes,
        // leaving a thin frame around it.
        borderTf.transform.localScale = new Vector3(borderScale.x, objScale.y + 0.01f, objScale.z + 0.01f);

        return sizeList;
    }
    /// <summary>
    /// Same aspect-ratio calculation as GetObjSize, but it only returns [width, height] and
    /// optionally repositions target, without touching any scales.
    /// </summary>
    public List<double> GetCustomImgSize(GameObject target, Texture texture, bool needSetPos = false)
    {
        List<double> sizeList = new List<double>();
        if (target == null || texture == null)
        {
            return sizeList;
        }
        Texture2D tex = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        RenderTexture currentRT = RenderTexture.active;
        RenderTexture render = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, render);
        RenderTexture.active = render;
        tex.ReadPixels(new Rect(0, 0, render.width, render.height), 0, 0);
        tex.Apply();
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(render);
        Debugger.Log("width=" + tex.width + "    height=" + tex.height);

        //float 默认精度是6~7位，有效数字27位
        double maxWidth = 0;
        double maxHeight = 0;
        if (tex.width > tex.height)
        {
            maxWidth = tex.width / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.width)));
            maxHeight = tex.height / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.width)));
            maxHeight = Math.Round(maxHeight / maxWidth, 2, MidpointRounding.AwayFromZero);
            maxWidth = 1;

            if (needSetPos)
            {
                // Unlike GetObjSize, this also resets local x and z to 0 when lifting the image.
                target.transform.localPosition = new Vector3(0f, float.Parse((maxHeight / 2).ToString()), 0f);
            }
        }
        else if (tex.width < tex.height)
        {
            maxWidth = tex.width / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.height)));
            maxHeight = tex.height / Ins.GetTextureMaxDate(Math.Ceiling(Math.Log10(tex.height)));
            maxWidth = Math.Round(maxWidth / maxHeight, 2, MidpointRounding.AwayFromZero);
            maxHeight = 1;
        }
        else
        {
            maxWidth = 1;
            maxHeight = 1;
        }



        sizeList.Add(maxWidth);
        sizeList.Add(maxHeight);
        Debugger.Log("maxWidth=" + maxWidth + "    maxHeight=" + maxHeight);
        return sizeList;
    }

    /// <summary>
    /// Folds an Euler angle: values strictly between 90 and 270 get 180 added (e.g. 100 gives 280),
    /// values strictly between 270 and 360 lose 360 (e.g. 300 gives -60), and all others, including
    /// exactly 90 and 270, come back unchanged.
    /// </summary>
    public float CheckEuler(float angle)
    {
        if (angle > 90 && angle < 270)
            return angle + 180;
        else if (angle > 270 && angle < 360)
            return angle - 360;
        else return angle;
    }
    /// <summary>
    /// 设置相对的宽度和高度
    /// </summary>
    /// <param name="fixedLength"></param>
    /// <param name="origTexture"></param>
    /// <returns></returns>
    public int[] SetRelativeLength(float fixedLength, Texture origTexture)
    {
        // Scales the texture so its longer side equals fixedLength and keeps the aspect ratio;
        // returns [width, height] truncated to ints. E.g. fixedLength 179 with 1920x1080 gives 179
        // and 1080*179/1920 = 100.69, so [179, 100].
        var base_length = 0f;
        var relative_length = 0f;
        // origTexture是原技能图
        float width = origTexture.width;
        float height = origTexture.height;

        // The three separate checks together cover every width/height relation, so exactly one of
        // them sets the lengths.
        if (width > height)
        {
            base_length = fixedLength;
            relative_length = height * fixedLength / width;
        }
        if (height > width)
        {
            relative_length = fixedLength;
            base_length = width * fixedLength / height;
        }
        if (width == height)
        {
            base_length = relative_length = fixedLength;
        }

        return new int[] { (int)Math.Truncate(base_length), (int)Math.Truncate(relative_length) };
    }
    /// <summary>
    /// Pads a number to five digits by first counting its digits; numbers with more than five
    /// digits match no case and return an empty string.
    /// </summary>
    public string SetLongInt(int num)
    {
        string numString = "";
        int count = 0;
        if (num == 0)
            count = 1;
        else
        {
            // Counts up until 10^(count-1) <= num < 10^count; e.g. 42 fails at count 0 and 1 and
            // stops at 2, giving "00042".
            while (true)
            {
                //【𝟏𝟎^(𝒏−𝟏)⩽ 𝒂<𝟏𝟎^𝒏】
                if (num >= Math.Pow(10, count - 1) && num < Math.Pow(10, count))
                {
                    break;
                }
                else
                {
                    count++;
                }
            }
        }


        switch (count)
        {
            case 1:
                {
                    numString = "0000" + num.ToString();
                    break;
                }
            case 2:
                {
                    numString = "000" + num.ToString();
                    break;
                }
            case 3:
                {
                    numString = "00" + num.ToString();
                    break;
                }
            case 4:
                {
                    numString = "0" + num.ToString();
                    break;
                }
            case 5:
                {
                    numString = num.ToString();
                    break;
                }
        }
        return numString;
    }
    /// <summary>
    /// Pads ids from 0 to 9999 to five characters, e.g. 7 gives "00007" and 123 gives "00123"; ids
    /// outside that range return an empty string.
    /// </summary>
    public string IntIdToStringId(int id)
    {
        string intIdStr = "";
        if (0 <= id && id < 10)
        {
            intIdStr = "0000" + id.ToString();
        }
        if (10 <= id && id < 100)
        {
            intIdStr = "000" + id.ToString();
        }
        if (100 <= id && id < 1000)
        {
            intIdStr = "00" + id.ToString();
        }
        if (1000 <= id && id < 10000)
        {
            intIdStr = "0" + id.ToString();
        }
        return intIdStr;
    }

    #region 播放器获取本地视频&图片

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="fileType"></param>
    /// <param name="UploadFileCallBack"></param>
    public void UploadFile(FileType fileType, Action<FileType, FileData, string, Texture2D> UploadFileCallBack)
    {
        // Forwards the same callback to the picture or video uploader; any other FileType does
        // nothing.
        switch (fileType)
        {
            case FileType.Picture:
                {
                    UploadPicture(fileType, UploadFileCallBack);
                    break;
                }
            case FileType.Video:
                {
                    UploadVideo(fileType, UploadFileCallBack);
                    break;
                }
        }

    }

    /// <summary>
    /// 加载 自定义外观 图片
    /// </summary>
    /// <param name="LoadLocalPhotoCallBack"></param>
    public void LoadLocalPhoto(Action<string, Texture2D> LoadLocalPhotoCallBack)
    {

        // Opens the Windows file dialog for jpg/png/jpeg, loads the chosen file into a Texture2D
        // and hands its base name and the texture to the callback. Any exception, including a
        // failed read, is only logged and the callback is not called.
        try
        {
            OpenFileName ofn = new OpenFileName();


            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            // The dialog writes the chosen path into this 256-character buffer and the file name
            // into the 64-character fileTitle buffer; maxFile and maxFileTitle tell it their
            // sizes.
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;

            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            string path = "";

            // Reopens where the last pick was made; Windows paths need backslashes, hence the
            // Replace below.
            if (string.IsNullOrEmpty(lastOpenFilePath))
            {
                path = ConstDef.DownloadTempFilePath;
            }
            else
            {
                path = lastOpenFilePath;
            }

            path = path.Replace('/', '\\');//默认路径
            ofn.initialDir = path;
            ofn.title = "Open Project";
            ofn.defExt = "JPG";

            //OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR 
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
            //注意 一下项目不一定要全选 但是0x00000008项不要缺少


            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            // GetOpenFileName blocks until the user chooses or cancels; on cancel nothing else
            // runs and the wait hint stays closed.
            if (WindowDll.GetOpenFileName(ofn))
            {

                // The wait hint is shown only after a file is chosen, so it does not sit behind
                // the dialog.
                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
                Debugger.Log("Selected picture with full path: " + ofn.file);

                FileStream fs;
                // Reads the whole file into memory; the length is cast to int for Read.
                fs = new FileStream(ofn.file, FileMode.Open, FileAccess.Read);
                byte[] b = new byte[fs.Length];
                fs.Read(b, 0, ((int)fs.Length));
                fs.Close();
                fs.Dispose();

                int width = 100;
                int height = 100;
                Texture2D tex = new Texture2D(width, height);
                // LoadImage resizes the texture to the image's real dimensions, so the 100x100
                // starting size does not limit the result.
                tex.LoadImage(b);

                Sprite sprite2 = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                // Derives a copy whose longer side is 179 pixels, e.g. 1920x1080 becomes 179x100,
                // drawn into nTexture with point filtering.
                int[] cellTexNormalSize = SetRelativeLength(179, sprite2.texture);

                tex.filterMode = FilterMode.Point;

                RenderTexture rt = RenderTexture.GetTemporary(cellTexNormalSize[0], cellTexNormalSize[1]);
                rt.filterMode = FilterMode.Point;
                RenderTexture.active = rt;
                Graphics.Blit(tex, rt);
                Texture2D nTexture = new Texture2D(cellTexNormalSize[0], cellTexNormalSize[1]);
                nTexture.ReadPixels(new Rect(0, 0, cellTexNormalSize[0], cellTexNormalSize[1]), 0, 0);
                nTexture.Apply();

                // The name passed back is the file title up to its first dot, e.g. "a.b.png" gives
                // "a".
                var cellNormalName = ofn.fileTitle.Split('.')[0];
                LoadLocalPhotoCallBack(cellNormalName, tex);

                // Stores the full file path for the next dialog's initial directory.
                lastOpenFilePath = ofn.file;
            }



        }
        catch (Exception e)
        {
            Debugger.Log(" get picture error ! error:" + e.ToString());
        }
    }
    /// <summary>
    /// 加载 图片
    /// </summary>
    /// <param name="LoadLocalPictureCallBack"></param>
    public void LoadLocalPicture(Action<string, Texture2D> LoadLocalPictureCallBack)
    {

        // Same flow as LoadLocalPhoto, except the callback receives the full file path instead of
        // the base name.
        try
        {
            OpenFileName ofn = new OpenFileName();


            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
            ofn.file = new string(new char[256]);
            ofn.maxFile = ofn.file.Length;

            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            string path = "";

            if (string.IsNullOrEmpty(lastOpenFilePath))
            {
                path = ConstDef.DownloadTempFilePath;//默认路径
            }
            else
            {
                path = lastOpenFilePath;
            }

            path = path.Replace('/', '\\');//默认路径
            ofn.initialDir = path;
            ofn.title = "Open Project";
            ofn.defExt = "JPG";

            //OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR 
            ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
            //注意 一下项目不一定要全选 但是0x00000008项不要缺少



            UIMgr.Ins.Close(UIType.UIOperateWaitHint);
            if (WindowDll.GetOpenFileName(ofn))
            {

                UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
                Debugger.Log("Selected picture with full path: " + ofn.file);

                FileStream fs;
                fs = new FileStream(ofn.file, FileMode.Open, FileAccess.Read);
                byte[] b = new byte[fs.Length];
                fs.Read(b, 0, ((int)fs.Length));
                fs.Close();
                fs.Dispose();

                int width = 100;
                int height = 100;
                Texture2D tex = new Texture2D(width, height);
                tex.LoadImage(b);

                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                int[] cellTexNormalSize = SetRelativeLength(179, sprite.texture);

                tex.filterMode = FilterMode.Point;

                RenderTexture rt = RenderTexture.GetTemporary(cellTexNormalSize[0], cellTexNormalSize[1]);
                rt.filterMode = FilterMode.Point;
                RenderTexture.active = rt;
                Graphics.Blit(tex, rt);
                Texture2D nTexture = new Texture2D(cellTexNormalSize[0], cellTexNormalSize[1]);
                nTexture.ReadPixels(new Rect(0, 0, cellTexNormalSize[0], cellTexNormalSize[1]), 0, 0);
                nTexture.Apply();

                var cellNormalName = ofn.fileTitle.Split('.')[0];
                LoadLocalPictureCallBack(ofn.file, tex);

                lastOpenFilePath = ofn.file;
            }



        }
        catch (Exception e)
        {
            Debugger.Log(" get picture error ! error:" + e.ToString());
        }
    }

    /// <summary>
    /// 加载 视频
    /// </summary>
    /// <param name="LoadLocalVideoCallBack"></param>
    public void LoadLocalVideo(Action<string, Texture2D> LoadLocalVideoCallBack)
    {
        // Runs as a coroutine because the poster frame can only be read after the player has had
        // time to open the file.
        StartCoroutine(IELoadLocalvideo(LoadLocalVideoCallBack));
    }
    /// <summary>
    /// Picks an mp4, reads its size, opens it in the MediaPlayer, waits 0.5 s, extracts a frame as
    /// a poster and passes the path plus a copy of that frame to the callback.
    /// </summary>
    IEnumerator IELoadLocalvideo(Action<string, Texture2D> LoadLocalVideoCallBack)
    {
        Debugger.Log(" LoadVideo");
        OpenFileName ofn = new OpenFileName();

        ofn.structSize = Marshal.SizeOf(ofn);
        ofn.filter = "图片文件(*.mp4)\0*.mp4";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;

        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;

        string path = "";

        if (string.IsNullOrEmpty(lastOpenFilePath))
        {
            path = ConstDef.DownloadTempFilePath; //默认路径
        }
        else
        {
            path = lastOpenFilePath;
        }
        path = path.Replace('/', '\\');//默认路径
        ofn.initialDir = path;
        ofn.title = "Open Project";
        ofn.defExt = "mp4";

        //OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR 
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
        //注意 一下项目不一定要全选 但是0x00000008项不要缺少


        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        if (WindowDll.GetOpenFileName(ofn))
        {

            UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
            Debugger.Log("Selected video with full path: " + ofn.file);
            string beginSize;
            // FileShare.ReadWrite lets the size be read even if another process has the file open
            // for writing.
            using (FileStream fileStreamStart = new FileStream(ofn.file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                beginSize = ByteConversionMB(fileStreamStart.Length);
            }
            // Strips every character other than digits and dots from the size text, then checks
            // that what remains looks like a number before decimal.Parse; if it does not, no media
            // is opened and the callback is not called.
            beginSize = Regex.Replace(beginSize, @"[^\d.\d]", "");
            if (Regex.IsMatch(beginSize, @"^[+-]?\d*[.]?\d*$"))
            {
                if (decimal.Parse(beginSize) > 60)
                {
                    Debugger.Log("The video file size exceeds 60mb");
                }
                Debugger.Log("The video file size does not exceed 60mb");
                //视频封面图代码
                //播放视频

                mediaPlayer.m_VideoPath = ofn.file;
                // Opens without auto-play, so the player only loads the file for frame extraction.
                mediaPlayer.OpenMedia(MediaPathType.RelativeToDataFolder, ofn.file, false);

                //等待视频开始播放
                yield return new WaitForSeconds(0.5f);

                // The duration comes from the player after the fixed 0.5 s wait, so it depends on
                // the media having loaded by then.
                double videoTotalDuration = mediaPlayer.Info.GetDuration();//获取视频总长度，单位 毫秒（millisecond）
                double seconds = videoTotalDuration / 1000; //将单位“毫秒”转换为“秒”-十进制

                // The poster time is capped at 5 seconds; e.g. a 3.2 s clip uses 3.2 and a 40 s
                // clip uses 5.
                double maxTimeStamp = (seconds < 5) ? seconds : 5;

                // The last three arguments are passed through to AVPro's ExtractFrame; a null
                // first argument lets it create the returned texture.
                Texture2D posterTexture = mediaPlayer.ExtractFrame(null, maxTimeStamp, true, 1000, 100);
                //视频封面显示原图
                Sprite sprite2 = Sprite.Create(posterTexture, new Rect(0, 0, posterTexture.width, posterTexture.height), new Vector2(0.5f, 0.5f));

                int[] myTexNormalSize = null;


                // Unlike the picture path, the poster keeps its native size rather than being
                // scaled to 179.
                myTexNormalSize = new int[] { sprite2.texture.width, sprite2.texture.height };


                posterTexture.filterMode = FilterMode.Point;

                RenderTexture rt = RenderTexture.GetTemporary(myTexNormalSize[0], myTexNormalSize[1]);
                rt.filterMode = FilterMode.Point;
                RenderTexture.active = rt;
                Graphics.Blit(posterTexture, rt);
                Texture2D nTexture = new Texture2D(myTexNormalSize[0], myTexNormalSize[1]);
                nTexture.ReadPixels(new Rect(0, 0, myTexNormalSize[0], myTexNormalSize[1]), 0, 0);
                nTexture.Apply();

                string cellNormalName = System.IO.Path.GetFileNameWithoutExtension(ofn.file);

                // The callback receives the point-filtered copy nTexture, not the texture returned
                // by ExtractFrame.
                LoadLocalVideoCallBack(ofn.file, nTexture);
            }
            // Updated whenever the dialog succeeds, even when the size check fails and no callback
            // fires.
            lastOpenFilePath = ofn.file;

        }
    }



    #region 视频录制
    /// <summary>
    /// Captures the whole screen as it is at the end of the current frame.
    /// </summary>
    public void ScreenShot_WebGL()
    {
        StartCoroutine(IEScreenCapture(new Rect(0, 0, Screen.width, Screen.height)));
    }

    /// <summary>
    /// Allocates an RGB24 texture of the rect's size before yielding.
    /// </summary>
    IEnumerator IEScreenCapture(Rect rect)
    {
        texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels must run after rendering is finished, which WaitForEndOfFrame ensures.
        yield return new WaitForEndOfFrame();
        texture2D.ReadPixels(rect, 0, 0);
        texture2D.Apply();
        DownLoad(texture2D);
    }
    /// <summary>
    /// storeage工具类里面！
    /// </summary>
    /// <param name="screenShot"></param>
    void DownLoad(Texture2D screenShot)
    {
        // Wraps the capture in a sprite stored in the field, because GetImageSprite reads its
        // bytes from there.
        sprite = Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f));
        // PNG-encodes the sprite's texture; null comes back only when no sprite is set, and then
        // an error is logged.
        byte[] byteArray = GetImageSprite();

        if (byteArray != null)
        {
            DownloadImage(byteArray, sprite.name + ".jpg");
            return;
        }
        else
        {
            Debugger.LogError("QAQ");
        }
    }
    /// <summary>
    /// 将image转换为bytes
    /// </summary>
    /// <returns></returns>
    byte[] GetImageSprite()
    {
        // Unity's implicit bool check also treats a destroyed sprite as false.
        if (sprite)
        {
            return sprite.texture.EncodeToPNG();
        }

        return null;
    }

    /// <summary>
    /// Logs the file name when data is present; nothing else is done with the bytes.
    /// </summary>
    public void DownloadImage(byte[] imageData, String imageFileName = "newpic")
    {
        if (imageData != null)
        {
            Debugger.Log("Downloading..." + imageFileName);
        }
    }



    //=========================录制视频start==========================================
    private void StartRecording()
    {
        // Called only from CreateMediaRecorderCallback, so a recorder must exist before recording
        // starts.
        MarksAssets.RecorderWebGL.RecorderWebGL.Start(StartClbk);   // will start the recording
    }
    public void CreateRecordingMicrophoneIngameAudio()
    {
        // The four Create methods differ only in the two booleans passed to CreateMediaRecorder,
        // covering all four true/false combinations; each leads to StartRecording through the
        // callback.
        MarksAssets.RecorderWebGL.RecorderWebGL.CreateMediaRecorder(CreateMediaRecorderCallback, null, true, true);
    }
    public void CreateRecordingMicrophone()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.CreateMediaRecorder(CreateMediaRecorderCallback, null, true, false);
    }

    public void CreateRecordingIngameAudio()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.CreateMediaRecorder(CreateMediaRecorderCallback, null, false, true);
    }

    public void CreateRecordingNoAudio_WebGL()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.CreateMediaRecorder(CreateMediaRecorderCallback, null, false, false);
    }


    /// <summary>
    /// Stopping leads to Stopcallback, which saves the recording through Download.
    /// </summary>
    public void StopRecording_WebGL()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.Stop(Stopcallback);

    }

    public void PauseRecording_WebGL()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.Pause(PauseClbk);
    }

    public void ResumeRecording_WebGL()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.Resume(ResumeClbk);
    }
    /// <summary>
    /// Also reachable directly, besides the stop callback chain.
    /// </summary>
    public void Download()
    {
        MarksAssets.RecorderWebGL.RecorderWebGL.Save();
    }


    void StartClbk()
    {

    }

    void ResumeClbk()
    {
    }

    void PauseClbk()
    {

    }
    /// <summary>
    /// Starts recording as soon as the recorder reports back, without branching on the status
    /// value.
    /// </summary>
    void CreateMediaRecorderCallback(MarksAssets.RecorderWebGL.RecorderWebGL.status stat)
    {
        StartRecording();
        Debugger.Log("StartRecording");
    }


    /// <summary>
    /// Saves only after the recorder confirms the stop, so the saved file holds the finished
    /// recording.
    /// </summary>
    void Stopcallback()
    {
        Download();
        Debugger.Log("Download");
    }

    #endregion

    #endregion
}
