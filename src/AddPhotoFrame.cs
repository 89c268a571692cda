/*
 * Places user-chosen pictures as photo-frame objects in the scene at the player's location and
 * keeps their placement in step with a server. A button click records the player's transform and
 * geographic coordinate, then sends a GET check request to the image service. A status of 200
 * opens a native file dialog, creates a frame, loads the chosen file into it and uploads the
 * frame's transform. The reply's metadata is copied into the static ImageConstants fields. A
 * web-page callback can also fetch image records, match them against ServerResProcesser's cached
 * list and rebuild frames from their bytes. The SetAddImgBtnActive event disables the add button
 * when a click starts and enables it again after a failed request, a parsed check reply or a
 * finished save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using Mapbox.Json.Linq;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using YooAsset;
public partial class AddPhotoFrame : MonoBehaviour
{
    public Button button;//电脑端添加按钮

    public GameObject m_prefabOfPhotoFrame; //预设体引用

    /// <summary>
    /// The frame created by InstantiatePhotoFrame for the current upload. SavePhotoFrame reads its
    /// transform and renames it, and moveAndRotate moves it.
    /// </summary>
    private GameObject m_ObjPrefab; //预设体复制体引用
  
    private GameObject m_selectCube;    //未确认添加的相框预制体
    /// <summary>
    /// Set to true by InstantiatePhotoFrame once a new frame exists.
    /// </summary>
    private bool isUpdate = false;   //是否可以移动物体

    /// <summary>
    /// Filled lazily in Update from SwitchPlayer.Ins when the inspector leaves it empty. OnClick,
    /// GetCoordinate and InstantiatePhotoFrame all read the player's transform through it.
    /// </summary>
    public SwitchPlayer switchPlayer;   //主角
    public Text text;//显示经纬度
    public ScrollRect rect;
    /// <summary>
    /// Shows server or coordinate errors through UpdateInfo, and Start clears it.
    /// </summary>
    public Text warnDialogTxt;  //无法添加提示栏
    public static void ClickSelectFileBtn()
    {
    }
    void Start()
    {
        warnDialogTxt.text = "";
    }
    /// <summary>
    /// Holds the "id|userId|" prefix built from the upload reply in SavePhotoFrame.
    /// </summary>
    private string imageTempName;   //临时保存的图片名称
    /// <summary>
    /// Movement rate in units per second for the A/S/D/F/G/H keys in moveAndRotate.
    /// </summary>
    private float speed = 3.0f;
    /// <summary>
    /// Checked every frame, so a player that spawns after this component still gets picked up.
    /// </summary>
    void Update()
    {
        if (switchPlayer == null)
        {
            switchPlayer = SwitchPlayer.Ins;
        }
    }
    /// <summary>
    /// Awake runs before Start, so the click handler is registered before the first frame.
    /// </summary>
    void Awake()
    {
        UGUIEventListener.Get(button.gameObject).onClick = OnClick;
    }

    /// <summary>
    /// Entry point of the add-image flow, wired to the button in Awake.
    /// </summary>
    void OnClick(GameObject obj)
    {
        var player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        AudioMgr.Ins.PlayClickAudio("Click", false);
        // Adding is only allowed when the local player is not flying, the current scene is
        // "GROUND" and no car controller is attached.
        if (player.currPlayerState != "Fly" && LocalData.currSceneName == "GROUND" && player.rCCP_CarController==null)
        {
            Debugger.Log("AddPhotoFrame OnClick start !");
            // Disables the add button while the request is in flight. IeGetRequest or
            // ParseWebResult enable it again.
            EventMgr.Ins.ExecuteEvent(EventTypes.SetAddImgBtnActive, false);
            // Transform values are formatted as "(x ,y ,z)". SetImage strips the parentheses and
            // splits on commas to read this format back.
            string position = "(" + (switchPlayer.gameObject.transform.position.x) + " ," + (switchPlayer.gameObject.transform.position.y) + " ," + (switchPlayer.gameObject.transform.position.z) + ")";
            string rotation = "(" + (switchPlayer.gameObject.transform.localEulerAngles.x) + " ," + (switchPlayer.gameObject.transform.localEulerAngles.y) + " ," + (switchPlayer.gameObject.transform.localEulerAngles.z) + ")";
            string localScale = "(" + (switchPlayer.transform.localScale.x) + " ," + (switchPlayer.transform.localScale.y) + " ," + (switchPlayer.transform.localScale.z) + ")";
            ImageConstants.position = position;
            ImageConstants.rotation = rotation;
            ImageConstants.localScale = localScale;
           
            try
            {
                Debugger.Log("AddPhotoFrame GetCoordinate !");
                string coordinate = GetCoordinate();//经纬度

                if (coordinate.Equals("error"))
                {
                    Debugger.Log("Add image GetCoordinate error !");
                    return;
                }


                //上传图片
                string imgInfoJsonParam = "userId=" + GameStart.CurrentUserId.Replace("u","") + "&sessionId=" + GameStart.SessionId + "&coordinate=" + coordinate + "&outdoor=false";
                string method = ImageConstants.serviceUrl + "/api/v1/upload/image/check";
                Debugger.Log("AddPhotoFrame  ! url：" + method + " jsonParam:" + imgInfoJsonParam);
                // The check request is a plain GET with query parameters, and the user id loses
                // every "u". For example, "u42" becomes
                // "userId=42&sessionId=...&coordinate=lng,lat&outdoor=false". Any exception in
                // this block is swallowed, so a failed click only leaves log output.
                string sendData = "" + method + "" + "?" + "" + imgInfoJsonParam + "";
                checkImage(sendData);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Starts the coroutine and returns at once. The reply reaches ParseWebResult on a later frame.
    /// </summary>
    public void checkImage(string url)
    {
        StartCoroutine(IeGetRequest(url, ParseWebResult));
        Debugger.Log("AddPhotoFrame checkImage  !jsonParam:" + url);
    }
    /// <summary>
    /// Coroutine that sends a GET request with a buffered download handler and passes the response
    /// body to callback on success.
    /// </summary>
    private IEnumerator IeGetRequest(string url, Action<string> callback)
    {
        Debugger.Log("AddPhotoFrame IeGetRequest  !url:" + url);
        using (var request = new UnityWebRequest(url, "GET"))
        {
            // WebRequestCertHandle is assigned as the certificate handler for this request.
            WebRequestCertHandle certHandle = new WebRequestCertHandle();
            request.certificateHandler = certHandle;
            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            request.SetRequestHeader("Access-Control-Max-Age", "3600");
            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
            DownloadHandler downloadHandler = new DownloadHandlerBuffer();
            request.downloadHandler = downloadHandler;
            // Suspends the coroutine until the request completes. Because of the using block, the
            // request is disposed only after the callback below has run.
            yield return request.SendWebRequest();
            // Connection, protocol and HTTP errors all end here. The callback is skipped and the
            // button is enabled again.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(request.error);
                EventMgr.Ins.ExecuteEvent(EventTypes.SetAddImgBtnActive, true);
            }
            else
            {
                Debugger.Log("AddPhotoFrame IeGetRequest  !jsonParam:" + request.downloadHandler.text);
                callback(request.downloadHandler.text);
            }
        }
    }
    /// <summary>
    /// Reads the check reply, which must be a JSON object with "status" and "message" fields. On
    /// "200" it opens the file dialog through loadFolder. Otherwise the message is shown only for
    /// statuses 2001, 5006 and 5011, and every other status is just logged.
    /// </summary>
    void ParseWebResult(string resultText)
    {
        Debugger.Log("Result of web request: " + resultText);
        try
        {
            string result = resultText;
            Debugger.Log("checkImage result !result:" + result);
            JObject obj = JObject.Parse(result);
            if (obj != null)
            {
                string message = "";
                // The status is compared as text, so a numeric 200 and a string "200" both match
                // after ToString.
                String status = obj["status"].ToString();//获取id                
                message = obj["message"].ToString();
                if (status.Equals("200"))
                { 
                    // loadFolder blocks until the file dialog closes and any upload finishes. So
                    // the button is enabled again below only after the whole add flow ends.
                    loadFolder();
                    Debugger.Log("checkImage result !result:" + result);

                }
                else
                {
                    
                    if (status.Equals("2001"))
                    {
                        UpdateInfo(message);
                    }
                    if (status.Equals("5006"))
                    {
                        UpdateInfo(message);
                    }
                    if (status.Equals("5011"))
                    {
                        UpdateInfo(message);
                    }
                    Debugger.Log("Add image checkImage is  error !error:" + message);
                }
                Debugger.Log("Add image end !");
                EventMgr.Ins.ExecuteEvent(EventTypes.SetAddImgBtnActive, true);
            }
        }
        catch
        {
            Debugger.LogError("error");
        }
    }
    /// <summary>
    /// Collects user, session, coordinates and the player's transform into one '|'-separated
    /// string.
    /// </summary>
    private void InstantiateWebglPhotoFrame()
    {
        string userId = GameStart.CurrentUserId;
        string sessionId = GameStart.SessionId;
        string lng = ImageConstants.lng;
        string lat = ImageConstants.lat;
        string position = "(" + (switchPlayer.gameObject.transform.position.x) + " ," + (switchPlayer.gameObject.transform.position.y) + " ," + (switchPlayer.gameObject.transform.position.z) + ")";
        string rotation = "(" + (switchPlayer.gameObject.transform.localEulerAngles.x) + " ," + (switchPlayer.gameObject.transform.localEulerAngles.y) + " ," + (switchPlayer.gameObject.transform.localEulerAngles.z) + ")";
        string localScale = "(" + (switchPlayer.transform.localScale.x) + " ," + (switchPlayer.transform.localScale.y) + " ," + (switchPlayer.transform.localScale.z) + ")";
        string outdoor = "false";
        string jsonParam = userId + "|" + sessionId + "|" + lng + "|" + lat + "|" + position + "|" + rotation + "|" + localScale + "|" + outdoor + "";
    }
    //供web端调用的方法（回传相册）传回值窗口关闭调用
    public void JSCallUnityWebgValue(string json)
    {
        // Receives the page's callback. The json argument is only logged, and the images are
        // re-queried through getCurrentImage using the current user, session and coordinate.
        try
        {
            Debugger.Log("JSCallUnityWebgl json" + json);
            // GetCoordinate runs here as a side effect, refreshing ImageConstants.lat and lng
            // before they are appended.
            string jsonParam = "{'userId':" + GameStart.CurrentUserId + " ,'sessionId':" + GameStart.SessionId + ", coordinate = '" + GetCoordinate() + "', 'x=':" + ImageConstants.lng + "'x1=':" + ImageConstants.lng + "'y=':" + ImageConstants.lat + "'y1=':" + ImageConstants.lat + "}";
            Debugger.Log("JSCallUnityWebgl jsonParam" + jsonParam);
            // The call is synchronous, so this frame waits for the service reply.
            string result = new WebServiceApplication().getCurrentImage(jsonParam);
            Debugger.Log("JSCallUnityWebgl getCurrentImage end !result:" + jsonParam);
            try
            {
                JObject obj = JObject.Parse(result);

                if (obj != null)
                {
                    // The reply's "data" field is deserialized with Unity's JsonUtility into a
                    // CustomImagesCollection. Any parse failure is swallowed by the inner catch,
                    // and no frames are created.
                    foreach (var cm in JsonUtility.FromJson<CustomImagesCollection>(obj["data"].ToString()).data)
                    {
                        // Each returned record is matched back to the cached list by both id and
                        // imageName. If there is no match, Find returns null and that record is
                        // skipped.
                        CustomImage csb = ServerResProcesser.CustomImages.data.Find(delegate (CustomImage modle)
                        {
                            return modle.id == cm.id && modle.imageName == cm.imageName;

                        });
                        if (csb != null)
                        {
                            SetImage(csb);
                        }
                    }
                }
             
            }
            catch
            {
            }

        }
        catch (Exception e)
        {
            Debugger.Log("JSCallUnityWebgl  error !" + e);
        }

    }

    /// <summary>
    ///  自定义图片保存到本地
    /// </summary>
    private void SetImage(CustomImage csb)
    {
        // Builds a frame from a cached CustomImage. Nothing is created when ImageBytes is null.
        // Each transform field is parsed in its own try block, so one malformed field keeps the
        // prefab's default for that value only.
        Debugger.Log(" SetImage start ! ");
        GameObject go = null;//实体 
        if (csb.ImageBytes != null)
        {
            Debugger.Log(" SetImage Instantiate ! ");
            go = GameObject.Instantiate<GameObject>(m_prefabOfPhotoFrame);
            if (go != null)
            {
                Debugger.Log(" SetImage get  image info ! ");
                // Stored values look like "(x ,y ,z)". After the parentheses are removed,
                // Split(',') yields "x ", " y ", " z", and float.Parse accepts the surrounding
                // spaces.
                string position = csb.position;
                position = position.Replace("(", "");
                position = position.Replace(")", "");
                string rotation = csb.rotation;
                rotation = rotation.Replace("(", "");
                rotation = rotation.Replace(")", "");
                string scale = csb.scale;
                scale = scale.Replace("(", "");
                scale = scale.Replace(")", "");
                string lat = csb.lat;
                string lng = csb.lng;
                string imageName = csb.imageName;
                byte[] imageBytes = csb.ImageBytes;
                Debugger.Log(" SetImage get  image info ! position:" + position + "  rotation:" + rotation + "  scale:" + scale + "  imageName:" + imageName + "  lat:" + lat + "  lng:" + lng);

                Debugger.Log(" SetImage SetParent ! ");
                go.transform.SetParent(transform);
                try
                {
                    Debugger.Log(" SetImage  set  transform.localScale ! ");
                    string[] strArr = scale.Split(',');
                    // The depth axis is fixed at 0.01 and only the stored y and z scales are used.
                    // For example, "(0.01 ,1.43 ,1.64)" gives (0.01, 1.43, 1.64).
                    go.transform.localScale = new Vector3(0.01f, float.Parse(strArr[1]), float.Parse(strArr[2]));
                }
                catch (Exception e)
                {
                    Debugger.Log(" SetImage  set  scale  is error! error:" + e.ToString());
                }

                // The name joins imageName, lat and lng with no separator.
                go.name = "customImage" + csb.imageName + csb.lat + csb.lng;
                try
                {
                    string textureDir = Application.dataPath + "\\Resources\\Textures\\";
                    string assetPath = textureDir + imageName;
                    // Resolves the target path and rejects any imageName that leaves the Textures
                    // folder. For example, "..\\x.png" throws, the catch logs it, and no texture
                    // is written or shown.
                    if (!Path.GetFullPath(assetPath).StartsWith(Path.GetFullPath(textureDir), StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ArgumentException("Invalid image name: " + imageName);
                    }
                    File.WriteAllBytes(assetPath, imageBytes);
                    //加载图片并设置显示
                    Texture2D texture = new Texture2D(0, 0);
                    // LoadImage resizes the 0×0 texture to the decoded image's size.
                    texture.LoadImage(imageBytes);
                    go.gameObject.GetComponent<MeshRenderer>().material.mainTexture = texture;
                }
                catch (Exception e)
                {
                    Debugger.Log(" SetImage is error! error:" + e.ToString());
                }
                //对图片加入到Unity世界的经纬度中的处理
                Debugger.Log("SetImage new Vector2 !");
                Vector2 point = new Vector2((float)csb.LatLng.x, (float)csb.LatLng.y);
                Debugger.Log("custom image position:" + point.ToString());

                Debugger.Log("SetImage new Vector3 !");
                // The Mapbox extension converts the stored latitude/longitude into a position
                // relative to the map centre and scale in MathCalc. That gives x and z, and the
                // height is replaced further down.
                Vector3 go_position = point.AsUnityPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                go.transform.localPosition = go_position;

                try
                {
                    Debugger.Log(" SetImage  set transform.rotation ! ");
                    string[] strArr = rotation.Split(',');
                    Debugger.Log(" SetImage get  image info ! rotation  x:" + strArr[0] + " z:" + strArr[1] + " y:" + strArr[2]);
                    // The Euler angles are applied in world space through transform.rotation, not
                    // localRotation.
                    go.transform.rotation = Quaternion.Euler(float.Parse(strArr[0]), float.Parse(strArr[1]), float.Parse(strArr[2]));
                }
                catch (Exception e)
                {
                    Debugger.Log(" SetImage  set  rotation  is error! error:" + e.ToString());
                }
                try
                {
                    Debugger.Log(" SetImage  set transform.rotation ! ");
                    string[] strArr = position.Split(',');
                    Debugger.Log(" SetImage get  image info ! position  x:" + strArr[0] + " z:" + strArr[1] + " y:" + strArr[2] + " go.transform.localPosition.z:" + go.transform.localPosition.z + " go.transform.localPosition.y:" + go.transform.localPosition.y);

                    // Only the stored position's second component is used, as height relative to
                    // this object's world y. For example, stored y 1.2 with this transform at y
                    // 0.2 gives local y 1.0.
                    float z = float.Parse(strArr[1]) - transform.position.y;
                    go.transform.localPosition = new Vector3(go.transform.localPosition.x, z, go.transform.localPosition.z);
                }
                catch (Exception e)
                {
                    Debugger.Log(" SetImage  set  rotation  is error! error:" + e.ToString());
                }
            }
        }
        else
        {
            Debugger.Log("SetImage image is not downloaded.");
        }
        Debugger.Log(" SetImage end  ! ");

    }

    public delegate void GetDate(string data);
   
    /// <summary>
    /// Opens the native open-file dialog through WindowDll with an OpenFileName structure. Only
    /// when a file is chosen does it create the frame, load the file and upload.
    /// InstantiatePhotoFrame must run before SavePhotoFrame, because SavePhotoFrame reads
    /// m_ObjPrefab's transform.
    /// </summary>
    private void loadFolder()
    {
        Debugger.Log(" loadFolder !");
        try
        {
            //创建OpenFileName类的实例
            OpenFileName ofn = new OpenFileName();
            //设置OpenFileName类的参数
            //结构体大小
            ofn.structSize = Marshal.SizeOf(ofn);
            //过滤器，决定了将会选中哪些文件。
            ofn.filter = "图片文件(*.jpg*.png*.jpeg*.glb)\0*.jpg;*.png;*.jpeg;*.glb" ;
            //表示在窗口中绘出初始文件
            ofn.file = new string(new char[256]);
            //表示选择文件窗口中 maxFile文件的text控制的宽度
            ofn.maxFile = ofn.file.Length;
            //设置文件名
            ofn.fileTitle = new string(new char[64]);
            //与maxFile意义类似，只不过不包含他的长度
            ofn.maxFileTitle = ofn.fileTitle.Length;
            string temp = ConstDef.DownloadTempFilePath;
            // Forward slashes in the download temp path are turned into backslashes before being
            // used as the dialog's start folder.
            temp = temp.Replace('/', '\\');
            //初始化窗口vs目录
            ofn.initialDir = temp;
            //选择窗口的title
            ofn.title = "Open Project";
            ofn.defExt = "JPG";
            ofn.flags = 530952;

            // The dialog writes the chosen full path into ofn.file, whose 256-character buffer
            // size is given by maxFile.
            bool choose = WindowDll.GetOpenFileName(ofn);
            //输出选择的文件名（完整路径加文件名）
            if (choose == true)
            {
                Debugger.Log("Selected file with full path: " + ofn.file);

                InstantiatePhotoFrame();
                LoadByIo(ofn.file);
                SavePhotoFrame();
            }

        }
        catch (Exception e)
        {
            Debugger.Log(" get image error ! error:" + e.ToString());
        }
    }
    //用double保存的长度限制
    private double getMaxDate(double maxLengths)
    {
        // Returns 10 raised to (maxLengths - 1). For example, 3 gives 100, and any value of 1 or
        // less returns 1.
        double date = 1;
        for (int i = 0; i < maxLengths - 1; i++)
        {
            date = date * 10;
        }
        Debugger.Log(" date:" + date);
        return date;
    }
    /// <summary>
    /// Uploads the current frame's world position, local Euler angles and scale with the user,
    /// session and coordinate fields through WebServiceApplication.UploadImage. It then copies the
    /// returned record into ImageConstants. The add button is enabled again at the end, whether or
    /// not the upload succeeded.
    /// </summary>
    private void SavePhotoFrame()//单机版  保存图片
    {
        Debugger.Log("SavePhotoFrame  start  !");
        try
        {
            string imageUrl = ImageConstants.imageUrl;
            Debugger.Log("SavePhotoFrame  get   position rotation  localScale!");
            string position = "(" + (m_ObjPrefab.gameObject.transform.position.x) + " ," + (m_ObjPrefab.gameObject.transform.position.y) + " ," + (m_ObjPrefab.gameObject.transform.position.z) + ")";
            string rotation = "(" + (m_ObjPrefab.gameObject.transform.localEulerAngles.x) + " ," + (m_ObjPrefab.gameObject.transform.localEulerAngles.y) + " ," + (m_ObjPrefab.gameObject.transform.localEulerAngles.z) + ")";
            string localScale = "(" + (m_ObjPrefab.transform.localScale.x) + " ," + (m_ObjPrefab.transform.localScale.y) + " ," + (m_ObjPrefab.transform.localScale.z) + ")";
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("userId", GameStart.CurrentUserId);
            nvc.Add("sessionId", GameStart.SessionId);
            // The "lat" field is sent ImageConstants.lng and the "lng" field is sent
            // ImageConstants.lat.
            nvc.Add("lat", ImageConstants.lng);
            nvc.Add("lng", ImageConstants.lat);
            nvc.Add("position", position);
            nvc.Add("rotation", rotation);
            nvc.Add("scale", localScale);
            nvc.Add("outdoor", "false");
            Debugger.Log("userId:" + GameStart.CurrentUserId);
            Debugger.Log("SessionId:" + GameStart.SessionId);
            Debugger.Log("lng:" + ImageConstants.lng);
            Debugger.Log("lat:" + ImageConstants.lat);
            Debugger.Log("position:" + position);
            Debugger.Log("position:" + position);
            Debugger.Log("scale:" + localScale);
            Debugger.Log("imageUrl=============" + imageUrl);
            WebServiceApplication web = new WebServiceApplication();
            // UploadImage is synchronous and returns the reply text. Its "data" field holds a
            // second JSON document, which is parsed again below.
            JObject obj = JObject.Parse(web.UploadImage(imageUrl, nvc));
            Debugger.Log("AddPhotoFrame SaveAndUpPhotoFrame jsonObj:"+obj);
            if (obj != null)
            {

                string dataValue = obj["data"].ToString();//获取id
                Debugger.Log("SaveAndUpPhotoFrame dataValue:" + dataValue);
                string status = obj["status"].ToString();
                Debugger.Log("SaveAndUpPhotoFrame status:" + status);

                JObject imgJson = JObject.Parse(dataValue);
                if (imgJson != null)
                {
                    imageTempName = "";
                    try
                    {
                        string id = imgJson["id"].ToString();
                        ImageConstants.imageId = id;
                        Debugger.Log("SaveAndUpPhotoFrame imageId:" + id);
                        string imageName = imgJson["imageName"].ToString();
                        ImageConstants.imageName = imageName;
                        Debugger.Log("SaveAndUpPhotoFrame imageName:" + imageName);
                        string userId = imgJson["userId"].ToString();
                        ImageConstants.imageUserId = userId;
                        Debugger.Log("SaveAndUpPhotoFrame userId:" + userId);
                        ImageConstants.imagelat = imgJson["lat"].ToString();
                        ImageConstants.imagelng = imgJson["lng"].ToString();
                        ImageConstants.imageposition = imgJson["position"].ToString();
                        ImageConstants.imagerotation = imgJson["rotation"].ToString();
                        ImageConstants.imagelocalScale = imgJson["scale"].ToString();
                        // Clears ImageConstants.imageUrl after a parsed reply, so the next save
                        // starts with an empty URL unless it is set again elsewhere.
                        ImageConstants.imageUrl = "";
                        // For example, id "7" and userId "3" on a frame named "1700000000000"
                        // rename it to "7|3|1700000000000".
                        imageTempName = id + "|" + userId + "|";
                        m_ObjPrefab.name = imageTempName + m_ObjPrefab.name;
                        ImageConstants.fullName = imageTempName + m_ObjPrefab.name;
                    }
                    catch (Exception e)
                    {
                        Debugger.Log("SaveAndUpPhotoFrame  doIjsonError error ! error:" + e.ToString());
                    }


                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("SaveAndUpPhotoFrame  error ! error:" + e.ToString());
        }
        Debugger.Log("SaveAndUpPhotoFrame  end !");
        EventMgr.Ins.ExecuteEvent(EventTypes.SetAddImgBtnActive, true);
    }

    //更新提示信息
    private void UpdateInfo(string errorInfo)
    {
        // Failures such as a missing text component are caught and only logged.
        Debugger.Log("WarnDialog errorInfo ! errorInfo:" + errorInfo);

        try
        {
            warnDialogTxt.text = errorInfo;
        }
        catch (Exception e)
        {
            Debugger.Log("UpdateInfo is  error !error:" + e.ToString());
        }
    }
   
    //获取经纬度
    private string GetCoordinate()
    {
        // Converts the player's local x and z into a geographic position and returns it as "x,y"
        // of the result. Both parts are also cached in ImageConstants.lng and lat. On an exception
        // it returns a readable warning, which is also shown in the dialog.
        string message = "";
        try
        {
            // The map centre and scale in MathCalc must already be set for the conversion to match
            // the scene.
            Vector2d lat_lng = new Vector2(switchPlayer.transPerson.localPosition.x, switchPlayer.transPerson.localPosition.z).GetGeoPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
            string lng = "" + lat_lng.x;
            string lat = "" + lat_lng.y;
            ImageConstants.lat = "" + lat;
            ImageConstants.lng = "" + lng;
            message = lng + "," + lat;
           
        }
        catch (Exception e)
        {
            Debugger.Log("GetCoordinate  error!  error: " + e.ToString());
            message = " fly  is not  add image";
            this.UpdateInfo(message);
        }
        Debugger.Log("GetCoordinate  coordinate : " + message);
        return message;
    }
    /// <summary>
    /// Re-uploads the frame after every key-driven change.
    /// </summary>
    private void moveAndRotateEndSava()
    {
        SavePhotoFrame();
    }
    /// <summary>
    /// Logs the frame's transform and fills a NameValueCollection with fixed literal values.
    /// </summary>
    private void SaveAndUpPhotoFrame()//同步
    {
        Debugger.Log("SaveAndUpPhotoFrame  start  !");
        try
        {
            string imageUrl = ImageConstants.imageUrl;
            Debugger.Log("imageUrl ：" + imageUrl);
            Debugger.Log(".position：" + m_ObjPrefab.gameObject.transform.position);
            Debugger.Log("方块的本地角度transform.eulerAngles：" + m_ObjPrefab.gameObject.transform.localEulerAngles);
            Debugger.Log(".localScale：(" + (m_ObjPrefab.transform.localScale.x) + " ," + (m_ObjPrefab.transform.localScale.y) + " ," + (m_ObjPrefab.transform.localScale.z) + ")");
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("userId", "1000");
            nvc.Add("sessionId", "100");
            nvc.Add("lng", "116.397026");
            nvc.Add("lat", "39.918058");
            nvc.Add("position", "(-3.0, 1.2, -4.6)");
            nvc.Add("localEulerAngles", "(339.1, 254.3, 18.1)");
            nvc.Add("localScale", "(0.01,1.43.1.64)");
            nvc.Add("outdoor", "false");
        }
        catch (Exception e)
        {
            Debugger.Log("SaveAndUpPhotoFrame  error ! error:" + e.ToString());
        }
        Debugger.Log("SaveAndUpPhotoFrame  end !");
    }

    /// <summary>
    /// Edits the current frame while keys are held. Q/W roll about local z, E/R yaw about local y
    /// and T/Y pitch about local x at 25 degrees per second. A/S, D/F and G/H move the frame along
    /// local y, z and x at speed units per second. Each active key calls SavePhotoFrame, so a held
    /// key uploads once per frame per key.
    /// </summary>
    private void moveAndRotate()
    {

        if (m_ObjPrefab)
        {
            GameObject obj = m_ObjPrefab;

            //旋转相框
            if (Input.GetKey(KeyCode.Q) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.Q  !");
                // The change is scaled by frame time. At 60 fps (deltaTime ≈ 0.0167) this turns
                // the frame about 0.42 degrees per frame.
                obj.transform.Rotate(0, 0, -25 * Time.deltaTime, Space.Self);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.W) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.W  !");
                obj.transform.Rotate(0, 0, 25 * Time.deltaTime, Space.Self);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.E) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.E  !");
                obj.transform.Rotate(0, -25 * Time.deltaTime, 0, Space.Self);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.R) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.R  !");
                obj.transform.Rotate(0, 25 * Time.deltaTime, 0, Space.Self);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.T) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.T  !");
                obj.transform.Rotate(-25 * Time.deltaTime, 0, 0, Space.Self);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.Y) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.Y  !");
                obj.transform.Rotate(25 * Time.deltaTime, 0, 0, Space.Self);
                moveAndRotateEndSava();
            }

            //移动相框
            if (Input.GetKey(KeyCode.A) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.A  !");
                // At speed 3 and 60 fps, holding A lowers the frame about 0.05 units per frame.
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - Time.deltaTime * speed, obj.transform.localPosition.z);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.S) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.S  !");
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + Time.deltaTime * speed, obj.transform.localPosition.z);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.D) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.D  !");
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z - Time.deltaTime * speed);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.F) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.F  !");
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z + Time.deltaTime * speed);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.G) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.G  !");
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x - Time.deltaTime * speed, obj.transform.localPosition.y, obj.transform.localPosition.z);
                moveAndRotateEndSava();
            }
            if (Input.GetKey(KeyCode.H) && !string.IsNullOrEmpty(obj.ToString()))
            {
                Debugger.Log("GetKey KeyCode.H  !");
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + Time.deltaTime * speed, obj.transform.localPosition.y, obj.transform.localPosition.z);
                moveAndRotateEndSava();
            }

        }
    }

    /// <summary>
    /// Milliseconds since the Unix epoch in UTC, as text. For example, 1.5 seconds after the epoch
    /// gives "1500". It is used as the new frame's initial name.
    /// </summary>
    private string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
    }

    /// <summary>
    /// 添加图片相框
    /// </summary>
    private void InstantiatePhotoFrame()//实例化相框(本地图片上传)
    {
        
        // Creates the frame without a parent, using the player's local position as a world
        // position: one unit toward -x and half a unit higher. It then faces the frame to a yaw of
        // 270 degrees, and failures are only logged.
        try
        {
            Debugger.Log("InstantiateImage start ！ ");
            //添加精灵相框
            Debugger.Log("InstantiateImage  ！ " + switchPlayer.transPerson.localPosition.x + " " + switchPlayer.transPerson.localPosition.z);
            Debugger.Log("InstantiateImage  ！ X" + switchPlayer.transPerson.localPosition.x + "  Y:" + switchPlayer.transPerson.localPosition.y + 0.5f + "  Z:" + switchPlayer.transPerson.localPosition.z);
            m_ObjPrefab = Instantiate<GameObject>(m_prefabOfPhotoFrame, new Vector3(switchPlayer.transPerson.localPosition.x  - 1, switchPlayer.transPerson.localPosition.y + 0.5f, switchPlayer.transPerson.localPosition.z), Quaternion.identity);
            m_ObjPrefab.name = GetTimeStamp();
            m_ObjPrefab.transform.rotation = Quaternion.Euler(0, 270, 0);
            // Marks that a new frame is ready for placement.
            isUpdate = true;
            Debugger.Log("InstantiateImage end ！ ");
        }
        catch(Exception e)
        {
            Debugger.Log("InstantiatePhotoFrame error  ！ errror:" + e.ToString());
        }
       
    }



}
