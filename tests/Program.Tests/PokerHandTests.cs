using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using MS;
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// A hand of Texas Hold'em against the game-server stand-in (its poker socket and dealer, reached through PROGRAM_SERVER):
// the "Texas Poker" scene as its builder makes it, the shipped configs and prefab data, the player clicking the panels.
public class PokerHandTests : IDisposable
{
    readonly GameObject framework, gameStart;
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId;

    public PokerHandTests()
    {
        Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
            "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
        framework = TestFramework.Load();
        gameStart = new GameObject("GameStart");   // kept from the scenes before the map (DontDestroyOnLoad)
        gameStart.AddComponent<GameStart>();
    }

    public void Dispose()
    {
        if (MessageSendScript.Controller._webSocket != null) MessageSendScript.UnRegisterGame();   // as the chairs' exit does
        foreach (var name in new[] { "Texas Poker", "Poker Camera" }) Object.DestroyImmediate(GameObject.Find(name));
        if (MessageReceivingScript.instance != null)
            ((CancellationTokenSource)typeof(MessageReceivingScript).GetField("_cts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MessageReceivingScript.instance)).Cancel();
        foreach (var root in SceneManager.GetSceneByName("PlayerMaps").GetRootGameObjects()) Object.DestroyImmediate(root);
        Object.DestroyImmediate(GlobalManager.Instance?.gameObject);
        Object.DestroyImmediate(gameStart);
        Object.DestroyImmediate(framework);
        GameStart.INSTANCE = null;
        (GameStart.CurrentUserId, GameStart.SessionId) = (userId, sessionId);
        EngineLoop.Tick();
    }

    // The button at the path under the scene's canvas, once its panel has started (its listeners are added in Start).
    static Button Button(string path)
    {
        Assert.True(Frames.TickUntil(() => GameObject.Find("Texas Poker/Canvas/" + path) != null));
        EngineLoop.Tick();
        return GameObject.Find("Texas Poker/Canvas/" + path).GetComponent<Button>();
    }

    // What PlatformLogin leaves for the poker game after the seeded account signs in (its session, unless one is given).
    static void SignIn(string session = null)
    {
        using var http = new HttpClient();
        var login = JsonNode.Parse(http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/calrinia/game/login",
            new StringContent("{\"email\":\"player@example.com\",\"password\":\"player-pass\"}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result)["data"];
        GameInfoManager.PlayerId = login["id"].ToString();
        GameInfoManager.Session = session ?? login["sessionId"].ToString();
        GameInfoManager.NikeName = login["username"].ToString();
        GameInfoManager.PlayerModel = "https://models.readyplayer.me/" + login["skin"] + ".glb";
        GameInfoManager.PlayerAvatar = "https://models.readyplayer.me/" + login["skin"] + ".jpg";
        GameInfoManager.PlayerJsonInfo = "https://models.readyplayer.me/" + login["skin"] + ".json";
    }

    // The seeded player chooses chair 3 (the house player sits at 5), joins, gets two cards, calls the blind and checks
    // to the river; the showdown names the winner of the pot, and the player leaves the table and the game for the map.
    [Fact]
    public void APlayerJoinsATablePlaysAHandToTheShowdownAndLeavesForTheMap()
    {
        SignIn();
        Start.SceneBuilders.Build("Texas Poker");   // App opens the socket: settings (120), the player's state (119)
        Assert.True(Frames.TickUntil(() => SelectChairPanel.instance != null));
        const string chairs = "BaseRoot/SelectChairPanel(Clone)/";
        Button(chairs + "Chairs/Chair3").onClick.Invoke();   // 98 -> 99
        Assert.True(Frames.TickUntil(() => GameObject.Find("Texas Poker/Canvas/" + chairs + "Chairs/Chair3/Icon")?.GetComponentInChildren<Text>().text == "Player One"));
        Button(chairs + "JoinGame").onClick.Invoke();        // 100: the table, the avatars on their chairs; then 102 deals

        Assert.True(Frames.TickUntil(() => GameBasePanel.instance != null && GameManager.GamePlayerDis.Count == 2));
        int chips = GameManager.GamePlayerDis.Values.Sum(p => p.DragInChip);   // the two stacks as the player sits down
        var table = GameBasePanel.instance.gameObject;
        var cards = table.transform.Find("CardBG").GetComponentsInChildren<Image>(true);
        Assert.True(Frames.TickUntil(() => cards.All(c => c.sprite != null), 30000));
        var hole = TexasDesk.instance.GetUserChair(GameInfoManager.PlayerId).PlayerCardPool.PlayerControl.DrawCardList.Select(c => c.Card).OrderBy(c => c.CardIndex).ToList();
        Assert.Equal(hole.Select(c => $"{(CardSuit)c.Type}{c.CardNumber}"), cards.Select(c => c.sprite.name));

        // The player's turns: call the blind, then check each round; the house player checks or calls.
        var betting = table.transform.Find("Betting");
        Assert.True(Frames.TickUntil(() =>
        {
            if (betting.gameObject.activeSelf && !GameBasePanel.instance.Operation)
                (betting.Find("Call").GetComponent<Button>().interactable ? betting.Find("Call") : betting.Find("Check")).GetComponent<Button>().onClick.Invoke();
            return HaveShowdownPanel.instance != null && HaveShowdownPanel.instance.HaveShowdownList.Count == 2;
        }, 90000));

        Assert.All(table.transform.Find("PublicCards").GetComponentsInChildren<Image>(true), c => Assert.NotNull(c.sprite));
        var settled = TexasDesk.instance.CroupierControl.SettleUesrList;
        Assert.Contains(settled, s => s.UpdateChip > 0);
        Assert.Equal(chips, settled.Sum(s => s.ShipNumbere));
        var rows = HaveShowdownPanel.instance.HaveShowdownList.Select(r => r.GetComponentsInChildren<Text>()[0].text);
        Assert.Equal(new[] { "House", "Player One" }, rows.OrderBy(n => n));

        // Leaving: the menu's exit (112) brings back the chairs; their exit closes the socket and loads the map.
        Assert.True(Frames.TickUntil(() => HaveShowdownPanel.instance == null, 20000));
        Button("BaseRoot/GameBasePanel(Clone)/Menu").onClick.Invoke();
        Button("MenuRoot/GameMenuPanel(Clone)/mExitGameButton").onClick.Invoke();
        Button("PopRoot/ExitGamePanel(Clone)/mExitGame").onClick.Invoke();
        Assert.True(Frames.TickUntil(() => SelectChairPanel.instance != null && GameBasePanel.instance == null));
        var socket = MessageSendScript.Controller._webSocket;
        Button(chairs + "Exit").onClick.Invoke();
        Assert.True(Frames.TickUntil(() => SceneManager.GetSceneByName("PlayerMaps").IsValid() && socket.State == BestHTTP.WebSocket.WebSocketStates.Closed));
        Assert.Null(MessageSendScript.Controller._webSocket);
    }

    // A panel whose object was destroyed elsewhere (its loaded entry left behind) is made again and shown by the first
    // call that shows it.
    [Fact]
    public void APanelDestroyedElsewhereIsShownAgainAtOnce()
    {
        SignIn();
        Start.SceneBuilders.Build("Texas Poker");
        Assert.True(Frames.TickUntil(() => SelectChairPanel.instance != null));
        Object.DestroyImmediate(SelectChairPanel.instance.gameObject);

        GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);

        Assert.True(SelectChairPanel.instance != null, "the chairs are not shown");
        Assert.NotNull(GameObject.Find("Texas Poker/Canvas/BaseRoot/SelectChairPanel(Clone)/Chairs/Chair3"));
    }

    // Error path: the poker server asks for a session the account server opened; with another one the player's state
    // (119) comes back as the code's "not logged in" error and the notice to log in again shows instead of the chairs.
    [Fact]
    public void AStrangeSessionIsToldToLogInAgain()
    {
        SignIn("no-such-session");
        Start.SceneBuilders.Build("Texas Poker");
        Assert.True(Frames.TickUntil(() => NetworkDisconnectionPanel.instance != null));
        Assert.Contains(NetworkDisconnectionPanel.instance.GetComponentsInChildren<Text>(), t => t.text == "The system connection is lost, please login again.");
        Assert.True(SelectChairPanel.instance == null);
    }

    // The chair panel: a chosen chair's icon shows the picture at the player's avatar URL (here a picture the stand-in
    // serves; it keeps the avatar sent with the chair and sends it back with the room).
    [Fact]
    public void AChosenChairShowsThePictureAtThePlayersAvatarUrl()
    {
        SignIn();
        GameInfoManager.PlayerAvatar = "https://i.seadn.io/s/raw/files/harbour-lights-101.png";
        Start.SceneBuilders.Build("Texas Poker");
        Assert.True(Frames.TickUntil(() => SelectChairPanel.instance != null));
        const string chair = "BaseRoot/SelectChairPanel(Clone)/Chairs/Chair3";
        Button(chair).onClick.Invoke();   // 98 -> 99
        Assert.True(Frames.TickUntil(() => GameObject.Find("Texas Poker/Canvas/" + chair + "/Icon/Avatar")?.GetComponent<Image>().sprite?.texture?.name == "harbour-lights-101"));
    }
}
