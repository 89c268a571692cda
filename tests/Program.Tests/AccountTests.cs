using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Battlehub.RTHandles;
using Google;
using Mirror;
using MS;
using Newtonsoft.Json.Linq;
using Start;
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The start scene "Login" and the map scene as the start program builds them (start/Scenes/Login.cs, PlayerMaps.cs),
// and a person's clicks on the login panels. Logins go to the game-server stand-in through its settings (PROGRAM_SERVER,
// HTTPS_PROXY, SSL_CERT_FILE), exported before the test process starts (.ci/run does it). The statics and PlayerPrefs a
// login and the map set are put back afterwards (and saved: a visitor's first login saves PlayerPrefs).
sealed class LoginScene : IDisposable
{
    static readonly FieldInfo[] statics = new[] { typeof(GameStart), typeof(GameInfoManager), typeof(LocalData), typeof(ConstDef), typeof(MathCalc),
        typeof(NetData) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral).ToArray();
    readonly object[] saved = statics.Select(f => f.GetValue(null)).ToArray();
    static readonly string[] prefKeys = { NetData.playerNamePre, NetData.passwordPre, LocalData.currCustomBGMInfoPre };
    readonly string[] prefs = prefKeys.Select(k => PlayerPrefs.GetString(k)).ToArray();
    readonly string loginWindow = PlayerPrefs.GetString(LocalData.childLoginWinName, nameof(SelectLoginType));
    public UILogin Panel { get; private set; }

    public LoginScene()
    {
        Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
            "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
        PlayerPrefs.SetString(LocalData.childLoginWinName, nameof(SelectLoginType));
        SceneManager.sceneLoaded += BuildScene;
        Start();
    }

    void Start()
    {
        SceneManager.LoadScene("Login");
        EngineLoop.Tick();
        Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() is UILogin p && p.IsOpen, 20000));
        Panel = UIMgr.Ins.GetUI<UILogin>();
    }

    static void Quit()
    {
        if (NetworkServer.active || NetworkClient.active) NetworkManager.singleton?.StopHost();   // the map's host
        NetworkClient.Shutdown();
        Transport.active = null;
        foreach (var o in new[] { Startup.Ins ? Startup.Ins.gameObject : null, Framework.Ins ? Framework.Ins.gameObject : null })
            if (o != null) Object.DestroyImmediate(o);
        SceneManager.LoadScene("Startup");
        EngineLoop.Tick();
        Startup.Ins = null;
    }

    // The player quits and starts the program again.
    public void Restart()
    {
        Quit();
        Start();
    }

    static void BuildScene(Scene scene, LoadSceneMode mode) => SceneBuilders.Build(scene.name);

    public void Dispose()
    {
        SceneManager.sceneLoaded -= BuildScene;
        Quit();
        for (int i = 0; i < statics.Length; i++) statics[i].SetValue(null, saved[i]);
        for (int i = 0; i < prefKeys.Length; i++) PlayerPrefs.SetString(prefKeys[i], prefs[i]);
        PlayerPrefs.SetString(LocalData.childLoginWinName, loginWindow);
        PlayerPrefs.Save();
    }

    public SelectLoginType Select => Panel.selectLoginTypeObj.GetComponent<SelectLoginType>();
    public PlatformLogin Form => Panel.GetComponentInChildren<PlatformLogin>(true);

    public static void Click(Component target) => ExecuteEvents.Execute<IPointerClickHandler>(target.gameObject,
        new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }, (h, d) => h.OnPointerClick((PointerEventData)d));

    // The platform login window filled in as a person does it.
    public void PlatformLogin(string email, string password)
    {
        Click(Select.btnPlatformLogin);
        EngineLoop.Tick();   // Start
        Form.inputUserName.text = email;
        Form.inputPassword.text = password;
        Click(Form.LoginBtn);
    }

    // After a sign-in: UIMain open and the map scene loaded.
    public UIMain Menu()
    {
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIMain>() is UIMain m && m.IsOpen && SceneManager.GetActiveScene().name == "PlayerMaps"));
        return UIMgr.Ins.GetUI<UIMain>();
    }

    // The stand-in's own account of a login (its reply's data), asked directly.
    public static JToken Account(string email, string password)
    {
        using var http = new HttpClient();
        var reply = http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/calrinia/game/login",
            new StringContent(new JObject { ["email"] = email, ["password"] = password }.ToString(), Encoding.UTF8, "application/json")).Result;
        return JObject.Parse(reply.Content.ReadAsStringAsync().Result)["data"];
    }
}

public class AccountTests : IDisposable
{
    readonly LoginScene login = new LoginScene();

    public void Dispose() => login.Dispose();

    // The seeded account signs in: GameStart's and GameInfoManager's statics from the reply, a point added and the grade
    // read with the new session, UILoading and UIMain open, the map scene loads; the next start shows the saved login.
    [Fact]
    public void PlatformLoginSignsInTheSeededAccount()
    {
        login.PlatformLogin("player@example.com", "player-pass");
        login.Menu();

        Assert.Equal(("10001", "Player One", "121.5645"), (GameStart.CurrentUserId, GameStart.username, GameStart.longitude));
        Assert.False(string.IsNullOrEmpty(GameStart.SessionId));
        Assert.Equal(("10001", GameStart.SessionId, "Player One"), (GameInfoManager.PlayerId, GameInfoManager.Session, GameInfoManager.NikeName));
        Assert.True(login.Form.isLoginSuccess);
        Assert.NotNull(UIMgr.Ins.GetUI<UILoading>());   // opened (the landing on the map's ground may have closed it)
        // The login sends the point and asks the grade at once; UIMain asks it again every 5 s.
        Assert.True(Frames.TickUntil(() => GameStart.grade != null && int.Parse(GameStart.integral) > 12));

        login.Restart();
        Assert.True(login.Form.gameObject.activeSelf);
        Assert.Equal(("player@example.com", "player-pass"), (login.Form.inputUserName.text, login.Form.inputPassword.text));
    }

    // The server's refusals show the code's texts and sign nobody in (an empty field: StartupTests).
    [Theory]
    [InlineData("player@example.com", "wrong-pass", "Password is incorrect ")]
    [InlineData("nobody@example.com", "player-pass", "Email does not exist ")]
    public void PlatformLoginShowsTheRefusal(string email, string password, string shown)
    {
        GameStart.SessionId = null;
        login.PlatformLogin(email, password);

        Assert.Equal(shown, login.Form.errorInfoText.text);
        Assert.False(login.Form.isLoginSuccess);
        Assert.Null(GameStart.SessionId);
        Assert.True(login.Form.LoginBtn.enabled && login.Form.inputUserName.interactable);
    }

    // The visitor button signs in as <GuestId>@visitor.vst (the stand-in registers it), keeps the id, saves no login.
    [Fact]
    public void VisitorSignsInWithItsGuestId()
    {
        PlayerPrefs.SetString(NetData.playerNamePre, "");
        LoginScene.Click(login.Select.btnVisitor);
        login.Menu();

        string guestId = PlayerPrefs.GetString("GuestId");
        Assert.Equal(guestId + "@visitor.vst", login.Form.inputUserName.text);
        Assert.Equal(LoginScene.Account(guestId + "@visitor.vst", "888888")["id"].ToString(), GameStart.CurrentUserId);
        Assert.Equal("", PlayerPrefs.GetString(NetData.playerNamePre));
    }

    // The sign-in plugin answers as for a user who has not signed in: the code's cancelled path, nobody signed in.
    [Fact]
    public void GoogleSignInEndsCancelled()
    {
        GameStart.SessionId = null;
        LoginScene.Click(login.Select.btnGoogleLogin);

        Assert.True(Frames.TickUntil(() => login.Select.googleLogin.statusText.EndsWith("Canceled")));
        Assert.Null(GameStart.SessionId);
        Assert.True(login.Panel.IsOpen);
    }

    // A user the plugin vouched for: ServerResRequester.LoginServer posts to /app/game/thirdlogin, the reply signs in.
    [Fact]
    public void GoogleUserSignsInThroughThirdLogin()
    {
        login.Select.googleLogin.loginServie(new GoogleSignInUser { Email = "g.user@example.com", DisplayName = "G User", UserId = "g-1" });

        Assert.Equal("G User", GameStart.username);
        Assert.False(string.IsNullOrEmpty(GameStart.CurrentUserId) || string.IsNullOrEmpty(GameStart.SessionId));
        Assert.True(Frames.TickUntil(() => SceneManager.GetActiveScene().name == "PlayerMaps" && UIMgr.Ins.GetUI<UILoading>() != null));
    }

    // The avatar chosen on the login panel, or else the server's (DefaultAvatar_Male for one without Male/Female), is
    // the player's skin, sent to the server when it differs, and decides isFemale; its picture is the player's icon (in
    // chat, the ranking and the comments: the Framework's icons of the four skins).
    [Theory]
    [InlineData("AthleticGirl_Female", null, "AthleticGirl_Female", true)]
    [InlineData(null, "model@example.com", "DefaultAvatar_Male", false)]
    public void AvatarChoiceIsThePlayersSkin(string chosen, string email, string skin, bool isFemale)
    {
        if (chosen != null)
            LoginScene.Click(login.Panel.transform.Find("PlayerAvatars/" + chosen).GetComponent<PlayerAvatarItem>().togglePlayerAvatar);
        if (email == null)
        {
            PlayerPrefs.SetString("GuestId", Guid.NewGuid().ToString());
            LoginScene.Click(login.Select.btnVisitor);
        }
        else login.PlatformLogin(email, "model-pass");
        login.Menu();

        Assert.Equal(GameStart.CurrentUserId + ";" + skin, GameStart.AvatarSkin);
        Assert.Equal(isFemale, GameMgr.Ins.playerAvatarDataFromServer.isFemale);
        Assert.Equal(skin, ToolMgr.Ins.GetPlayerIcon(GameStart.skin).name);
        Assert.True(Frames.TickUntil(() => LoginScene.Account(email ?? PlayerPrefs.GetString("GuestId") + "@visitor.vst", email == null ? "888888" : "model-pass")["skin"].ToString() == skin));
    }
}
