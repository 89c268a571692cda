using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using MS;
using TexasHoldemPoker;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WheelOfFortune.Handler;
using WheelOfFortune.Wheel;
using Xunit;
using Object = UnityEngine.Object;

// The game-server stand-in's answers as the program reads them, from the map after the platform login (GameSession):
// the comment board, the roulette's settlement, the cart's price in a coin.
public class StandInAnswerTests : IDisposable
{
    readonly GameSession session = new GameSession();
    readonly UIMgr ui;

    public StandInAnswerTests()
    {
        try { session.EnterMap(); }
        catch { session.Dispose(); throw; }
        ui = UIMgr.Ins;
    }

    public void Dispose() => session.Dispose();

    static void Click(IPointerClickHandler target) => target.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    T Panel<T>() where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => ui.GetUI<T>() is T p && p.IsOpen), typeof(T).Name + " is not open");
        return ui.GetUI<T>();
    }

    // The player starts at the Harbour Gallery: its bar's board takes two top-level comments (parentId "0"), and the
    // board opened again lists them.
    [Fact]
    public void CommentsAddedToASpaceAreListedWhenItsBoardOpensAgain()
    {
        SpaceLikesAndViews bar = null;
        Assert.True(Frames.TickUntil(() => (bar = Panel<UIMain>().likeAndViewsPar.GetComponentsInChildren<SpaceLikesAndViews>().FirstOrDefault(b => b.spaceId == "020001")) != null, 30000));
        Click(bar.btnSpaceMessageBoard);
        var board = Panel<UISpaceMessageBoard>();
        string[] said = { "Lovely harbour " + Guid.NewGuid().ToString("N"), "The lighthouse print " + Guid.NewGuid().ToString("N") };
        foreach (var text in said)
        {
            board.inputFieldSpaceMessage.text = text;
            Click(board.btnSendMessage);
            Assert.True(Frames.TickUntil(() => board.btnSendMessage.enabled && board.inputFieldSpaceMessage.text == ""));
        }
        Click(board.btnCloseMessageBoardWin);
        EngineLoop.Tick();   // the listed items are gone

        Click(bar.btnSpaceMessageBoard);
        board = Panel<UISpaceMessageBoard>();
        Assert.True(Frames.TickUntil(() => said.All(t => board.firstLevelMessBoardContentTf.GetComponentsInChildren<MessageBoardItem>().Any(i => i.txtMessage.text == t))));
    }

    // A paid buy-in (the test's flag) starts a round; the wheel spins once and GameHandler posts the bet, counting the
    // chips it leaves. The carry-in panel opened again settles the round: those chips are back among the dollars.
    [Fact]
    public void ASettledRouletteRoundReturnsItsChipsToTheDollars()
    {
        GameServerStandIn.Flag("buyindollar", "paid");
        try
        {
            Click(Panel<UIMain>().btnRoulette);
            var carry = Panel<UIRouletteCarryChips>();
            Assert.True(Frames.TickUntil(() => carry.dollars_Text.text != ""));
            decimal dollars = decimal.Parse(carry.dollars_Text.text, CultureInfo.InvariantCulture);
            carry.curryChipsInputField.text = "2";
            Click(carry.btnSave);
            var game = Panel<UIRoulette>().GetComponentInChildren<GameHandler>();
            Assert.True(Frames.TickUntil(() => game.GetComponentInChildren<WheelHandler>() != null));
            Click((Button)typeof(GameHandler).GetField("spinButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game));
            Assert.True(Frames.TickUntil(() => game.ZoneLevel == 2, 30000, true));   // the spin counted, its bet posted
            var chips = (decimal)(float)typeof(GameHandler).GetProperty("Max", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);

            Click(Panel<UIMain>().btnRoulette);
            Assert.True(Frames.TickUntil(() => decimal.Parse(Panel<UIRouletteCarryChips>().dollars_Text.text, CultureInfo.InvariantCulture) == dollars - 2 + chips));
        }
        finally { GameServerStandIn.Flag("buyindollar", ""); }
    }

    // The cart (UIMain's cart button) paid in MMVR: the price in that coin is the cart's dollar total (the lines and the
    // express fee, as the panel counts it) at the seed's $0.2 an MMVR.
    [Fact]
    public void TheCartsPriceInACoinComesFromItsDollarTotal()
    {
        Click(Panel<UIMain>().btnShoppingCart);
        var cart = Panel<UIShoppingCart>();
        Click(cart.mmvrToggle);
        Assert.Equal("MMVR", cart.textPaymentMethodName.text);
        Assert.Equal(Math.Round(cart.totalPrice / 0.2, 6).ToString(CultureInfo.InvariantCulture), cart.textTotalOtherPrice.text);
    }
}

// The poker server's table state (123) goes to a link once its player's state (119) was answered: the client reads its
// own player (GameInfoConfig.PlayerInfo, which that answer sets) on every 123. The "Texas Poker" scene as its builder
// makes it; its socket stays unread for longer than the server's 3 s beat after it opens.
public class StandInPokerTests : IDisposable
{
    readonly GameObject framework = TestFramework.Load(), gameStart = new GameObject("GameStart");
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId;
    readonly bool showLog = Debugger.isShowLog;
    readonly List<string> exceptions = new List<string>();
    int tableStates;

    public StandInPokerTests()
    {
        gameStart.AddComponent<GameStart>();   // kept from the scenes before the map
        Debugger.isShowLog = true;
        Application.logMessageReceived += Log;
    }

    void Log(string text, string stack, LogType type)
    {
        if (type == LogType.Exception) exceptions.Add(text + "\n" + stack);
        if (text.StartsWith(" 全局变量信息")) tableStates++;   // DisposeGlobalControl: a 123 handled
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        Debugger.isShowLog = showLog;
        if (MessageSendScript.Controller._webSocket != null) MessageSendScript.UnRegisterGame();
        foreach (var name in new[] { "Texas Poker", "Poker Camera" }) Object.DestroyImmediate(GameObject.Find(name));
        if (MessageReceivingScript.instance != null)
            ((CancellationTokenSource)typeof(MessageReceivingScript).GetField("_cts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MessageReceivingScript.instance)).Cancel();
        Object.DestroyImmediate(GlobalManager.Instance?.gameObject);
        Object.DestroyImmediate(gameStart);
        Object.DestroyImmediate(framework);
        GameStart.INSTANCE = null;
        (GameStart.CurrentUserId, GameStart.SessionId) = (userId, sessionId);
        EngineLoop.Tick();
    }

    [Fact]
    public void TheTablesStateComesOnlyAfterThePlayersState()
    {
        using (var http = new HttpClient())   // what PlatformLogin leaves for the poker game
        {
            var login = JsonNode.Parse(http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/calrinia/game/login",
                new StringContent("{\"email\":\"player@example.com\",\"password\":\"player-pass\"}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result)["data"];
            (GameInfoManager.PlayerId, GameInfoManager.Session, GameInfoManager.NikeName) = (login["id"].ToString(), login["sessionId"].ToString(), login["username"].ToString());
            (GameInfoManager.PlayerModel, GameInfoManager.PlayerAvatar) = ($"https://models.readyplayer.me/{login["skin"]}.glb", $"https://models.readyplayer.me/{login["skin"]}.jpg");
        }
        GameInfoConfig.PlayerInfo = null;   // as at the start: the answer to 119 sets it
        GameManager.GamePlayerDis.Clear();

        Start.SceneBuilders.Build("Texas Poker");   // App opens the socket; on its opening the client asks for 120, then 119
        Thread.Sleep(3500);
        Assert.True(Frames.TickUntil(() => SelectChairPanel.instance != null));
        Assert.True(Frames.TickUntil(() => tableStates > 0, 10000, true));
        Assert.Empty(exceptions);
    }
}

// A link to a seeded space (PlayerMapsMgr reads a space id of six characters) takes the player to it at the next
// landing: here a deep link (Startup) while on the map, then a flight.
public class StandInLinkTests
{
    static double Km(double lng, double lat)
    {
        double3 a = UnityEngine.Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight;
        double r = Math.PI / 180, dLat = (lat - a.y) * r, dLng = (lng - a.x) * r;
        double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(a.y * r) * Math.Cos(lat * r) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(h));
    }

    [Fact]
    public void ALinkToASeededSpaceTakesThePlayerThere()
    {
        using var map = new WorldMapTests.Map();
        float settled = Time.time + 5;   // the landing's last steps over
        Assert.True(Frames.TickUntil(() => WorldMapTests.Map.Ready && Time.time >= settled));
        Application.ActivateDeepLink("calrinia://open?space=020002");   // River Stage, by the Eiffel Tower
        Assert.Equal("mylandmetaverse:020002", GameStart.CurrentSpaceId);
        var search = GameObject.Find("ForwardGeocoderCanvas").transform;
        search.Find("InputFieldCoordinates").GetComponent<InputField>().text = "-33.8568,151.2153";   // a flight to Sydney
        search.Find("BtnLatLngTeleport").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

        Assert.True(Frames.TickUntil(() => GameStart.CurrentSpaceId == "" && WorldMapTests.Map.Ready && Km(2.2945, 48.8584) < 1, 30000));
        Assert.True(Frames.TickUntil(() => LocalData.allAroundSpacesDict.TryGetValue("020002", out var space) && space != null, 20000));
    }
}
