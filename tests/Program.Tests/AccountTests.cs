using System;
using System.Reflection;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The platform login against the game-server stand-in (stubs/GameServer): PlatformLogin posts to the host written in
// the code with HttpWebRequest and a strict certificate check, which reaches the stand-in only through its settings
// (HTTPS_PROXY, SSL_CERT_FILE), exported before the test process starts (.ci/run does it).
public class AccountTests : IDisposable
{
    readonly GameObject framework;
    readonly UIMgr ui;
    PlatformLogin login;
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId, username = GameStart.username, skin = GameStart.skin,
        grade = GameStart.grade, integral = GameStart.integral, exp = GameStart.exp;
    readonly string savedEmail = PlayerPrefs.GetString(NetData.playerNamePre), savedPassword = PlayerPrefs.GetString(NetData.passwordPre),
        loginWindow = PlayerPrefs.GetString(LocalData.childLoginWinName, nameof(SelectLoginType));

    public AccountTests()
    {
        Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
            "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
        framework = TestFramework.Load();
        ui = UIMgr.Ins;
    }

    public void Dispose()
    {
        Object.DestroyImmediate(framework);
        PlayerPrefs.SetString(NetData.playerNamePre, savedEmail);
        PlayerPrefs.SetString(NetData.passwordPre, savedPassword);
        PlayerPrefs.SetString(LocalData.childLoginWinName, loginWindow);
        (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username, GameStart.skin) = (userId, sessionId, username, skin);
        (GameStart.grade, GameStart.integral, GameStart.exp) = (grade, integral, exp);
    }

    // The login window of the shipped UILogin panel.
    PlatformLogin LoginWindow()
    {
        ui.Open2DUI(UIType.UILogin);
        EngineLoop.RunUntil(() => ui.GetUI<UILogin>() != null, 60);
        login = ui.GetUI<UILogin>().transform.Find(nameof(PlatformLogin)).GetComponent<PlatformLogin>();
        login.gameObject.SetActive(true);
        EngineLoop.Tick();
        return login;
    }

    // The seeded account signs in: the reply's user fills the statics, and the grade call that follows (a
    // UnityWebRequest with the new session) brings the account's grade. A wrong password or an unknown email shows
    // the code's error text and signs nobody in.
    [Theory]
    [InlineData("player@example.com", "player-pass", "Login succeed! Please wait for resource loading.......")]
    [InlineData("player@example.com", "wrong-pass", "Password is incorrect ")]
    [InlineData("nobody@example.com", "player-pass", "Email does not exist ")]
    public void PlatformLoginSignsInTheSeededAccountThroughTheStandIn(string email, string password, string shown)
    {
        GameStart.CurrentUserId = GameStart.SessionId = GameStart.grade = null;
        var window = LoginWindow();
        window.inputUserName.text = email;
        window.inputPassword.text = password;

        typeof(PlatformLogin).GetMethod("Login", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);
        EngineLoop.Tick();

        Assert.Equal(shown, window.errorInfoText.text);
        bool signedIn = password == "player-pass" && email == "player@example.com";
        Assert.Equal(signedIn, window.isLoginSuccess);
        if (!signedIn)
        {
            Assert.Null(GameStart.SessionId);
            Assert.True(window.LoginBtn.enabled);
            return;
        }
        Assert.Equal(("10001", "Player One", "121.5645"), (GameStart.CurrentUserId, GameStart.username, GameStart.longitude));
        Assert.False(string.IsNullOrEmpty(GameStart.SessionId));
        Assert.True(Frames.TickUntil(() => GameStart.grade != null));
        Assert.True(int.Parse(GameStart.integral) >= 12);
    }
}
