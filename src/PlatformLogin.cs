/*
 * Runs the account login panel and its network login. Awake wires the buttons and restores saved
 * credentials, and OnEnable re-enables the controls; in visitor mode OnEnable fills in a
 * persistent guest identity and logs in at once. Login checks the fields, posts them as JSON with
 * a blocking request, and sorts the reply by substring matches on status codes. On success it
 * copies the reply into the static GameStart and GameInfoManager fields and starts a coroutine
 * that changes scene. Start and Update add Tab focus cycling over the panel's inputs, and Enter
 * starts a login while the button is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Assets.WellaRo.Timer;
using BestHTTP.JSON.LitJson;
using MS;
using Newtonsoft.Json;
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#region 大世界登陆游戏脚本
/// <summary>
/// 登陆游戏脚本
/// </summary>
public class PlatformLogin : MonoBehaviour
{
    #region Login
    //GameObject about
    public Button btnReturn;  // 返回上级菜单
    public InputField inputUserName; //账户编辑框
    public InputField inputPassword;  //密碼編輯框
    public Button LoginBtn;       //登陸按鈕
    public Button Login_HostBtn;     //主辦單位登陸按鈕

    public Text errorInfoText;   //錯誤信息編輯框

    /// <summary>
    /// Captured from EventSystem.current in Start and read every frame in Update, so Update relies
    /// on Start having run first, as Unity guarantees.
    /// </summary>
    private EventSystem system;
    /// <summary>
    /// Maps focus order to the children of this panel's second child. Keys run from 0 to Count-1
    /// with no gaps, which the Tab wrap-around in Update relies on.
    /// </summary>
    private Dictionary<int, GameObject> dicObj;
    /// <summary>
    /// Ring position of the last Tab move. It is kept between key presses and reused when the
    /// focused object is not in the ring.
    /// </summary>
    private int index;

    /// <summary>
    /// Created with 1000 and started in Start.
    /// </summary>
    private TimerThread timer;
    /// <summary>
    /// Set by Login from the server reply. It decides whether the reply is parsed and applied.
    /// </summary>
    public bool isLoginSuccess;
    #endregion

    #region system
    /// <summary>
    /// 关联按钮事件
    /// </summary>
    public void Awake()
    {
        // Stores the selection panel's name under the child-window key, shows that panel and hides
        // this one. OnEnable writes this class's name to the same key, so the key follows
        // whichever of the two panels was shown last.
        btnReturn.onClick.AddListener(() => {

            AudioMgr.Ins.PlayClickAudio("Close");


            PlayerPrefs.SetString(LocalData.childLoginWinName, nameof(SelectLoginType));
            SingletonMono<UIMgr>.Ins.GetUI<UILogin>().selectLoginTypeObj.SetActive(true);
            gameObject.SetActive(false);
        });

        inputUserName.onValueChanged.AddListener(UserNameOnValueChanged);

        // Locks the button, both inputs and the avatar toggles before calling Login, so a second
        // click cannot start another attempt. Every failure branch in Login unlocks them again.
        LoginBtn.onClick.AddListener(() => {

            AudioMgr.Ins.PlayClickAudio("Click");

            LoginBtn.enabled = false;
            inputUserName.interactable = false;
            inputPassword.interactable = false;
            SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(false);
            Login();
        });

        // Forces a 960x540 windowed screen at a 60 Hz refresh rate each time the panel wakes.
        Screen.SetResolution(960, 540, false, 60);

        // The saved credentials are written only after a successful platform-type login. The empty
        // default leaves the fields untouched when nothing has been stored.
        string userName = PlayerPrefs.GetString(NetData.playerNamePre, "");
        string password = PlayerPrefs.GetString(NetData.passwordPre, "");

        if (!string.IsNullOrEmpty(userName))
        {
            inputUserName.text = userName;
        }

        if (!string.IsNullOrEmpty(password))
        {
            inputPassword.text = password;
        }

    }
    #endregion



    /// <summary>
    /// Re-enables the controls on every show, because a successful login leaves them disabled and
    /// the panel may be shown again later.
    /// </summary>
    private void OnEnable()
    {
        LoginBtn.enabled = true;
        inputUserName.interactable = true;
        inputPassword.interactable = true;
        SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(true);

        PlayerPrefs.SetString(LocalData.childLoginWinName, nameof(PlatformLogin));

        // Visitor mode: a GUID is created on the first visit and saved, so the same guest account
        // is used on later launches, for example "<guid>@visitor.vst". The panel is made fully
        // transparent and the login starts with no user input.
        if (ConstDef.loginType == LoginType.Visitor)
        {
            string guestId = string.Empty;
            if (PlayerPrefs.HasKey("GuestId"))
            {
                guestId = PlayerPrefs.GetString("GuestId");
            }
            else
            {
                guestId = System.Guid.NewGuid().ToString();

                PlayerPrefs.SetString("GuestId", guestId);
                PlayerPrefs.Save();
            }
            Debugger.Log("GuestId:" + guestId);
            inputUserName.text = guestId + "@visitor.vst";
            inputPassword.text = "888888";

            transform.GetComponent<CanvasGroup>().alpha = 0;
            Login();
        }
    }

    public void UserNameOnValueChanged(string text)
    {

    }
    /// <summary>
    /// Contains no await, so it runs to completion on the calling thread, including the network
    /// round trip. Validation failures return early; all other outcomes pass through the status
    /// checks and end in either the success branch or the unlock in the final else.
    /// </summary>
    private async void Login()
    {
        // The both-empty case is tested first so that it gets its own message before the
        // single-field checks. Each branch restores the locked controls before returning.
        if (string.IsNullOrEmpty(inputUserName.text) && string.IsNullOrEmpty(inputPassword.text))
        {
            isLoginSuccess = false;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Email and password are empty. Please enter email and password and log in again." });

            LoginBtn.enabled = true;
            inputUserName.interactable = true;
            inputPassword.interactable = true;
            SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(true);

            return;
        }
        if (string.IsNullOrEmpty(inputUserName.text))
        {
            isLoginSuccess = false;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Email is empty, please enter email and log in again." });

            LoginBtn.enabled = true;
            inputUserName.interactable = true;
            inputPassword.interactable = true;
            SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(true);

            return;
        }
        if (string.IsNullOrEmpty(inputPassword.text))
        {
            isLoginSuccess = false;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Password is empty, please enter the password and log in again." });

            LoginBtn.enabled = true;
            inputUserName.interactable = true;
            inputPassword.interactable = true;
            SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(true);

            return;
        }

        // Only the trimmed values are sent. The untrimmed field text is what is later saved to
        // PlayerPrefs.
        var mail = inputUserName.text.Trim();
        var pass = inputPassword.text.Trim();
        string serverUrl = "https://www.calrinia.example/calrinia/game/login";

        // The anonymous object serializes as {"email":...,"password":...}, the body the server
        // receives.
        string data = JsonConvert.SerializeObject(new { email = mail, password = pass });
        Debugger.Log("Login  !email:" + mail + " url:" + serverUrl);
        string serverResult = ""; LoginInfo loginInfo = new LoginInfo();
        //使用C# 与java服务进行通讯 发送本地Json格式数据给到java端 进行验证和返回结果
        try
        {
            string url = serverUrl;
            // ServicePointManager settings are process-wide, so TLS 1.2 and this certificate
            // callback also apply to every other HttpWebRequest in the program.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;//引发用于验证终结点上安全套接字层 (SSL) 证书的回调函数

            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);

            req.Method = "POST";
            req.ContentType = "application/json";
            string json = data;

            //通过StreamWriter对象将字符串写到request中
            using (var streamWr = new StreamWriter(req.GetRequestStream()))
            {
                // Disposing the writer at the end of the using block closes the request stream.
                // The body has to be complete before GetResponse sends the request.
                streamWr.Write(json);
                //刷新并关闭流
                streamWr.Close(); //**这儿，主要由于前面是使用StreamWriter
                                  //对流进行写入，如果下面直接写入文件的话，前面缓冲区里面的内容，
                                  //未必全部写入到文件当中。*/
            }

            // GetResponse throws for error HTTP statuses and for network failures, which sends
            // control to the catch with serverResult still "".
            HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            //读取response中的byte流对象
            String encode = res.ContentEncoding;
            // An empty ContentEncoding falls back to UTF-8 for decoding the body.
            if (encode == null || encode.Length < 1)
            {
                encode = "UTF-8"; //默认编码
            }
            serverResult = (new StreamReader(res.GetResponseStream(), System.Text.Encoding.GetEncoding(encode))).ReadToEnd();
        }
        catch (Exception ex)
        {
            // serverResult stays "", so no status check below matches and isLoginSuccess stays
            // false. Control then reaches the final else, which unlocks the controls.
            Debugger.Log(" LoginServer error:ex!" + ex.ToString());
            isLoginSuccess = false;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Please make sure there are no network issues and try logging in again." });
        }

        // The match is on text, not on a parsed number. "{\"status\":2005" also contains
        // "{\"status\":200", so such a reply is first deserialized here. The later 2004/2005/2006
        // checks then reset isLoginSuccess, so these blocks must keep this order.
        if (serverResult.Contains("{\"status\":200")
            && !serverResult.Contains("{\"status\":2001"))
        {
            isLoginSuccess = true;
            Debugger.Log("requestJson======== status 200");
            loginInfo = JsonConvert.DeserializeObject<LoginInfo>(serverResult);
        }
        // In visitor mode the panel was made transparent in OnEnable. A failure therefore brings
        // back the sibling login-type selection panel, if one exists, so the user is not left
        // without visible UI.
        if (serverResult.Contains("{\"status\":2004"))
        {
            isLoginSuccess = false;

            string errorStr = "Email does not exist ";
            errorInfoText.gameObject.SetActive(true);
            errorInfoText.text = errorStr;

            if(ConstDef.loginType==LoginType.Visitor)
            {
                Transform parentTf = transform.parent.Find(nameof(SelectLoginType));
                if(parentTf!=null)
                {
                    parentTf.gameObject.SetActive(true);
                }
            }

            Debugger.Log("login is  error !error:" + serverResult);
        }
        if (serverResult.Contains("{\"status\":2005"))
        {
            isLoginSuccess = false;

            string errorStr = "Password is incorrect ";
            errorInfoText.gameObject.SetActive(true);
            errorInfoText.text = errorStr;

            if (ConstDef.loginType == LoginType.Visitor)
            {
                Transform parentTf = transform.parent.Find(nameof(SelectLoginType));
                if (parentTf != null)
                {
                    parentTf.gameObject.SetActive(true);
                }
            }

            Debugger.Log("login is  error !error:" + serverResult);
        }
        // Status 2006 shows the same text as 2005.
        if (serverResult.Contains("{\"status\":2006"))
        {
            isLoginSuccess = false;

            string errorStr = "Password is incorrect ";
            errorInfoText.gameObject.SetActive(true);
            errorInfoText.text = errorStr;

            if (ConstDef.loginType == LoginType.Visitor)
            {
                Transform parentTf = transform.parent.Find(nameof(SelectLoginType));
                if (parentTf != null)
                {
                    parentTf.gameObject.SetActive(true);
                }
            }

            Debugger.Log("login is  error !error:" + serverResult);
        }

        if (isLoginSuccess)
        {
            // loginInfo starts as a new object and is replaced only by deserialization, so this
            // check passes unless the deserializer returns null.
            if (loginInfo != null)
            {

                Debugger.Log("loginInfo.data.username=====" + loginInfo.data.username);
                Debugger.Log("loginInfo.data.id=====" + loginInfo.data.id);
                errorInfoText.text = "";
                errorInfoText.gameObject.SetActive(false);
                int status = loginInfo.status;
                LoginData data1 = loginInfo.data;
                string message = loginInfo.message;
                LoginBtn.enabled = false;
                inputUserName.interactable = false;
                inputPassword.interactable = false;
                SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(false);
                string username = data1.username;
                int id = data1.id;
                string sessionId = data1.sessionId;
                string skin = data1.skin;
                int skinType = data1.skinType;
                string googleMapKey = data1.googleMapKey;
                string photonMeetingKey = data1.photonMeetingKey;
                double longitude = data1.longitude;
                double latitude = data1.latitude;
                double height = data1.height;
                double rotat_y = data1.rotat_y;
                string mirror = data1.mirror;
                string chatgptKey = data1.chatgptKey;
                bool isAdmin = false;
                // If reading the admin field throws, isAdmin stays false and the login continues.
                try
                {
                    isAdmin = data1.admin;
                }
                catch
                {

                }
                Debugger.Log("loginInfo :" +
                    "username|" + username + " id|" + id + " skin|" +
                    skin + " skinType|" + skinType +
                    ",isAdmin:" + isAdmin);
                // Numbers are stored as text by concatenation. For example, id 42 becomes "42",
                // and a latitude becomes its default double string form.
                GameStart.CurrentUserId = id + "";
                GameStart.SessionId = sessionId;
                GameStart.username = username;
                GameStart.skin = skin;
                GameStart.CurrentPlayerModelName = skin;
                GameStart.skinType = skinType + "";
                GameStart.googleMapKey = googleMapKey;
                // The map key is appended as a query value to a fixed tiles root URL.
                GameStart.googleMapKeyUrl = "https://tile.googleapis.com/v1/3dtiles/root.json?key=" + googleMapKey;
                GameStart.photonMeetingKey = photonMeetingKey;
                GameStart.longitude = longitude + "";
                GameStart.latitude = latitude + "";
                GameStart.height = height + "";
                GameStart.rotat_y = rotat_y + "";
                GameStart.serverAddress = mirror;
                // Combines id and skin as "id;skin", for example 42 and "Male_01" give
                // "42;Male_01". The skin branch below may rebuild it.
                GameStart.AvatarSkin = id+";"+skin;
                GameStart.GptKey = chatgptKey;
                GameStart.isAdmin = isAdmin;
                GameInfoManager.JoinTexasPokerRoomID = string.Empty;
                GameInfoManager.PlayerId = id + "";
                GameInfoManager.Session = GameStart.SessionId;
                GameInfoManager.NikeName = username;
                // The model name fills one URL pattern with .glb, .jpg and .json suffixes for the
                // model, picture and info. PlayerModel is set again after the skin handling.
                GameStart.AvatarUrl = "https://models.readyplayer.me/" + GameStart.CurrentPlayerModelName + ".glb";
                GameInfoManager.PlayerModel = GameStart.AvatarUrl;
                GameInfoManager.PlayerAvatar = "https://models.readyplayer.me/" + GameStart.CurrentPlayerModelName + ".jpg";
                GameInfoManager.PlayerJsonInfo = "https://models.readyplayer.me/" + GameStart.CurrentPlayerModelName + ".json";

                // CurrentUserId comes from an int, so it is never empty. In effect this check
                // requires a non-empty session id.
                if (!string.IsNullOrEmpty(GameStart.CurrentUserId) && !string.IsNullOrEmpty(GameStart.SessionId))
                {
                    //跳转场景  
                    StartCoroutine("IENextLevelAfterWait");

                    // The grade request answers through the callbacks below. The scene-change
                    // coroutine is already running and does not wait for it.
                    ToolMgr.Ins.AddIntegralValue("0");
                    ToolMgr.Ins.GetPersonalGrade((personalGradestring) =>
                    {
                        GetPersonalGradeCallBack(personalGradestring);
                    },
                     (error) =>
                     {
                         GetPersonalGradeErrorCallBack(error);
                     });
                    // Collapses doubled underscores in all three skin fields, for example
                    // "Male__01" becomes "Male_01".
                    if (GameStart.skin.Contains("__"))
                    {
                        GameStart.skin = GameStart.skin.Replace("__", "_");
                    }
                    if (GameStart.CurrentPlayerModelName.Contains("__"))
                    {
                        GameStart.CurrentPlayerModelName = GameStart.CurrentPlayerModelName.Replace("__", "_");
                    }
                    if (GameStart.AvatarSkin.Contains("__"))
                    {
                        GameStart.AvatarSkin = GameStart.AvatarSkin.Replace("__", "_");
                    }
                    string skinName = "";
                    // A server skin without "Male" or "Female" is not used. The locally chosen
                    // skin, or "DefaultAvatar_Male" when none is set, is uploaded instead.
                    if (!GameStart.skin.Contains("Male") && !GameStart.skin.Contains("Female"))
                    {
                        if (!string.IsNullOrEmpty(GameMgr.Ins.currSkinName))
                        {
                            skinName = GameMgr.Ins.currSkinName;
                        }
                        else
                        {
                            skinName = "DefaultAvatar_Male";
                            GameMgr.Ins.SetPlayerSkinName(skinName);
                        }
                        ToolMgr.Ins.UploadPlayerSkinName(skinName, () =>
                        {
                            UploadPlayerSkinNameCallBack();
                        }, () =>
                        {
                            UploadPlayerSkinNameErrorCallBack();
                        });
                        // Both skin fields are taken from GameMgr's current skin name rather than
                        // from the server value.
                        GameStart.skin = GameMgr.Ins.currSkinName;
                        GameStart.AvatarSkin = id + ";" + GameMgr.Ins.currSkinName;

                    }
                    else
                    {
                        skinName = GameStart.skin;
                        // The server skin is accepted here. A different local choice is uploaded
                        // so the server follows the local one, and with no local choice the server
                        // skin becomes the local one.
                        if (!string.IsNullOrEmpty(GameMgr.Ins.currSkinName))
                        {
                            if (!GameMgr.Ins.currSkinName.Equals(skinName))
                            {
                                ToolMgr.Ins.UploadPlayerSkinName(GameMgr.Ins.currSkinName, () =>
                                {
                                    UploadPlayerSkinNameCallBack();
                                }, () =>
                                {
                                    UploadPlayerSkinNameErrorCallBack();
                                });
                            }
                        }
                        else
                        {
                            GameMgr.Ins.SetPlayerSkinName(skinName);

                        }
                        GameStart.skin = GameMgr.Ins.currSkinName;
                        GameStart.AvatarSkin = id + ";" + GameMgr.Ins.currSkinName;

                    }
                }
                else
                {
                    // Success was parsed but no session id came back. The controls are unlocked
                    // and a retry message is shown.
                    LoginBtn.enabled = true;
                    inputUserName.interactable = true;
                    inputPassword.interactable = true;
                    SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(true);
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The email or password is incorrect. Please try again." });
                }

                // Rebuilds the poker model URL from GameMgr's current skin, replacing the value
                // set above from the server skin.
                TexasHoldemPoker.GameInfoManager.PlayerModel = "https://models.readyplayer.me/" + GameMgr.Ins.currSkinName + ".glb";
                Debugger.Log("Server avatar skin:" + GameStart.AvatarSkin);

                // Credentials are saved only for platform logins, so a visitor's generated GUID
                // never overwrites a stored account.
                if(ConstDef.loginType==LoginType.PlatformLogin)
                {
                    PlayerPrefs.SetString(NetData.playerNamePre, inputUserName.text);
                    PlayerPrefs.SetString(NetData.passwordPre, inputPassword.text);
                }
            }
        }
        else
        {
            // Failure path. The error text or tip has already been shown by the status checks or
            // the catch, so only the controls are unlocked here.
            LoginBtn.enabled = true;
            inputUserName.interactable = true;
            inputPassword.interactable = true;

            SingletonMono<UIMgr>.Ins.GetUI<UILogin>().SetActiveAllPlayerAvatarToggles(true);

        }
    }
    /// <summary>
    /// Parses the grade reply with LitJson and copies integral, exp, grade and proportion into
    /// GameStart. An empty reply is ignored.
    /// </summary>
    private void GetPersonalGradeCallBack(string personalGradestring)
    {
        if (!string.IsNullOrEmpty(personalGradestring))
        {
            Debugger.Log("personalGradestring：" + personalGradestring);
            PersonalGradeInfo gradeInfo
                = JsonMapper.ToObject<PersonalGradeInfo>(personalGradestring);
            GameStart.integral = gradeInfo.data.integral + "";
            GameStart.exp = gradeInfo.data.exp;
            GameStart.grade = gradeInfo.data.grade;
            GameStart.propportion = gradeInfo.data.propportion;

        }
    }

    private void GetPersonalGradeErrorCallBack(string error)
    {
        Debugger.Log(error);

    }
    public void UploadPlayerSkinNameCallBack()
    {
    }
    public void UploadPlayerSkinNameErrorCallBack()
    {
    }



    /// <summary>
    /// Splits SessionId at ':' and sends the second part as the jsessionid query value, so the
    /// session id must contain at least one ':'. The request also carries an RSA-encrypted auth
    /// header, and the body is only logged.
    /// </summary>
    IEnumerator OpenBuyProductURL()
    {
        string[] buyString = GameStart.SessionId.ToString().Split(':');
        Debugger.Log("<color=cyan>OpenBuyProductURL==========：" + buyString[0] + "</color>");


        string queryUrl = "https://www.calrinia.example/api/v1/user/currentUser?jsessionid=" + buyString[1];
        // Logs the URL with its query string removed.
        Debugger.Log("<color=cyan>OpenBuyProductURL==========queryUrl：" + queryUrl.Split('?')[0] + "</color>");
        UnityEngine.Networking.UnityWebRequest request = new UnityEngine.Networking.UnityWebRequest(queryUrl);
        request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        request.SetRequestHeader("Access-Control-Max-Age", "3600");
        request.SetRequestHeader("Access-Control-Allow-Origin", "*");
        request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        request.SetRequestHeader("Access-Control-Expose-Headers", "*");
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        request.useHttpContinue = false;

        yield return request.SendWebRequest();
        // On any failure it logs the error and ends the coroutine; otherwise it logs the body.
        if (request.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetSpaceData OpenBuyProductURL:" + request.error);
            yield break;
        }
        else
        {
            string result = request.downloadHandler.text;
            Debugger.Log("GetSpaceData OpenBuyProductURL:" + result);
        }
    }
    /// <summary>
    /// Shows a success message for 2.5 s, sets the loading flags and opens the loading UI. After
    /// 0.5 s more it opens the main UI and loads one of two map scenes, chosen by
    /// GameStart.isMapbox.
    /// </summary>
    IEnumerator IENextLevelAfterWait()
    {
        string errorStr = "Login succeed! Please wait for resource loading.......";
        errorInfoText.gameObject.SetActive(true);
        errorInfoText.text = errorStr;
        yield return new WaitForSeconds(2.5f);
        LocalData.isLoading = true;
        LocalData.isStartDetectPlayerPos = false;
        //跳转場景 
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
        yield return new WaitForSeconds(0.5f);
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain, null);
        if (GameStart.isMapbox)
        {
            SceneMgr.Ins.LoadScene("PlayerMapsMapBox");
        }
        else
        {
            SceneMgr.Ins.LoadScene("PlayerMaps");
        }
    }


    #region 自动切换光标对象
    

    /// <summary>
    /// Requires the panel to have at least two children, since GetChild(1) throws otherwise. The
    /// focus ring is built from that child's children in hierarchy order, and the first one
    /// receives focus.
    /// </summary>
    private void Start()
    {
        timer = new TimerThread(1000);
        timer.Start();

        Debugger.Log("PlatformLogin   Start ! new TimerThread （)");
        errorInfoText.gameObject.SetActive(false);
        system = EventSystem.current;
        dicObj = new Dictionary<int, GameObject>();
        index = 0;
        Transform loginTransform = this.transform.GetChild(1);
        Debugger.Log("PlatformLogin  loginTransform.name  :" + loginTransform.name);
        for (int i = 0; i < loginTransform.childCount; i++)
        {
            dicObj.Add(i, loginTransform.GetChild(i).gameObject);
            Debugger.Log("PlatformLogin :" + i + " name:" + loginTransform.GetChild(i).gameObject.name);
        }

        // With an empty ring TryGetValue returns null, which clears the selection.
        dicObj.TryGetValue(index, out var firstItem);
        system.SetSelectedGameObject(firstItem, new BaseEventData(system));
    }

    void Update()
    {

        // Tab handling works only while something is selected.
        if (system.currentSelectedGameObject != null)
        {
            // 如果按了Tab键
            if (Input.GetKeyDown(KeyCode.Tab))
            {

                GameObject go = system.currentSelectedGameObject; //获取当前点击的物体


                //找到对应的key和value
                foreach (var item in dicObj)
                {
                    if (item.Value == go)
                    {
                        index = item.Key + 1;   //获取当前元素的下一个元素
                        if (index == dicObj.Count)
                        {
                            index = 0;
                        }
                        break;
                    }
                }

                dicObj.TryGetValue(index, out GameObject nextItem);
                system.SetSelectedGameObject(nextItem, new BaseEventData(system));
            }
        }

        // Enter or keypad Enter starts a login only while LoginBtn is enabled, which is false
        // while an attempt has the controls locked.
        if (LoginBtn.enabled && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
        {
            Login();
        }
    }

    #endregion



    /// <summary>
    /// Makes the same blocking JSON POST as the request inside Login. Returns the decoded body, or
    /// "" after logging any exception.
    /// </summary>
    private string GetLoginInfo(string serverUrl, string data)
    {
        string serverResult = "";
        try
        {
            string url = serverUrl;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;//引发用于验证终结点上安全套接字层 (SSL) 证书的回调函数

            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);

            req.Method = "POST";
            req.ContentType = "application/json";
            string json = data;

            //通过StreamWriter对象将字符串写到request中
            using (var streamWr = new StreamWriter(req.GetRequestStream()))
            {
                streamWr.Write(json);
                //刷新并关闭流
                streamWr.Close(); //**这儿，主要由于前面是使用StreamWriter
                                  //对流进行写入，如果下面直接写入文件的话，前面缓冲区里面的内容，
                                  //未必全部写入到文件当中。*/
            }

            HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            //读取response中的byte流对象
            String encode = res.ContentEncoding;
            if (encode == null || encode.Length < 1)
            {
                encode = "UTF-8"; //默认编码
            }
            serverResult = (new StreamReader(res.GetResponseStream(), System.Text.Encoding.GetEncoding(encode))).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" LoginServer error:ex!" + ex.ToString());
        }
        return serverResult;
    }

    /// <summary>
    /// Accepts the server certificate only when the platform reports no SSL policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }
}
#endregion
