using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using TriLibCore;
using TriLibCore.General;
using TriLibCore.Mappers;
using TriLibCore.Utils;
using DG.Tweening;
using Battlehub.RTHandles;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using MS;

public partial class ToolMgr : Entity
{
    /// <summary>
    /// 播放器皮肤信息
    /// </summary>
    public Dictionary<string, Sprite> playerSkinInfoDict = new Dictionary<string, Sprite>();
    /// <summary>
    /// The same instance is passed to every GetMusicList callback, so a later call changes a list a
    /// caller may still hold.
    /// </summary>
    private List<MusicModel> musicList = new List<MusicModel>();
    /// <summary>
    /// 合并在一起的音频信息
    /// </summary>
    public struct MP3
    {
        public string filePath;                     //文件路径
        public string fileFileName;                 //文件名称
        public string fileComplete;                 //文件完整路径
        public bool hasID3Tag;                      //是否带有ID3v1标签的文件
        public string id3Title;                     //歌曲的名字
        public string id3Artist;                    //表演者或歌手
        public string id3Album;                     //唱片集
        public string id3Year;                      //出品年代
        public string id3Comment;                   //备注
        public byte id3TrackNumber;                 //音轨序号
        public byte id3Genre;                       //音乐的流派标识
        public long FileLength;                     //文件的长度
        public int hours;                           //文件播放时长 -小时
        public int minutes;                         //文件播放时长 -分钟
        public int seconds;                         //文件播放时长 -秒
        public MP3(string path, string name)
        {
            this.filePath = path;
            this.fileFileName = name;
            // Joins with a backslash, so fileComplete uses Windows-style separators whatever the
            // platform.
            this.fileComplete = path + @"\" + name;
            this.hasID3Tag = false;
            this.id3Title = null;
            this.id3Artist = null;
            this.id3Album = null;
            this.id3Year = null;
            this.id3Comment = null;
            this.id3TrackNumber = 0;
            this.FileLength = 0;
            this.id3Genre = 0;
            this.hours = 0;
            this.minutes = 0;
            this.seconds = 0;
        }
    }
#if false // Mp3Frame is built once, in ToolMgr.SpaceQueriesAndMp3.cs
    private struct Mp3Frame
    {
        public int version;          //MPEG1=1 or MEPG2=2 bit in Mp3Frame Header
        public int layer;             //Layer1, Layer2, or Layer3 bits in Mp3Frame Header
        public int protect;           //Protect bit=0 has crc16 redudancy code check, =1 no code check
        public int frameSize;         //Mp3Frame size count from up arrayNO
        public int bitrate;           //BitRate Index,divide 1000 is kbps bitrate
        public int samplingRate;      //MPEG1,MPEG2, or MPEG 2.5 bits in音乐File header音乐Sample Info
        public int paddingBits;       //Padding Bits in Mp3Frame Header Whether (yes 1 no 0)
        public int channel;           //Channel Mode:00- Stereo,01- Signal Channel,10- Dual Channel,11- Mono

        public int CalcFrameSize()
        {
            // MPEG1 uses 144 samples-per-byte factor and other versions use 72. Integer division
            // truncates. Example: MPEG1, bitrate 128, rate 44100 gives 144*1000*128/44100 = 417,
            // plus paddingBits. A samplingRate of 0 throws DivideByZeroException.
            frameSize = (((version == 1) ? 144 : 72) * 1000 * bitrate / samplingRate) + paddingBits;
            return frameSize;
        }
    }
#endif

    public float doubleclickSpeed_ModelView = 0.3f;
    public bool GetOneTouchBegin(out Touch touch)
    {
        // The out value is default when the touch count is not exactly one.
        touch = default(Touch);
        // Only a single-finger touch counts, so multi-touch never reports a begin.
        if(Input.touchCount == 1)
        {
            touch = Input.GetTouch(0);
            return touch.phase == TouchPhase.Began;
        }
        return false;
    }

    public bool GetOneTouchEnd(out Touch touch)
    {
        touch = default(Touch);
        // Only a single-finger touch counts, so multi-touch never reports an end.
        if (Input.touchCount == 1)
        {
            touch = Input.GetTouch(0);
            return touch.phase == TouchPhase.Ended;
        }
        return false;
    }

    public bool GetOneTouchDrag(out Touch touch)
    {
        touch = default(Touch);
        // Only a single-finger touch counts, so multi-touch never reports a drag.
        if (Input.touchCount == 1)
        {
            touch = Input.GetTouch(0);
            return touch.phase == TouchPhase.Moved;
        }
        return false;
    }

    public bool LoadTextureWithFillToPNG(string path, out Texture2D outTexture, int targetWidth, int targetHeight, Color fillColor = default(Color))
    {
        outTexture = null;
        Texture2D _tex2d = null;
        try
        {
            //读取文件
            byte[] bs = null;
            // Reads the whole file into memory. A missing or locked file throws into the catch,
            // which returns false.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                fs.Seek(0, SeekOrigin.Begin);
                bs = new byte[fs.Length];
                fs.Read(bs, 0, bs.Length);
            }
            // LoadImage resizes this placeholder to the decoded image size.
            _tex2d = new Texture2D(0, 0);
            if (_tex2d.LoadImage(bs))
            {
                //缩放图片
                var _ScoreValue = 1f;
                int modifyWidth = 0;
                int modifyHeight = 0;
                // Fits the whole image inside the target box and keeps its aspect ratio. The side
                // that overflows most is pinned to the target. Example: 800x400 into 200x200 gives
                // 4 >= 2, so width 200 and height floor(200/2) = 100.
                if (((float)_tex2d.width / (float)targetWidth) >= ((float)_tex2d.height / (float)targetHeight))
                {
                    _ScoreValue = (float)_tex2d.width / (float)_tex2d.height;
                    modifyWidth = targetWidth;
                    modifyHeight = Mathf.FloorToInt((float)targetWidth / _ScoreValue);
                }
                else
                {
                    _ScoreValue = (float)_tex2d.height / (float)_tex2d.width;
                    modifyWidth = Mathf.FloorToInt((float)targetHeight / _ScoreValue);
                    modifyHeight = targetHeight;
                }
                // RGBAHalf with mipmaps. Apply() below rebuilds the mip levels from level 0.
                outTexture = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBAHalf, true);
                // Level 0 holds targetWidth*targetHeight colours, which is always at least
                // modifyWidth*modifyHeight.
                var _pixels = outTexture.GetPixels(0);
                //偏移量,根据偏移量对像素采样,不平滑过渡会模糊
                var _UVS = 1f / _tex2d.width * ((float)_tex2d.width / modifyWidth);
                var _UVT = 1f / _tex2d.height * ((float)_tex2d.height / modifyHeight);
                for (int i = 0; i < _pixels.Length; i++)
                {
                    // Copies the scaled image into the front of the buffer, using modifyWidth as
                    // the row stride. Only the first modifyWidth*modifyHeight entries are used by
                    // SetPixels below; the rest of the targetWidth*targetHeight buffer is ignored.
                    // Each step is one source pixel per destination pixel, e.g. an 800-wide source
                    // scaled to 200 gives a step of 1/200 in UV.
                    _pixels[i] = _tex2d.GetPixelBilinear(_UVS * ((float)i % modifyWidth), _UVT * Mathf.Floor(i / modifyWidth));
                }
                // The whole texture is painted with fillColor first, so the bands left around the
                // scaled image keep that colour after SetPixels overwrites the middle.
                for (int y = 0; y < targetHeight; y++)
                {
                    for (int x = 0; x < targetWidth; x++)
                    {
                        outTexture.SetPixel(x, y, fillColor);
                    }
                }

                // Centres the scaled image in the box. With the 200x100 example, (200-100)/2 = 50
                // on the y axis, which becomes 49 after the shift below. An axis that already
                // fills the box stays at 0.
                var _offsetX = Mathf.FloorToInt((float)(targetWidth - modifyWidth) * 0.5f);
                //对往左偏移1个单位
                if(_offsetX > 0)
                    _offsetX--;
                var _offsetY = Mathf.FloorToInt((float)(targetHeight - modifyHeight) * 0.5f);
                //对往下偏移1个单位
                if(_offsetY >0)
                    _offsetY--;
                outTexture.SetPixels(_offsetX, _offsetY, modifyWidth, modifyHeight, _pixels, 0);
                outTexture.Apply();
                if (_tex2d != null)
                {
                    UnityEngine.Object.Destroy(_tex2d);
                }
                _tex2d = null;
                return true;
            }
            else
            {
                Debugger.Log("从字节流转化成图片失败！");
                if (_tex2d != null)
                {
                    UnityEngine.Object.Destroy(_tex2d);
                }
                if (outTexture != null)
                {
                    UnityEngine.Object.Destroy(outTexture);
                }
                _tex2d = null;
                outTexture = null;
                return false;
            }

        }
        catch (Exception e)
        {
            Debugger.Log("从 " + path + " 读取图片文件时出现错误：" + e.Message + "！");
            if (_tex2d != null)
            {
                UnityEngine.Object.Destroy(_tex2d);
            }
            if (outTexture != null)
            {
                UnityEngine.Object.Destroy(outTexture);
            }
            _tex2d = null;
            outTexture = null;
            return false;
        }
    }


    public bool LoadTextureByte(string path, out byte[] bytes_P)
    {
        bytes_P = null;
        byte[] bs = null;
        try
        {
            // Same whole-file read. On error, bytes_P stays null and the method returns false.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                fs.Seek(0, SeekOrigin.Begin);
                bs = new byte[fs.Length];
                fs.Read(bs, 0, bs.Length);
            }
            bytes_P = bs;
            return true;
        }
        catch (Exception e)
        {
            Debugger.Log("从 " + path + " 读取图片文件为字节流时出现错误：" + e.Message + "！");
            return false;
        }
    }

    public bool ExportTexture2DToFile(string textureFilePath, Texture2D textureData)
    {
        try
        {
            // Any existing file is removed first, so a failed encode or write leaves no file at
            // that path.
            if (File.Exists(textureFilePath))
            {
                File.Delete(textureFilePath);
            }
            // ".PNG" becomes "png". A path with no extension makes [1] throw, which the catch
            // turns into false.
            var _fileType = Path.GetExtension(textureFilePath).Split('.')[1].Trim().ToLower();
            if (_fileType == "jpg" || _fileType == "jpeg")
            {
                File.WriteAllBytes(new FileInfo(textureFilePath).FullName, textureData.EncodeToJPG());
            }
            else if (_fileType == "png")
            {
                File.WriteAllBytes(new FileInfo(textureFilePath).FullName, textureData.EncodeToPNG());
            }
            return true;
        }
        catch (Exception e)
        {
            Debugger.Log("导出 [" + textureFilePath + "] 图片文件时出错：" + e.Message + "！");
            return false;
        }
    }
    /// <summary>
    /// 是否刚进入 VR 模式：本地玩家把左右手柄挂到自己身上后复位为 false
    /// </summary>
    public static bool IsStartVR = false;

    /// <summary>
    /// 会议室的砖块节点模型
    /// </summary>
    public List<GameObject> meetingRoomBricesNodes = new List<GameObject>();

    /// <summary>
    /// 设置所有会议室砖块节点模型的透明度（所有子物体的材质颜色 alpha）
    /// </summary>
    public void SetAllMeetingRoomBricesNodesModelAlpha(float alpha)
    {
        foreach (GameObject node in meetingRoomBricesNodes)
        {
            if (node == null)
            {
                continue;
            }
            foreach (Renderer renderer in node.GetComponentsInChildren<Renderer>(true))
            {
                foreach (Material material in renderer.materials)
                {
                    Color color = material.color;
                    color.a = alpha;
                    material.color = color;
                }
            }
        }
    }

    //改变obj下所有的子物体的层级layerName
    public void ChangeLayer(GameObject obj, int newLayer)
    {
        // Recurses through the whole hierarchy, so a very deep tree adds one stack frame per
        // level.
        if (obj == null)
        {
            return;
        }
        obj.layer = newLayer;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            ChangeLayer(obj.transform.GetChild(i).gameObject, newLayer);
        }
    }

    public AssetLoaderOptions GetAssetLoaderOptions()
    {
        var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions(false,true);
        assetLoaderOptions.UseUnityNativeTextureLoader = true;
        assetLoaderOptions.UseUnityNativeNormalCalculator = true;
        assetLoaderOptions.ConvertTexturesAs2D = false;
        assetLoaderOptions.PivotPosition = PivotPosition.Default;
        // Each helper and mapper is optional. If a resource is missing, the defaults from
        // CreateDefaultLoaderOptions stay in place.
        var materialHelper = Resources.Load<MaterialsHelper>("MaterialHelpers/AutodeskInteractiveMaterialsHelper");
        if (materialHelper != null)
        {
            materialHelper.Setup(ref assetLoaderOptions);
        }
        var materialHelper2 = Resources.Load<MaterialsHelper>("MaterialHelpers/GltfMaterialsHelper");
        if (materialHelper2 != null)
        {
            materialHelper2.Setup(ref assetLoaderOptions);
        }

        var blendShapeMapper = Resources.Load<BlendShapeMapper>("Mappers/BlendShapePlayerMapper");
        if (blendShapeMapper != null)
        {
            assetLoaderOptions.BlendShapeMapper = blendShapeMapper;
        }
        assetLoaderOptions.ApplyGammaCurveToMaterialColors = true;
        assetLoaderOptions.LoadTexturesAsSRGB = true;
        assetLoaderOptions.GenerateMipmaps = false;
        assetLoaderOptions.TextureCompressionQuality = TextureCompressionQuality.NoCompression;
        assetLoaderOptions.GenerateColliders = false;
        assetLoaderOptions.ConvexColliders = false;
        assetLoaderOptions.OptimizeMeshes = false;
        assetLoaderOptions.MergeVertices = false;
        assetLoaderOptions.ImportCameras = false;
        assetLoaderOptions.ImportLights = false;
        // Options set after the helpers override anything the helpers may have set for the same
        // fields.
        assetLoaderOptions.BufferizeFiles = FileBufferingMode.Always;
        assetLoaderOptions.ConvertMaterialTextures = false;
        assetLoaderOptions.ConvertMaterialTexturesUsingHalfRes = true;
        assetLoaderOptions.EnforceAlphaChannelTextures = true;
        assetLoaderOptions.GetCompatibleTextureFormat = true;
        assetLoaderOptions.DisableTesselation = true;
        assetLoaderOptions.SearchTexturesRecursively = true;
        assetLoaderOptions.UseCoroutines = true;
        assetLoaderOptions.LoadTexturesViaWebRequest = true;
        assetLoaderOptions.UseSharedMaterials = true;
        assetLoaderOptions.UseSharedMeshes = true;
        assetLoaderOptions.ReadEnabled = true;
        assetLoaderOptions.AlphaMaterialMode = AlphaMaterialMode.Transparent;
        return assetLoaderOptions;
    }

    /// <summary>
    /// 切换为界面交互方式
    /// </summary>
    public void UserInterfaceMode()
    {
        // Local flags change first. The server commands are sent only when the local player has a
        // MirrorPlayer.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            var mirrorPlayer = player.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(true);
            mirrorPlayer.CmdSetCanCtrlUserBool(false);
        }
    }
    /// <summary>
    /// 切换为玩家方式
    /// </summary>
    public void PlayerMode()
    {
        // Mirror image of UserInterfaceMode: local flags first, then the same two commands with the
        // opposite values.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            var mirrorPlayer = player.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
        }
    }

    private static double EARTH_RADIUS = 6378137;
    
    public bool canModelView = true;
    /// <summary>
    /// Bit mask for layer 17.
    /// </summary>
    int layer_ModelView = 1 << 17;

    
    IEnumerator CallModelViewPanel()
    {
        // This stays false until the panel invokes refreshCallBack. Nothing else in this method
        // resets it.
        canModelView = false;
        Action refreshCallBack = () =>
        {
            canModelView = true;
        };
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        LocalData.currSelectedObj = null;
        LocalData.isClickObject = false;
        
        //打开UI面板前先关闭里面的小弹窗
        if(UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
        {
            UIMgr.Ins.Close(UIType.UISetSpaceInfo);
        }
        //点击UI时必须清空选择的物体
        RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
        
        // hit_ModelView is read only after the three frame waits, so it holds whatever value it
        // has at that point. A hit without a collider throws here.
        var selectObj = hit_ModelView.collider.gameObject.GetComponent<GlobalObjectItem>();
        if (selectObj != null)
        {
            selectObj.lockExpose = true;
        }
        // The hit object goes to the panel together with the callback that re-enables
        // canModelView.
        UIMgr.Ins.Open2DUI(UIType.ModelViewPanel, hit_ModelView.collider.gameObject, refreshCallBack);
    }

    public IEnumerator ABLikes(string id, Action ABLikesErrorCallBack, Action<string> ABLikesCallBack)
    {
        var baseUrl = "https://www.calrinia.example/api/v1/game/editor/material/like";
        var postUrl = baseUrl + "?userId=" +
                      GameStart.CurrentUserId +
                      "&sessionId=" + GameStart.SessionId +
                      "&materialId=" + id;
        // The logged URL leaves out sessionId.
        Debugger.Log("postUrl:" + baseUrl + "?userId=" + GameStart.CurrentUserId + "&materialId=" + id);
        var uwr = UnityWebRequest.PostWwwForm(postUrl, string.Empty);
        uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
        uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
        uwr.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
        uwr.SetRequestHeader("X-Calrinia-Auth",
            CommonFunction.RSAEncrypt(NetData.rsaKey,
                NetData.rsaKeyValue));
        yield return uwr.SendWebRequest();
        try
        {
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("ABLikes"+uwr.error);
                ABLikesErrorCallBack();
            }
            else
            {
                var str = uwr.downloadHandler.text;
                Debugger.Log("ABLikes==========="+str);
                // "{\"status\":2001" also contains "{\"status\":200", so it has to be excluded
                // explicitly. Any other body counts as a failure and goes to the error callback.
                if (str.Contains("{\"status\":200") && !str.Contains("{\"status\":2001"))
                {
                    var jo = JObject.Parse(str);
                    var data = jo["data"].ToString();                         
                    ABLikesCallBack(data);
                }
                else
                {
                    Debugger.Log(str);
                    ABLikesErrorCallBack();
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e); 
            ABLikesErrorCallBack();
        }
        finally
        {
            // Disposed in finally, so every exit path releases the request, including a throwing
            // callback.
            uwr.Dispose();
        }
    }
    
    public IEnumerator ABViews(string id, Action ABViewsErrorCallBack, Action<string> ABViewsCallBack)
    {
        var baseUrl = "https://www.calrinia.example/api/v1/game/editor/material/view";
        var postUrl = baseUrl + "?userId=" +
                      GameStart.CurrentUserId +
                      "&sessionId=" + GameStart.SessionId +
                      "&materialId=" + id;
        // The logged URL leaves out sessionId.
        Debugger.Log("postUrl:" + baseUrl + "?userId=" + GameStart.CurrentUserId + "&materialId=" + id);
        var uwr = UnityWebRequest.PostWwwForm(postUrl, string.Empty);
        uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
        uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
        uwr.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
        uwr.SetRequestHeader("X-Calrinia-Auth",
            CommonFunction.RSAEncrypt(NetData.rsaKey,
                NetData.rsaKeyValue));
        yield return uwr.SendWebRequest();
        try
        {
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("ABViews"+uwr.error);
                ABViewsErrorCallBack();
            }
            else
            {
                var str = uwr.downloadHandler.text;
                Debugger.Log("ABViews==========="+str);
                // Same status rule as ABLikes: 200 succeeds, and 2001 or any other body goes to
                // the error callback.
                if (str.Contains("{\"status\":200") && !str.Contains("{\"status\":2001"))
                {
                    var jo = JObject.Parse(str);
                    var data = jo["data"].ToString();                         
                    ABViewsCallBack(data);
                }
                else
                {
                    Debugger.Log(str);
                    ABViewsErrorCallBack();
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e); 
            ABViewsErrorCallBack();
        }
        finally
        {
            uwr.Dispose();
        }
    }

    public IEnumerator CheckWhetherLikeAB(string id, Action CheckWhetherLikeABErrorCallBack,
        Action<string, bool> CheckWhetherLikeABCallBack)
    {
        var postUrl = "https://www.calrinia.example/api/v1/game/editor/material/like/check?userId=" +
                      GameStart.CurrentUserId +
                      "&sessionId=" + GameStart.SessionId +
                      "&materialId=" + id;
        var uwr = UnityWebRequest.Get(postUrl);
        uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
        uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
        uwr.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
        uwr.SetRequestHeader("X-Calrinia-Auth",
            CommonFunction.RSAEncrypt(NetData.rsaKey,
                NetData.rsaKeyValue));
        yield return uwr.SendWebRequest();
        try
        {
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(uwr.error);
                CheckWhetherLikeABErrorCallBack();
            }
            else
            {
                var str = uwr.downloadHandler.text;
                Debugger.Log("CheckWhetherLikeAB==========="+str);
                // Same status rule as ABLikes. If data is not "True" or "False", bool.Parse
                // throws, and the catch routes that to the error callback.
                if (str.Contains("{\"status\":200") && !str.Contains("{\"status\":2001"))
                {
                    var jo = JObject.Parse(str);
                    var data = bool.Parse(jo["data"].ToString());
                    CheckWhetherLikeABCallBack(id, data); 
                }
                else
                {
                    Debugger.Log(str);
                    CheckWhetherLikeABErrorCallBack();
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e); 
            CheckWhetherLikeABErrorCallBack();
        }
        finally
        {
            // Disposed in finally on every path. Errors thrown inside the callbacks are caught
            // above and also reach the error callback.
            uwr.Dispose();
        }
    }

#if false // DeleteMusicById and GetMusicList are built once, in ToolMgr.MusicApi.cs
    public IEnumerator DeleteMusicById(string musicId, Action DeleteMusicByIdCallBack)
    {
        var baseUrl = "https://www.calrinia.example/api/v1/game/music";
        var postUrl = baseUrl + "?userId=" +
                      GameStart.CurrentUserId +
                      "&sessionId=" + GameStart.SessionId +
                      "&musicIds=" + musicId;
        // The logged URL leaves out sessionId.
        Debugger.Log("DeleteMusicById===========" + baseUrl + "?userId=" + GameStart.CurrentUserId + "&musicIds=" + musicId);
        var uwr = UnityWebRequest.Delete(postUrl);
        uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
        uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
        uwr.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
        uwr.SetRequestHeader("X-Calrinia-Auth",
            CommonFunction.RSAEncrypt(NetData.rsaKey,
                NetData.rsaKeyValue));
        yield return uwr.SendWebRequest();
        try
        {
            // A failed delete is only logged, and the callback never runs, so callers get no
            // signal on failure.
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(uwr.error);
            }
            else
            {
                // Called only when the request succeeded, whatever the body says.
                DeleteMusicByIdCallBack();
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        finally
        {
            uwr.Dispose();
        }
    }
    
    public IEnumerator GetMusicList(string url, Action<List<MusicModel>> GetMusicListCallBack)
    {
        var uwr = UnityWebRequest.Get(url);
        uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
        uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
        uwr.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
        uwr.SetRequestHeader("X-Calrinia-Auth",
            CommonFunction.RSAEncrypt(NetData.rsaKey,
                NetData.rsaKeyValue));
        yield return uwr.SendWebRequest();
        try
        {
            // Success here is decided by the HTTP code alone, not by uwr.result.
            if (uwr.responseCode == 200)
            {
                // The response body is a bare JSON array. It is wrapped as {"Items":[...]} so it
                // can be read as an object and the array taken back out.
                var json = "{\"Items\":" + uwr.downloadHandler.text + "}";
                var entity = JObject.Parse(json);
                var musicModels = JsonHelper.ToModels<MusicModel>(entity["Items"].ToString());
                // The list is cleared only on a 200 response. On any other code the callback gets
                // the list left from the previous successful call, or an empty list the first
                // time.
                musicList.Clear();
                // Walking backwards means musicList ends up in the reverse of the server order.
                // Only entries with StatusCode 2 are kept.
                for (int i = musicModels.Count - 1; i >= 0; i--)
                {
                    if (musicModels[i].StatusCode == 2)
                        musicList.Add(musicModels[i]);
                }
                GetMusicListCallBack(musicList);   
            }
            else
            {
                GetMusicListCallBack(musicList);
                Debugger.Log("GetMusicList:" + uwr.error);
            }
        }
        finally
        {
            uwr.Dispose();
        }
    }
#endif
}
