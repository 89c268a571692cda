/*
 * Holds the start parameters as public static fields (ids, position, map keys, avatar skin, grade
 * values) that other classes read and that MSGoogleLogin overwrites after a login. Awake fills
 * defaults and any '&'-separated parameter string, then keeps one instance alive across scene
 * loads. Every static accessor goes through INSTANCE, so it needs that Awake to have run. The
 * shared BestHttpController is created lazily or injected. GotoNextLevel starts model downloads
 * and waits until SrvRequester_VisitSrvResourceEnd has counted enough finished resources before
 * loading the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MS;
using MS.SubSystem;

public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; the static getters dereference it, so calling them before any Awake
    /// throws a NullReferenceException.
    /// </summary>
    public static GameStart INSTANCE;

    #region Start Parameters


    /// <summary>
    /// Replaced in Awake by a random number, and again by the id from the login response.
    /// </summary>
    public static string CurrentSpaceId = "1";
    public static string CurrentUserId = "1";
    public static string SessionId = "1";
    public static string CurrentPlayerModelName = "DefaultAvatar_Male";
    public static string CustomeVisibleRange = "8";
    public static string CustomeDisposeRange = "8";
    /// <summary>
    /// Format is "latitude,longitude": the parameter parser puts the part before the comma into
    /// latitude and the part after it into longitude.
    /// </summary>
    public static string InitCoordinate = "40.701036223513285,-74.04574479515452";//default position
    public static string AvatarSkin = "";
    public static string DroneUrl = "http://10.0.0.36:8001/flying_drone.glb";
    public static string username = "Hello";
    public static string password = "Hello";
    public static string googleMapKey = "";
    /// <summary>
    /// Built at login by appending googleMapKey to a tile URL.
    /// </summary>
    public static string googleMapKeyUrl = "";
    public static string photonMeetingKey = "";
    public static string longitude = "";
    public static string latitude = "";
    public static string height = "";
    public static string rotat_y = "0";
    public static string GptKey = "";
    public static bool isAdmin = false;

    public static string skin = "";
    public static string skinType = "";
    /// <summary>
    /// These grade values stay null until MSGoogleLogin's grade callback fills them.
    /// </summary>
    public static string integral;
    public static string grade;
    public static string level;
    public static string exp;
    public static string propportion;
    public static string ComeInState = "person11";
    public static string AvatarUrl = "https://models.readyplayer.me/65e6e1042358d3c3bd864abf.glb";
    /// <summary>
    /// Filled from the login response's mirror field.
    /// </summary>
    public static string serverAddress;
    /// <summary>
    /// Chooses which map scene MSGoogleLogin loads after login.
    /// </summary>
    public static bool isMapbox = false;

    /// <summary>
    /// Static, so entries survive scene loads; every Awake appends the two ground names.
    /// </summary>
    public static List<string> GroundModelNames = new();

    /// <summary>
    /// 用于全局并行下载资源的HttpClient,防止重复创建HttpClient
    /// </summary>
    public static HttpClient HttpClientForDownload = new HttpClient();
    #endregion

    /// <summary>
    /// Created on first use by getNetworkingController, or replaced through SetNetWorkingInstance.
    /// </summary>
    BestHttpController networking;
    public Text InfoText = null;
    /// <summary>
    /// Counts finished server resources; compared with CustomSingleBuildings.Count to decide when
    /// every download is done.
    /// </summary>
    int downloadCount = 0;
    ServerResRequester srvRequester;
    public bool isTrue = false;
    /// <summary>
    /// Both bundles stay null until ReceiveAB and ReceiveCityPart store them; null means "not
    /// loaded yet" to the Is... checks.
    /// </summary>
    private AssetBundle abNetPlayer;
    private AssetBundle abCityPart;
    private GameObject PlayerDrone;

    void Awake()
    {
        // A random id stands in until the parameter string or the login supplies a real one.
        CurrentUserId = CommonFunction.GetRandomNumber(1, 1000).ToString();
     
        DroneUrl = "https://game-host.example:19528/game/flying_drone.glb";
     
        // Copied from the default before the parameter loop, so a coordinate read from the
        // parameters does not reach LocalINIReader here.
        LocalINIReader.CustomLatLng = InitCoordinate;



        string urlPara = "";
        Debugger.Log("urlPara=" + urlPara);
        // Items are matched by substring in the order below, and the first matching key wins. The
        // value is the text between the first and second '=', e.g. "SessionId=a=b" gives "a".
        if (!string.IsNullOrEmpty(urlPara))
        {
            string[] urlContent = urlPara.Split('&');
            foreach (string item in urlContent)
            {
                if (item.Contains("CurrentUserId"))
                {
                    if (item.Contains("="))
                    {
                        CurrentUserId = item.Split('=')[1];
                        Debugger.Log("CurrentUserId = " + CurrentUserId);
                    }
                }
                else if (item.Contains("SessionId"))
                {
                    if (item.Contains("="))
                    {
                        SessionId = item.Split('=')[1];
                        Debugger.Log("SessionId = ******");
                    }
                }
                else if (item.Contains("InitCoordinate"))
                {
                    if (item.Contains("="))
                    {
                        InitCoordinate = item.Split('=')[1];
                        Debugger.Log("InitCoordinate = " + InitCoordinate);
                        // "12.5,-3.25" gives latitude "12.5" and longitude "-3.25"; a value
                        // without a comma makes vs[1] throw.
                        string[] vs = InitCoordinate.Split(',');
                        latitude = vs[0];
                        longitude = vs[1];
                    }
                }
                else if (item.Contains("CurrrentPlayerModleName"))
                {
                    if (item.Contains("="))
                    {
                        // An empty value keeps the current model name, but AvatarSkin is still
                        // rebuilt below.
                        if (!string.IsNullOrEmpty(item.Split('=')[1]))
                        {
                            CurrentPlayerModelName = item.Split('=')[1];
                            Debugger.Log("CurrrentPlayerModleName = " + CurrentPlayerModelName);
                        }
                        // Uses CurrentUserId as set so far, e.g. "42;DefaultAvatar_Male"; an id
                        // that appears later in the string does not update this value.
                        AvatarSkin = CurrentUserId + ";" + CurrentPlayerModelName;
                    }
                }
                else if (item.Contains("username"))
                {
                    if (item.Contains("="))
                    {
                        username = item.Split('=')[1];
                        Debugger.Log("username = " + username);
                    }
                }
                else if (item.Contains("password"))
                {
                    if (item.Contains("="))
                    {
                        password = item.Split('=')[1];
                        Debugger.Log("password = ******");
                    }
                }
                else if (item.Contains("ComeInState"))
                {
                    if (item.Contains("="))
                    {
                        ComeInState = item.Split('=')[1];
                        Debugger.Log("ComeInState = " + ComeInState);
                    }
                }
            }
            if (InfoText != null)
            {
                Debugger.Log(InfoText.text);
            }
        }





        // Runs after the parameter block, so a duplicate instance has already reassigned the
        // static fields before its GameObject is destroyed.
        if (INSTANCE != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);
        }

        GroundModelNames.Add("00018-Countryside Slope");
        GroundModelNames.Add("00019-City Slope");




    }
    /// <summary>
    /// 得到系统唯一的一个网络连接对象
    /// </summary>
    /// <returns></returns>
    public static BestHttpController getNetworkingController()
    {
        // The first call creates the controller; later calls return the same object.
        if (INSTANCE.networking == null)
        {
            INSTANCE.networking = new BestHttpController();
        }
        return INSTANCE.networking;
    }
    /// <summary>
    /// 设置当前系统唯一的网络对象
    /// </summary>
    /// <param name="besttHttpController"></param>
    public static void SetNetWorkingInstance(BestHttpController besttHttpController)
    {
        // Later getNetworkingController calls return this object; passing null makes the next call
        // create a new one.
        INSTANCE.networking = besttHttpController;
    }
    /// <summary>
    /// 获取玩家AssetBundle
    /// </summary>
    /// <returns></returns>
    public static AssetBundle getPlayerAB()
    {
        if (INSTANCE.abNetPlayer == null)
        {
            return null;
        }
        return INSTANCE.abNetPlayer;
    }
    /// <summary>
    /// 得到城市部分的AB
    /// </summary>
    /// <returns></returns>
    public static AssetBundle getCityPartAB()
    {
        if (INSTANCE.abCityPart == null)
        {
            return null;
        }
        return INSTANCE.abCityPart;
    }
    /// <summary>
    /// 判断玩家和城市部分资源是否加载结束
    /// </summary>
    /// <returns></returns>
    public static bool IsGetABResourceDone()
    {
        // True only once both the player bundle and the city bundle have been stored.
        if (INSTANCE.abNetPlayer == null || INSTANCE.abCityPart == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 获取玩家无人机
    /// </summary>
    /// <returns></returns>
    public static GameObject getPlayerDrone()
    {
        if (INSTANCE.PlayerDrone == null)
        {
            return null;
        }
        return INSTANCE.PlayerDrone;
    }
    /// <summary>
    /// Appends each finished resource's message to InfoText when one is set.
    /// </summary>
    private void SrvRequester_VisitSrvResourceEnd(object sender, InformationEventArgs e)
    {
        if (InfoText != null)
        {
            InfoText.text += e.Information + "\r\n";
        }
        // GotoNextLevel waits on this count, whether or not InfoText is assigned.
        downloadCount++;
    }

    /// <summary>
    /// Hides by scaling to zero rather than deactivating, so this object's scripts and coroutines
    /// keep running while it is hidden.
    /// </summary>
    public void LoadJoinTexasHoldemPoker(bool isTrue = false)
    {
        if (isTrue == false)
        {
            transform.localScale = Vector3.zero;
        }

        else
        {
            transform.localScale = Vector3.one;
        }

    }


    void Start()
    {

        return;
    }
    private void ReceiveAB(AssetBundle ab)
    {
        abNetPlayer = ab;
    }
    private void ReceiveCityPart(AssetBundle ab)
    {
        abCityPart = ab;
    }

    bool IsGetCustomBuildingList()
    {
        if (ServerResProcesser.CustomSingleBuildings.Count == 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// With 3 custom buildings this turns true after the third finish event; with none it is true
    /// at once.
    /// </summary>
    bool IsAllCustomBuildingDone()
    {
        if (downloadCount < ServerResProcesser.CustomSingleBuildings.Count)
        {
            return false;
        }
        return true;
    }
    public bool IsPlayerABDone()
    {
        if (abNetPlayer == null)
        {
            return false;
        }
        return true;
    }

    public bool IsABResourceDone()
    {
        if (abCityPart == null)
        {
            return false;
        }
        return true;
    }
    bool IsPlayerPlayerDroneDone()
    {
        if (PlayerDrone == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Waits for the building list when no models are known, starts one download per model without
    /// bytes, waits for the finish count, pauses 2 s, then loads "ZoomMap".
    /// </summary>
    IEnumerator GotoNextLevel()
    {
        if (ServerResProcesser.CustomModles.data == null)
        {
            yield return new WaitUntil(IsGetCustomBuildingList);
        }


        // Cleared before the downloads start.
        MathCalc.IsResRequestFinish = false;
        foreach (CustomModle csb in ServerResProcesser.CustomModles.data)
        {
            if (csb.GltfBytes == null)
            {
                // Each download runs as its own coroutine, so they proceed in parallel. The
                // foreach variable is fresh per iteration, so each callback writes into its own
                // model.
                StartCoroutine(srvRequester.LoadModelGltf(csb, (CustomModle value) =>
                {
                    csb.GltfBytes = value.GltfBytes;
                }));//开启新的下载线程
            }
        }
        yield return new WaitUntil(IsAllCustomBuildingDone);
        yield return new WaitForSeconds(2);
        SceneMgr.Ins.LoadScene("ZoomMap");
    }

    /// <summary>
    /// Waits 2 s, opens the loading UI, waits another 2 s, then loads PlayerMaps.
    /// </summary>
    IEnumerator NextLevelAfterWait()
    {
        yield return new WaitForSeconds(2);
        MS.UIMgr.Ins.Open2DUI(UIType.UILoading, null);
        LocalData.isLoading = true;
        yield return new WaitForSeconds(2);
        // Skips the load when PlayerMaps is already the current scene.
        if (SceneMgr.Ins.GetCurrSceneName() != "PlayerMaps")
        {
            SceneManager.LoadScene("PlayerMaps");
        }

        if (InfoText != null)
        {
            InfoText.text += "Welcome...\r\n";
        }
    }



    void Update()
    {

    }








}
