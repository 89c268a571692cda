using System;
using System.IO;
using System.Reflection;
using MS;
using Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace StartupAndUi
{
    // The start scene "Login" as the start program builds it (MS.Startup with its status text, logger and reporter objects),
    // ticked by the player loop: Startup reads config.txt, runs the YooAsset chain and instantiates the shipped Framework
    // prefab, whose GameMgr opens UILogin.
    public class StartupTests : IDisposable
    {
        readonly string spaceId = GameStart.CurrentSpaceId, loginWindow = PlayerPrefs.GetString(LocalData.childLoginWinName, nameof(SelectLoginType));
        readonly bool showLog = Debugger.isShowLog, teleport = LocalData.isGoogleMapsTeleport;
        static string ConfigPath => Application.streamingAssetsPath + "/config.txt";
        readonly string config = File.ReadAllText(ConfigPath);

        // The scene loads (at the next frame), then its objects are built as the player builds them.
        static Startup OpenLoginScene()
        {
            SceneManager.LoadScene("Login");
            EngineLoop.Tick();
            SceneBuilders.Build("Login");
            return Startup.Ins;
        }

        // Stands in for the OS handing the app a link (Unity raises Application.deepLinkActivated).
        static void ActivateDeepLink(string url) => Application.ActivateDeepLink(url);

        public void Dispose()
        {
            foreach (var o in new[] { Startup.Ins ? Startup.Ins.gameObject : null, Framework.Ins ? Framework.Ins.gameObject : null, GameStart.INSTANCE ? GameStart.INSTANCE.gameObject : null })
                if (o != null) UnityEngine.Object.DestroyImmediate(o);
            GameStart.INSTANCE = null;
            SceneManager.LoadScene("Startup");   // the Login scene's objects go
            EngineLoop.Tick();
            Startup.Ins = null;
            typeof(Application).GetField("deepLinkActivated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ActivateDeepLink("");
            File.WriteAllText(ConfigPath, config);
            GameStart.CurrentSpaceId = spaceId;
            Debugger.isShowLog = showLog;
            LocalData.isGoogleMapsTeleport = teleport;
            PlayerPrefs.SetString(LocalData.childLoginWinName, loginWindow);
        }

        static UILogin LoginPanel()
        {
            Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
            return UIMgr.Ins.GetUI<UILogin>();
        }

        static void Click(Button button) => button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

        [Fact]
        public void StartupGoesThroughTheFrameworkPrefabToTheLoginPanel()
        {
            Debugger.isShowLog = false;
            LocalData.isGoogleMapsTeleport = false;
            NetData.serverAnswerQuestList = new System.Collections.Generic.List<QuestionAnswer>();
            var startup = OpenLoginScene();
            startup.loggerObj.SetActive(false);
            var info = startup.textInfo;

            var login = LoginPanel();

            Assert.Equal("Framework", Framework.Ins.gameObject.name);
            Assert.Equal("Smile", GameMgr.Ins.emojiConfigDict["smile"]);   // Resources/emoji, read by GameMgr's Awake
            Assert.True(Frames.TickUntil(() => NetData.serverAnswerQuestList.Count > 0));   // StreamingAssets/QAResource.json
            Assert.True(Debugger.isShowLog);               // shipped config.txt: [Debug] Log=true
            Assert.True(startup.loggerObj.activeSelf);
            Assert.True(LocalData.isGoogleMapsTeleport);   // [TeleportMethod] GoogleMapsTeleport=true
            Assert.Equal("Clean up unused cache files.", info.text);
            Assert.False(info.transform.parent.gameObject.activeSelf);   // no UICheckRes: the status panel is hidden
            Assert.True(login.IsOpen);
            Assert.Same(UIMgr.Ins.LayerMain, login.transform.parent);
            Assert.Equal(UIType.UILogin, UIMgr.Ins.CurrUI);
            Assert.True(login.selectLoginTypeObj.activeInHierarchy);
            Assert.False(login.transform.Find(nameof(PlatformLogin)).gameObject.activeSelf);
        }

        // The platform login refuses an empty email or password with the game's own tip, and the form stays usable.
        [Theory]
        [InlineData("", "", "Email and password are empty. Please enter email and password and log in again.")]
        [InlineData("", "secret", "Email is empty, please enter email and log in again.")]
        [InlineData("a@b.example", "", "Password is empty, please enter the password and log in again.")]
        public void PlatformLoginRefusesAnEmptyField(string email, string password, string tip)
        {
            OpenLoginScene();
            var login = LoginPanel();
            Click(login.selectLoginTypeObj.GetComponent<SelectLoginType>().btnPlatformLogin);
            var form = login.GetComponentInChildren<PlatformLogin>();
            Assert.False(login.selectLoginTypeObj.activeSelf);
            EngineLoop.Tick();   // Start

            form.inputUserName.text = email;
            form.inputPassword.text = password;
            Click(form.LoginBtn);

            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>() != null));
            var shown = UIMgr.Ins.GetUI<UIAnimTip2D>();
            Assert.Equal(tip, shown.tip);
            Assert.Same(UIMgr.Ins.LayerPops, shown.transform.parent);
            Assert.True(form.LoginBtn.enabled && form.inputUserName.interactable && form.inputPassword.interactable);
            Assert.Equal(nameof(PlatformLogin), PlayerPrefs.GetString(LocalData.childLoginWinName));
        }

        // Before: logging on (logger shown), GoogleMapsTeleport off. Only "true"/"false" act; missing keys read as Log=false, Teleport=true.
        [Theory]
        [InlineData("[Debug]\nLog=false\n[TeleportMethod]\nGoogleMapsTeleport=false", false, false, false, false)]
        [InlineData("", false, false, false, true)]
        [InlineData("[Debug]\nLog=yes\n[TeleportMethod]\nGoogleMapsTeleport=no", false, true, true, false)]
        [InlineData("[Debug]\nLog=false", true, true, false, true)]   // an active reporter turns logging back on
        public void ConfigRules(string text, bool reporterActive, bool showLog, bool loggerShown, bool teleport)
        {
            File.WriteAllText(ConfigPath, text);
            Debugger.isShowLog = true;
            LocalData.isGoogleMapsTeleport = false;
            var startup = OpenLoginScene();
            startup.reporterObj.SetActive(reporterActive);
            EngineLoop.Tick();   // Start

            Assert.Equal(showLog, Debugger.isShowLog);
            Assert.Equal(loggerShown, startup.loggerObj.activeSelf);
            Assert.Equal(teleport, LocalData.isGoogleMapsTeleport);
        }

        [Fact]
        public void LaunchLinkGivesTheSpaceId()
        {
            ActivateDeepLink("calrinia://open?space=450213");
            var s = OpenLoginScene();

            Assert.Equal("calrinia://open?space=450213", s.deeplinkURL);
            Assert.Equal("mylandmetaverse:450213", GameStart.CurrentSpaceId);
        }

        // A link activated while running: every key=value pair sets the id (last wins), others are skipped.
        [Theory]
        [InlineData("calrinia://open?a=1&space=777", "mylandmetaverse:777")]
        [InlineData("calrinia://open?space=123&flag&x=1=2", "mylandmetaverse:123")]
        [InlineData("calrinia://open", "before")]
        public void LaterLinkRules(string url, string expected)
        {
            var s = OpenLoginScene();
            GameStart.CurrentSpaceId = "before";
            ActivateDeepLink(url);

            Assert.Equal(url, s.deeplinkURL);
            Assert.Equal(expected, GameStart.CurrentSpaceId);
        }
    }
}
