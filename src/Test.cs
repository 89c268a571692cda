/*
 * Collects experiments with asset loading, geometry and web requests. On Start it loads a prefab
 * from an asset bundle file in the download cache and instantiates it. It then adds interaction,
 * globe-anchor and editor-exposure components to the new object and moves it to the player model
 * layer. Other members load bundles through UnityWebRequest, import FBX files with TriLib using a
 * tuned options object, compute great-circle distances, lay out points on circles in world or
 * screen space, and fetch an image into a UI sprite with an auth header. OnDestroy moves a video
 * file back to its earlier path when both paths are set.
 */
using MS;
using Battlehub.RTCommon;
using CesiumForUnity;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Mirror;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TriLibCore;
using TriLibCore.Mappers;
using TriLibCore.Utils;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;

using MetaMask.Transports.Unity.UI;
using TriLibCore.General;

using Unity.Mathematics;
using MetaMask;
using Application = UnityEngine.Application;
using AssetBundle = UnityEngine.AssetBundle;
using Ease = DG.Tweening.Ease;
using File = System.IO.File;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Path = System.IO.Path;

public class Test : MonoBehaviour
{
    private string streamingAssetsPath = "";
    private string persistentDataPath = "";
    private string assetsDataPath = "";
    string pictFilePath = "";
    string oldVideoFilePath = "";
    string newVideoFilePath = "";
    string videoName = "Video-00001.mp4";

    /// <summary>
    /// Earth radius in metres; GetDistance multiplies the central angle by it, so raw results are
    /// metres.
    /// </summary>
    static double EARTH_RADIUS = 6378137;

    Coroutine _coroutine;
    bool isOK;

    public Image imgTest;

    public Text txtFPS;
    float m_UpdateShowDeltaTime;
    int m_FrameUpdate;
    float m_FPS;

    public Terrain terrain;

    private bool isStartRotateAround = true;

    public float oneSecondAngle = 90;  // 旋转速度
    private float rotateTime = 0;

    public float animTime = 0.5f;
    public LoopType loopType = LoopType.Yoyo;

    public CanvasGroup canvasGroup;

    public Ease ease;

    public InputField inputField;

    private int row = 10;
    private int col = 10;

    SortedDictionary<string, int> testDict = new SortedDictionary<string, int>();

    public GameObject planePrefab;

    public Material[] floorsMat;

    private int materIndex = 0;

    public Button btnTest;

    public GameObject cube1;
    public GameObject cube2;

    GameObject obj;
    string modelFilePath = "D:/personalProject/zalrenia/Res/2025/0716/";
    public string modelName = "";

    float delta_horizontal;
    float delta_vertical;
    float delta_z;
    public Transform body;

    public float movingSpeed = 100;
    private float bankRotationAcceleration = 10;
    private float moveSpeed = 20;
    private float rotateSpeed = 10;

    void Start()
    {
        // Turns on Debugger output before the load logs its paths and results.
        Debugger.isShowLog = true;
        this.StartCoroutine("IELoadLocalABFile");
    }
    IEnumerator IELoadLocalABFile()
    {
        string fullPath = ConstDef.DownloadTempFilePath + "/UserCahceData/14320/AssetBundle" + "/" + "windows" + "_" + "d83ae6ea32b749b898cd202492811544" + ".ab";
        // Keeps the file name's text after the last underscore, e.g. a_b_c.ab gives c; it later
        // names the instantiated object.
        string ABResourceName = Path.GetFileNameWithoutExtension(fullPath).Split('_').Last();

        Debugger.Log("fullPath=========" + fullPath);
        Debugger.Log("ABResourceName=========" + ABResourceName);

        AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(fullPath);
        yield return abcr.ToUniTask();
        AssetBundle assetBundle = abcr.assetBundle;
        if (assetBundle != null)
        {
            Debugger.Log("获取ab包成功");
            // The asset is looked up by the same identifier that ends the file name.
            AssetBundleRequest abr = assetBundle.LoadAssetAsync<GameObject>("d83ae6ea32b749b898cd202492811544");
            yield return abr.ToUniTask();
            GameObject Prefab = abr.asset as GameObject;
            if (Prefab != null)
            {
                Debugger.Log("从ab包生成游戏物体成功");
                //ab包内容构造的GameObject
                obj = UnityEngine.Object.Instantiate(Prefab);

                Debugger.Log("302-2   解压" + "AB文件并加载到内存中生成物体成功" + "   " + DateTime.Now.ToString() + "！");
            }
            else
            {
                Debugger.Log("302-2   从内AB包中生成对应物体失败" + "   " + DateTime.Now.ToString() + "！");
            }
        }
        else
        {
            
            Debugger.Log("302-2   从内存流中加载" + "AB文件失败" + "   " + DateTime.Now.ToString() + "！");
        }

        // Components are added only when a model was instantiated.
        if (obj != null)
        {
            obj.AddComponent<ModelViewTrigger>();
            var globeAnchor = obj.AddComponent<CesiumForUnity.CesiumGlobeAnchor>();
            Transform parent = PlayerCoordinates.Ins.georeference.transform;

            obj.transform.parent = null;

            obj.AddComponent<ObjectCtrl>();
            obj.name = ABResourceName;
            List<FileData> playerAiModelContent = new List<FileData>();


            obj.AddComponent<ExposeToEditor>();

            ToolMgr.Ins.ChangeLayer(obj, (int)SInteractLayerIndex.PlayerModelLayer);
        }
    }


    IEnumerator SpawnAssetBundleUIItem()
    {
        string modelUrl = "C:/Users/Administrator/AppData/LocalLow/calrinia/CalriNia Earth/UserCahceData/14320/AssetBundle/m_windows_cdd3472db4904c098a232024101316340-0421.ab";
        // Same naming rule as IELoadLocalABFile: the text after the last underscore of the file
        // name.
        var modelName = Path.GetFileNameWithoutExtension(modelUrl).Split('_').Last();
        UnityWebRequest uwr = UnityWebRequest.Get(modelUrl);
        yield return uwr.SendWebRequest();
        // Stops on a network or HTTP failure before reading the download buffer.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debugger.LogError("Failed to load AssetBundle: " + uwr.error);
            yield break;
        }

        byte[] assetBundleData = uwr.downloadHandler.data;
        LoadAssetBundle(assetBundleData);
    }

    void LoadAssetBundle(byte[] assetBundleData)
    {
        // LoadFromMemory returns null when the bytes are not a loadable bundle, e.g. a truncated
        // download.
        AssetBundle modelAB = AssetBundle.LoadFromMemory(assetBundleData);
        if (modelAB == null)
        {
            Debugger.LogError("Failed to load AssetBundle");
            return;
        }

        GameObject prefab = modelAB.LoadAsset<GameObject>("YourPrefabName");
        if (prefab != null)
        {
            UnityEngine.Object.Instantiate(prefab);
        }
        else
        {
            Debugger.LogError("Failed to load asset from AssetBundle");
        }
    }


    IEnumerator LoadFBX()
    {
        // A zero-second wait moves the import to a later frame.
        yield return new WaitForSeconds(0);
        string newModelPath = modelFilePath + modelName + ".fbx";
        AssetLoaderOptions options = GetAssetLoaderOptions();
        // TriLib callbacks come in order: model loaded, materials loaded, progress, error, then
        // the wrapper object and options; only the first and the error callback do work here.
        AssetLoader.LoadModelFromFile(newModelPath, assetLoaderContext =>
        {
            // Places the root 1000 units above the origin at unit scale as soon as the hierarchy
            // exists, before materials finish.
            Vector3 pos = new Vector3(0, 1000, 0);
            assetLoaderContext.RootGameObject.transform.position = pos;
            assetLoaderContext.RootGameObject.transform.localScale = Vector3.one;
        }, assetLoaderContext =>
            {
            },
            null,
            error =>
            {
                Debugger.Log("加载缓存模型失败：" + error);
            }, null, options);

        // 构造模型缓存文件的完整路径
        string modelFilePathFull = (modelFilePath + modelName);
    }

    public AssetLoaderOptions GetAssetLoaderOptions()
    {
        // Starts from TriLib's default options and overrides single flags below; each later
        // assignment wins.
        var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions(false, true);
        // 是否使用Unity本地纹理加载器，它对不同平台纹理压缩的支持更有效。
        assetLoaderOptions.UseUnityNativeTextureLoader = true;
        // 是否使用Unity原生法线计算器，对于网格渲染性能和属性更佳
        assetLoaderOptions.UseUnityNativeNormalCalculator = true;

        //是否将加载的纹理作为Texture2D导入，而不是RenderTextures。
        //一般情况下需要设置为false，如果要使用VideoPlayers纹理，则应将其设置为true。
        assetLoaderOptions.ConvertTexturesAs2D = false;
        //将模型的枢轴设置到不同位置：原始枢轴、根物体中心、全局容器中心和基础中心
        assetLoaderOptions.PivotPosition = PivotPosition.Original;

        // Each helper is loaded from Resources and applied only when found, so a missing asset
        // leaves the defaults unchanged.
        var autodeskInteractiveMaterialsHelper = Resources.Load<MaterialsHelper>("MaterialHelpers/AutodeskInteractiveMaterialsHelper");
        if (autodeskInteractiveMaterialsHelper != null)
        {
            autodeskInteractiveMaterialsHelper.Setup(ref assetLoaderOptions);
        }

        // 使用GLTF材质助手通过Unity的Standard材质交换.gltf模型材质
        var gltfMaterialsHelper = Resources.Load<MaterialsHelper>("MaterialHelpers/GltfMaterialsHelper");
        if (gltfMaterialsHelper != null)
        {
            // 如果白模导入效果超乎预期，可将gltfMaterialsHelper脚本文件里基础颜色和金属粗糙度贴图置空
            gltfMaterialsHelper.Setup(ref assetLoaderOptions);
        }
        // The blend-shape mapper is assigned only if the Resources asset exists.
        var BlendShapeMapper = Resources.Load<BlendShapeMapper>("Mappers/BlendShapePlayerMapper");
        if (BlendShapeMapper != null)
        {
            assetLoaderOptions.BlendShapeMapper = BlendShapeMapper;
        }

        // 应用材质颜色的伽马曲线。当颜色以sRGB空间存储/编码时启用。
        // 对于FBX文件，伽马曲线值为1.8，其他文件分割器为2.2
        assetLoaderOptions.ApplyGammaCurveToMaterialColors = true;

        //如果纹理已经存储为sRGB空间格式，则不应启用此选项
        assetLoaderOptions.LoadTexturesAsSRGB = true;


        //是否为贴图生成mipmap
        assetLoaderOptions.GenerateMipmaps = false;
        // 自动计算模型碰撞体
        assetLoaderOptions.GenerateColliders = false;
        //将碰撞体改为凸体
        assetLoaderOptions.ConvexColliders = false;
        //  优化模型的读/写性能。减少内存占用
        //  OptimizeMeshes设为true时，如果模型网格面数过多将会加载异常失败！！！
        assetLoaderOptions.OptimizeMeshes = false;
        // 将重复的顶点压缩成唯一的顶点。如果顶点小于50,000，则更好的法线属性。
        assetLoaderOptions.MergeVertices = false;
        // 不导入相机对象。
        assetLoaderOptions.ImportCameras = false;
        // 不导入光对象。
        assetLoaderOptions.ImportLights = false;
        //在加载之前将整个模型读取到内存中。否则，按需读取文件。
        assetLoaderOptions.BufferizeFiles = FileBufferingMode.Buffer64MB;
        //设置为true，压缩(DXT1, DXT5)、调整大小(resizeAtRuntime)和重新映射(remapTextureToPower2Runtime)材质纹理
        assetLoaderOptions.ConvertMaterialTextures = false;
        //减少运行时纹理调整的VRAM使用。产生了额外的纹理副本，将被立即丢弃。
        assetLoaderOptions.ConvertMaterialTexturesUsingHalfRes = true;
        //保证png贴图的透明度，不受Alpha通道的影响。
        assetLoaderOptions.EnforceAlphaChannelTextures = true;
        //尝试获取兼容的纹理格式。
        assetLoaderOptions.GetCompatibleTextureFormat = true;
        //是否启用镶嵌材质？
        assetLoaderOptions.DisableTesselation = true;
        //在压缩的材质JSON文件（如3ds[3ds Max]/maya构建材质）中递归搜索基质。
        assetLoaderOptions.SearchTexturesRecursively = true;
        // Lets TriLib spread loading work over coroutines.
        assetLoaderOptions.UseCoroutines = true;
        // 通过UnityWebRequest加载网络纹理(而不是主线程中的WWW加载器)。
        assetLoaderOptions.LoadTexturesViaWebRequest = true;
        // 将TriLib材质共享到单个实例中(见Material.Equals，避免在关闭加载器时删除数据。
        assetLoaderOptions.UseSharedMaterials = true;
        //  将共享的网格添加到单个实例中(见Mesh.Equals，避免在关闭加载器时删除数据。
        assetLoaderOptions.UseSharedMeshes = true;
        // 在读取时启用Mesh和Material属性(速度较慢，但使后者可用)
        assetLoaderOptions.ReadEnabled = true;
        // Materials with alpha are built in transparent mode.
        assetLoaderOptions.AlphaMaterialMode = AlphaMaterialMode.Transparent;

        return assetLoaderOptions;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            return;
        }
    }

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// Clamps the body's yaw to 15..165 degrees and keeps pitch and roll; eulerAngles.y reads as
    /// 0..360, so a yaw of -10 arrives as 350 and becomes 165.
    /// </summary>
    private void LimitAngle()
    {
        float angle = body.transform.eulerAngles.y;

        if (angle <= 15)
        {
            angle = 15;
        }
        else if (angle >= 165)
        {
            angle = 165;
        }

        body.transform.eulerAngles = new Vector3(body.transform.eulerAngles.x, angle, body.transform.eulerAngles.z);
    }

    /// <summary>
    /// Haversine formula with x as longitude and y as latitude in degrees: 2·asin(sqrt(h)) is the
    /// central angle, times EARTH_RADIUS in metres. Above 1000 m the result is in kilometres with
    /// two decimals (suffix 公里), otherwise metres (米); e.g. 1500 m gives "1.50公里", exactly 1000
    /// gives "1000.00米".
    /// </summary>
    public static string GetDistance(double3 pos1, double3 pos2)
    {
        double radLat1 = Rad(pos1.y);
        double radLng1 = Rad(pos1.x);
        double radLat2 = Rad(pos2.y);
        double radLng2 = Rad(pos2.x);
        double a = radLat1 - radLat2;
        double b = radLng1 - radLng2;
        double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2))) * EARTH_RADIUS;
        if (result > 1000)
        {
            return System.Convert.ToDouble(result / 1000).ToString("0.00") + "公里";
        }
        else
        {
            return System.Convert.ToDouble(result).ToString("0.00") + "米";
        }
    }
    /// <summary>
    /// Degrees to radians, e.g. 180 gives π.
    /// </summary>
    private static double Rad(double d)
    {
        return d * Math.PI / 180.0;
    }



    private void OnDestroy()
    {
        // Runs only when both paths are set; File.Move throws if the source is missing or the
        // destination already exists.
        if (!string.IsNullOrEmpty(newVideoFilePath) && !string.IsNullOrEmpty(oldVideoFilePath))
        {
            File.Move(newVideoFilePath, oldVideoFilePath);
        }
    }

    /// <summary>
    /// Puts a sphere 10 units ahead of the camera, parents it to the camera facing back at it, then
    /// spawns 12 spheres on a ring of radius 240 around it.
    /// </summary>
    private void CreateScreenXRay()
    {
        var cube = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        cube.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10;
        cube.transform.parent = Camera.main.transform;
        cube.transform.LookAt(Camera.main.transform);
        var list = SetFullCirclePointsPos(cube.transform, 240, 12);

        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject.CreatePrimitive(PrimitiveType.Sphere).transform.position = list[i];
            }
        }
    }



    /// <summary>
    /// 根据圆的周长，获取圆周上N个点的位置
    /// </summary>
    /// <param name="radius">半径</param>
    public List<Vector3> SetFullCirclePointsPos(Transform player, float radius, int posNum)
    {
        List<Vector3> posList = new List<Vector3>();
        // With posNum 0 the float division gives infinity without throwing, and the loop returns
        // an empty list.
        float angleStep = 360f / posNum;
        for (int i = 0; i < posNum; i++)
        {
            // Rotates the transform's right axis about world Y in equal steps (12 points give 30
            // degrees each), scales it by radius and offsets it from the transform's position.
            Vector3 targetPos = Quaternion.Euler(0, angleStep * i, 0) * player.right.normalized * radius + player.transform.position;
            posList.Add(targetPos);
        }
        return posList;
    }

    private List<Vector3> SetScreenFullCirclePointsPos(float radius, float posNum)
    {
        List<Vector3> posList = new List<Vector3>();
        // Screen centre in pixels; integer division drops odd pixels, e.g. a width of 1921 gives
        // 960.
        Vector3 screenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        for (int i = 0; i < posNum; i++)
        {
            // Angles start at 90 degrees so the first point is straight above the centre; posNum 4
            // gives 90, 180, 270, 360, i.e. top, left, bottom, right.
            float angleStep = 360 / posNum * i + 90;
            Vector3 targetPos = screenCenter + new Vector3(radius * Mathf.Cos(angleStep * Mathf.PI / 180), radius * Mathf.Sin(angleStep * Mathf.PI / 180), 0);
            posList.Add(targetPos);
        }
        return posList;
    }

    IEnumerator IETest()
    {

        yield return new WaitForSeconds(5);
        Debugger.Log("1111111111111111");
    }

    IEnumerator IEGetData()
    {
        string imgUrl = pictFilePath;
        Debugger.Log("<color=red>imgUrl============" + imgUrl + "++++++++++++++</color>");

        using (UnityWebRequest webRequest = UnityWebRequest.Get(imgUrl))
        {
            // WebRequestCertHandle decides whether this request accepts the server certificate.
            webRequest.certificateHandler = new WebRequestCertHandle();
            webRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            webRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
            webRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
            webRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            webRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            webRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
            // Auth header carries the value produced by CommonFunction.RSAEncrypt from NetData.
            webRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            //发送请求并等待响应
            yield return webRequest.SendWebRequest();
            // Any result other than Success, connection or protocol error alike, is only logged.
            if (webRequest.result != (UnityWebRequest.Result.Success))
            {
                Debugger.Log(webRequest.error);
            }
            else
            {
                try
                {
                    //成功获取到数据

                    byte[] data = webRequest.downloadHandler.data;

                    // The initial 100x100 size is temporary; LoadImage resizes the texture to the
                    // decoded image.
                    Texture2D texture = new Texture2D(100, 100);
                    texture.LoadImage(data);
                    // The sprite covers the whole texture with its pivot at the centre.
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    imgTest.sprite = sprite;
                }
                catch (Exception e)
                {
                    // Decode or sprite errors are logged instead of ending the coroutine with an
                    // exception.
                    Debugger.LogException(e);
                }
            }
        }
    }
}
