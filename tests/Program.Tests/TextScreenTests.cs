using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using MS;
using Newtonsoft.Json.Linq;
using Start;
using UnityEngine;
using Xunit;

// The start program's text screen on the map, as a person types its commands: the seeded player signed in (GameSession),
// each command run by TextScreen.Run between frames that the start program's Player.Frame plays.
public class TextScreenTests : IDisposable
{
    readonly GameSession session = new GameSession();

    public TextScreenTests()
    {
        try { session.EnterMap(); }
        catch { session.Dispose(); throw; }
    }

    public void Dispose() => session.Dispose();

    static void Frames(int count) { for (int i = 0; i < count; i++) Player.Frame(1f / 60f); }

    static bool FramesUntil(Func<bool> done, int ms = 15000)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.ElapsedMilliseconds > ms) return false;
            Player.Frame(1f / 60f);
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }

    static string Show()
    {
        var output = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { TextScreen.Run("show"); }
        finally { Console.SetOut(output); }
        return text.ToString();
    }

    // `hold W 2` in run mode: W is down in the first frame, held 2 s (120 frames), up in the frame after; the player
    // walks forward meanwhile (NetPlayerControl reads the held key), about two metres.
    [Fact]
    public void HoldKeepsTheKeyDownForItsSecondsAndThePlayerWalks()
    {
        TextScreen.Run("click UIMain/btnRun");
        var player = PlayerRolesMaster.Ins.localPlayer;
        Assert.True(FramesUntil(() => player.GetComponent<MirrorPlayer>().currPlayerState == "Run" && LocalData.isCanCtrlUser
            && player.GetComponent<NetPlayerControl>().m_isGrounded));   // landed
        var frames = new List<(bool Down, bool Held, bool Up)>();
        Action watch = () => frames.Add((Input.GetKeyDown(KeyCode.W), Input.GetKey(KeyCode.W), Input.GetKeyUp(KeyCode.W)));
        EngineLoop.Updated += watch;
        var start = player.position;
        try
        {
            TextScreen.Run("hold W 2");
            Frames(130);
        }
        finally { EngineLoop.Updated -= watch; }

        Assert.Equal(120, frames.Count(f => f.Held));
        Assert.Equal((true, true, false), frames[0]);
        Assert.Equal(1, frames.Count(f => f.Down));
        Assert.Equal((false, false, true), frames[120]);
        Vector3 moved = player.position - start;
        Assert.True(new Vector2(moved.x, moved.z).magnitude is > 2f and < 3f, "moved " + moved);   // 0.4 m a second times m_moveSpeed 3
    }

    // Rows of one name: `show` numbers them and a click takes the number: the offline air battle's second flag.
    [Fact]
    public void ShowNumbersSameNamedRowsAndClickTakesTheNumber()
    {
        TextScreen.Run("click UIMain/btnPlayGames");
        Assert.True(FramesUntil(() => Show().Contains("GameRoomList/Offline")));
        TextScreen.Run("click UIJoinOrCreateGame/ScrollView/GameRoomList/Offline");
        Assert.True(FramesUntil(() => Show().Contains("GameList/AirBattle")));
        TextScreen.Run("click UIJoinOrCreateGame/ScrollView/GameList/AirBattle");
        Assert.True(FramesUntil(() => Show().Contains("NationalFlagItem[5]")));
        var lines = Show().Split('\n');
        string flag = lines.Single(l => l.Contains("NationalFlagItem[2]/Flag")).Trim().Substring("button ".Length).Trim();
        string country = lines.Single(l => l.Contains("NationalFlagItem[2]/Name")).Split('"')[1];

        TextScreen.Run("click " + flag);

        Assert.Equal("France", country);
        Assert.Equal(country, GameData.currRoomData.countryName);
    }

    // What `show` lists a click reaches: nothing under an object scaled to nothing (the SpaceLikesAndViews panel of a
    // space that is not near).
    [Fact]
    public void EveryButtonShowListsIsOneAClickReaches()
    {
        Assert.True(FramesUntil(() => Show().Contains("SpaceLikesAndViews") && UnityEngine.Object.FindObjectsOfType<SpaceLikesAndViews>().Any(s => s.rectTf.localScale == Vector3.zero)));
        var buttons = Show().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("button ")).Select(l => l.Substring(7).Replace(" (not interactable)", "").Trim()).ToList();
        Assert.Contains(buttons, b => b.EndsWith("/Panel/Content/btnEnterOrExitSpace"));
        Assert.All(buttons, b => TextScreen.Find(b));
    }

    // UIMyObjectsInWorld's save (an async void click handler) of an object that is not near (not in the nearby objects)
    // tells so ("Save GlobalObject Failed !"), nothing is thrown, and the game plays on.
    [Fact]
    public void SavingAnObjectThatIsNotNearTellsSoAndTheGamePlaysOn()
    {
        using var http = new HttpClient();
        string server = Environment.GetEnvironmentVariable("PROGRAM_SERVER");
        var reply = http.PostAsync(server + "/api/v1/game/editor/material/addInfo", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId, ["materialId"] = "00000", ["coordinate"] = "139.6917,35.6895,10",
            ["json"] = "{\"singleObjectsData\":[{\"fileID\":\"00000\",\"displayName\":\"Far booth\",\"objectType\":\"PhotoBooth\",\"scale\":1}]}",
        })).Result.Content.ReadAsStringAsync().Result;
        string id = JObject.Parse(reply)["data"]["id"].ToString();
        var logged = new List<string>();
        Application.LogCallback log = (condition, stack, type) => { if (type == LogType.Exception && stack.Contains(nameof(UIMyObjectsInWorld))) logged.Add(condition); };   // the save's own
        Application.logMessageReceived += log;
        try
        {
            TextScreen.Run("click UIMain/GlobalObjectsListBtn");
            Assert.True(FramesUntil(() => Show().Contains("/Buttons/SaveBtn")));
            if (!Show().Contains("Far booth")) TextScreen.Run("click UIMyObjectsInWorld/lastPageBtn");   // the newest is on the last page
            Assert.True(FramesUntil(() => Show().Contains("Far booth")));
            string name = Show().Split('\n').Select(l => l.Trim()).Single(l => l.EndsWith("/Name = \"Far booth\"")).Substring("text ".Length).Trim();

            TextScreen.Run("click " + name.Substring(0, name.LastIndexOf("/Name")) + "/Buttons/SaveBtn");
            Frames(2);

            Assert.True(FramesUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>() is UIAnimTip2D tip && tip.IsOpen && tip.tip == "Save GlobalObject Failed !"));
            Assert.Empty(logged);
            TextScreen.Run("click UIMyObjectsInWorld/buttonClose");
            TextScreen.Run("click UIMain/btnPlayGames");
            Assert.True(FramesUntil(() => UIMgr.Ins.GetUI<UIJoinOrCreateGame>() is UIJoinOrCreateGame games && games.IsOpen));
        }
        finally
        {
            Application.logMessageReceived -= log;
            http.PostAsync(server + "/api/v1/game/editor/material/deleteInfo", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId, ["id"] = id,
            })).Wait();
        }
    }
}
