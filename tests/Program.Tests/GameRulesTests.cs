using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using WheelOfFortune.Model;
using WheelOfFortune.Wheel;
using Xunit;
using Object = UnityEngine.Object;

public class GameRulesTests
{
    // ---- music file info (ToolMgr.ReadMp3, as UploadMusic calls it) ----

    // An ID3v2.3 text frame: id, plain 32-bit size, flags, then encoding 3 (UTF-8) and the text.
    static byte[] Id3Frame(string id, string text)
    {
        byte[] body = new byte[] { 3 }.Concat(Encoding.UTF8.GetBytes(text)).ToArray();
        int n = body.Length;
        return Encoding.ASCII.GetBytes(id).Concat(new byte[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n, 0, 0 }).Concat(body).ToArray();
    }

    // An ID3v2 tag (size syncsafe) before seconds of silent MPEG-2.5 Layer III frames (8 kHz, 8 kbps, mono:
    // 72 bytes and 576 samples, 72 ms, each; zero side info decodes as silence).
    static string WriteMp3(double seconds, params byte[][] id3Frames)
    {
        var bytes = new List<byte>();
        if (id3Frames.Length > 0)
        {
            int size = id3Frames.Sum(f => f.Length);
            bytes.AddRange(new byte[] { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, (byte)((size >> 21) & 0x7F), (byte)((size >> 14) & 0x7F), (byte)((size >> 7) & 0x7F), (byte)(size & 0x7F) });
            foreach (var f in id3Frames) bytes.AddRange(f);
        }
        int frames = (int)Math.Ceiling(seconds / 0.072);
        for (int i = 0; i < frames; i++)
        {
            bytes.AddRange(new byte[] { 0xFF, 0xE3, 0x18, 0xC0 });
            bytes.AddRange(new byte[68]);
        }
        string path = Path.Combine(Path.GetTempPath(), "gamerules-" + Guid.NewGuid().ToString("N") + ".mp3");
        File.WriteAllBytes(path, bytes.ToArray());
        return path;
    }

    static T WithToolMgr<T>(Func<T> body)
    {
        var go = new GameObject("ToolMgr");
        go.AddComponent<ToolMgr>();
        try { return body(); }
        finally { Object.DestroyImmediate(go); }
    }

    // The title and artist come from the ID3 frames and the "mm:s" duration from decoding the frames;
    // a file without a tag, or with an extension NAudio does not decode (duration 0), still gives the time fields.
    [Theory]
    [InlineData(65.0, true, "mp3", "01", "5")]
    [InlineData(600.0, false, "mp3", "10", "0")]
    [InlineData(3.0, false, "ogg", "00", "0")]
    public void ReadMp3GivesTitleArtistAndMinutesSeconds(double seconds, bool tagged, string ext, string minutes, string secs)
    {
        string path = tagged ? WriteMp3(seconds, Id3Frame("TIT2", "晴天"), Id3Frame("TPE1", "Jay")) : WriteMp3(seconds);
        try
        {
            string[] tags = WithToolMgr(() => ToolMgr.ReadMp3(path, ext));
            Assert.Equal(tagged ? "晴天" : null, tags[0]);
            Assert.Equal(tagged ? "Jay" : null, tags[1]);
            Assert.Equal(minutes, tags[4]);
            Assert.Equal(secs, tags[5]);
        }
        finally { File.Delete(path); }
    }

    // A tag past 16 KB (cover art, long comments) has a non-zero second size byte: the whole tag is still scanned.
    [Fact]
    public void ReadMp3FindsTheTitleAfterALargeFrame()
    {
        string path = WriteMp3(1.0, Id3Frame("COMM", new string('x', 17000)), Id3Frame("TIT2", "Title"));
        try
        {
            string[] tags = WithToolMgr(() => ToolMgr.ReadMp3(path, "mp3"));
            Assert.Equal("Title", tags[0]);
        }
        finally { File.Delete(path); }
    }

    // The frame size from the header fields: 144 * bitrate / sampling rate (+1 with padding); a layer or
    // sampling rate of 0 (invalid header) gives 0 instead of dividing by zero.
    [Theory]
    [InlineData(3, 128, 44100, 0, 417)]
    [InlineData(3, 128, 44100, 1, 418)]
    [InlineData(0, 128, 44100, 0, 0)]
    [InlineData(3, 128, 0, 0, 0)]
    public void Mp3FrameSizeFollowsTheHeaderTable(int layer, int bitrate, int rate, int padding, int size)
    {
        var frame = new ToolMgr.Mp3Frame { version = 1, layer = layer, bitrate = bitrate, samplingRate = rate, paddingBits = padding };
        frame.CalcFrameSize();
        Assert.Equal(size, frame.frameSize);
    }

    // ---- the music list (ToolMgr.GetMusicList: Utility.JSON and MusicModel.ToModel) ----

    // A "200" reply's data entries, music records (id, name, fileName, path, duration), become MusicModels (numbers as
    // text, the extension from the file name, a key the entry lacks stays null); any other status gives the caller no list.
    [Theory]
    [InlineData("200", true)]
    [InlineData("500", false)]
    public void GetMusicListTurnsA200ReplyIntoMusicModels(string status, bool listed)
    {
        using var server = new LocalServer("{\"status\":\"" + status + "\",\"message\":\"ok\",\"data\":[" +
            "{\"id\":7,\"name\":\"晴天\",\"duration\":\"04:29\",\"fileName\":\"qing.tian.mp3\",\"path\":\"music/7.mp3\"}," +
            "{\"id\":8,\"name\":\"Rain\"}]}");
        var go = new GameObject("ToolMgr");
        try
        {
            List<MusicModel> models = null;
            go.AddComponent<ToolMgr>().GetMusicList(list => models = list);
            Assert.True(Frames.TickUntil(() => server.Requests.Count == 1));
            Assert.Equal(listed, Frames.TickUntil(() => models != null, listed ? 5000 : 500));
            Assert.Equal($"/api/v1/game/music?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&pageNumber=1&pageSize=1000", server.Requests.First().Url);
            if (!listed) return;
            Assert.Equal(new[] { "7", "8" }, models.Select(m => m.MusicId));
            Assert.Equal(("晴天", "04:29", "mp3", "music/7.mp3"), (models[0].MusicName, models[0].MusicLength, models[0].MusicExtensions, models[0].Url));
            Assert.Equal(("Rain", null, null, null), (models[1].MusicName, models[1].MusicLength, models[1].MusicExtensions, models[1].Url));
        }
        finally { Object.DestroyImmediate(go); }
    }

    // ---- buildings placed from config.txt (LocalINIReader) ----

    // [Prefabs] BuildingPrefabList holds "prefabPath@lat,lng" entries joined by ':'; each gives a building with
    // its prefab path and position, and an entry without '@' is skipped.
    [Fact]
    public void BuildingPrefabListGivesOneBuildingPerPathAtLatLng()
    {
        string config = Path.Combine(Application.streamingAssetsPath, "config.txt");
        string saved = File.ReadAllText(config);
        try
        {
            File.WriteAllText(config, saved + "\n[Prefabs]\nBuildingPrefabList=Buildings/Tower@40.7,-74.01:broken:Buildings/Hall@51.5,-0.12\n");
            List<CustomSingleBuilding> buildings = LocalINIReader.BuildingPrefabsAndTileId;
            Assert.Equal(new[] { "Buildings/Tower", "Buildings/Hall" }, buildings.Select(b => b.PrefabPath));
            Assert.Equal((40.7, -74.01), (buildings[0].LatLng.x, buildings[0].LatLng.y));
            Assert.Equal((51.5, -0.12), (buildings[1].LatLng.x, buildings[1].LatLng.y));
        }
        finally
        {
            File.WriteAllText(config, saved);
            // The reader keeps what it read for the whole run; make it read the file again.
            typeof(LocalINIReader).GetField("_buildingPrefabList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
            typeof(LocalINIReader).GetField("_buildingPrefabAndLocations", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    // ---- the wheel of fortune (WheelHandler, as GameHandler.SpinClick drives it) ----

    // Only slice 2 of 4 has weight, so the pick lands on it; the wheel turns for SpinDuration until that slice
    // is at the top (z = 2 * 90), then runs the end action once. SpinWheel during a spin is ignored.
    [Fact]
    public void SpinWheelStopsWithTheWeightedSliceAtTheTop()
    {
        var go = new GameObject("Wheel");
        try
        {
            var wheel = go.AddComponent<WheelHandler>();
            for (int i = 0; i < 4; i++) wheel.Contents.Add(new WheelContent { Name = "Reward" + i, Index = i, Weight = i == 2 ? 1f : 0f });
            int started = 0;
            var ended = new List<WheelContent>();
            wheel.SpinStartAction(() => started++);
            wheel.SpinEndAction(content => ended.Add(content));
            float t0 = Time.time;

            wheel.SpinWheel();
            wheel.SpinWheel();

            Assert.True(EngineLoop.RunUntil(() => ended.Count > 0, 1000));
            Assert.True(Time.time - t0 >= wheel.SpinDuration);
            Assert.Equal(1, started);
            Assert.Equal("Reward2", Assert.Single(ended).Name);
            Assert.Equal(0f, Mathf.DeltaAngle(go.transform.localEulerAngles.z, 180f), 2);
            Assert.False(wheel.IsSpinning);
        }
        finally { Object.DestroyImmediate(go); }
    }

    // ---- saved vectors, rankings, curves, bounds ----

    // Space data stores vectors as "x,y,z" or Vector3.ToString()'s "(x, y, z)"; anything else gives false and zero.
    [Theory]
    [InlineData("1,2.5,-3", true, 1f, 2.5f, -3f)]
    [InlineData("(0.5, 10.0, 7.0)", true, 0.5f, 10f, 7f)]
    [InlineData("1,2", false, 0f, 0f, 0f)]
    [InlineData("1,x,3", false, 0f, 0f, 0f)]
    [InlineData(null, false, 0f, 0f, 0f)]
    public void StringToV3ReadsSavedVectors(string text, bool ok, float x, float y, float z)
    {
        Assert.Equal(ok, DataTypeTran.StringToV3(text, out Vector3 v));
        Assert.Equal(new Vector3(x, y, z), v);
    }

    static Text Label(GameObject row) { var go = new GameObject("Text"); go.transform.SetParent(row.transform); return go.AddComponent<Text>(); }

    // A kill lands on the team's ranking 500 ms later: the player's row shows the new count and the rows are
    // re-sorted by kills, highest first, marked 1st, 2nd, 3rd.
    [Fact]
    public void AKillUpdateResortsTheRankingByKills()
    {
        var panelGo = new GameObject("BattleRanking");
        panelGo.SetActive(false); // a closed panel: no local player is looked up
        var content = new GameObject("Content");
        try
        {
            var panel = panelGo.AddComponent<BattleRanking>();
            panel.battleRankItemContent = content.transform;
            var players = new[] { ("A", 1), ("B", 5), ("C", 3) }.Select(p => new BattlePlayerData { playerId = p.Item1, playerName = p.Item1, killCount = p.Item2 }).ToArray();
            foreach (var p in players)
            {
                var row = new GameObject(p.playerName);
                row.transform.SetParent(content.transform);
                var item = row.AddComponent<BattleRankingItem>();
                (item.txtTopThree, item.txtPlayerName, item.txtKillCount, item.txtDeathCount, item.txtAssistCount) = (Label(row), Label(row), Label(row), Label(row), Label(row));
                item.SetBattleRankingItemInfo(p.playerName, p.killCount, 0, 0, CampType.Enemy);
                panel.battleRankingItemsUIDict.Add(p, item);
            }

            players[2].killCount = 9;
            EngineLoop.Post(() => panel.UpdateBattleRankingItemInfo(players[2]));

            Assert.True(Frames.TickUntil(() => content.transform.GetChild(0).name == "C"));
            var rows = Enumerable.Range(0, 3).Select(i => content.transform.GetChild(i).GetComponent<BattleRankingItem>()).ToArray();
            Assert.Equal(new[] { "C", "B", "A" }, rows.Select(r => r.name));
            Assert.Equal(new[] { "1st", "2nd", "3rd" }, rows.Select(r => r.txtTopThree.text));
            Assert.Equal("9", rows[0].txtKillCount.text);
        }
        finally { Object.DestroyImmediate(panelGo); Object.DestroyImmediate(content); }
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"{expected} != {actual}");

    // The cubic curve runs from the first to the last control point in the object's space (t clamped to 0..1);
    // the velocity is the tangent without the object's translation.
    [Fact]
    public void BezierCurveGivesWorldPointsAndTangents()
    {
        var go = new GameObject("Curve");
        try
        {
            go.transform.position = new Vector3(10f, 0f, 0f);
            var curve = go.AddComponent<BezierCurve>();
            curve.points = new[] { Vector3.zero, new Vector3(0f, 3f, 0f), new Vector3(3f, 3f, 0f), new Vector3(3f, 0f, 0f) };
            Near(new Vector3(10f, 0f, 0f), curve.GetPoint(0f));
            Near(new Vector3(11.5f, 2.25f, 0f), curve.GetPoint(0.5f));
            Near(new Vector3(13f, 0f, 0f), curve.GetPoint(2f));
            Near(new Vector3(4.5f, 0f, 0f), curve.GetVelocity(0.5f));
            Near(Vector3.up, curve.GetDirection(0f));
        }
        finally { Object.DestroyImmediate(go); }
    }

    // How a space's removal area is sized: the renderers' boxes are merged (a "calrinia_plane_mesh" replaces
    // them all) and the footprint shrinks by 80 % under 100, 70 % up to 400, else 40 %, times calcPara;
    // under 50 gives no area.
    [Theory]
    [InlineData(40f, 1f, false, 0f)]
    [InlineData(80f, 1f, false, 16f)]
    [InlineData(200f, 1f, false, 60f)]
    [InlineData(200f, 0.5f, false, 130f)]
    [InlineData(500f, 1f, false, 300f)]
    [InlineData(80f, 1f, true, 16f)]
    public void GetObjectBoundsShrinksTheFootprintBySize(float side, float calcPara, bool planeAfterBigPart, float expected)
    {
        var space = new GameObject("Space");
        try
        {
            void Part(string name, float size)
            {
                var part = new GameObject(name);
                part.transform.SetParent(space.transform);
                part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-size / 2, 0f, -size / 2), new Vector3(size / 2, 10f, size / 2) } };
                part.AddComponent<MeshRenderer>();
            }
            if (planeAfterBigPart) Part("Roof", 600f);
            Part(planeAfterBigPart ? "calrinia_plane_mesh" : "Floor", side);

            Bounds bounds = MathCalc.GetObjectBounds(space.transform, calcPara);
            Assert.Equal(expected, bounds.size.x, 3);
            Assert.Equal(expected, bounds.size.z, 3);
        }
        finally { Object.DestroyImmediate(space); }
    }

    // PolygonCollionCheck cuts along the box faces by corner index: 0..3 go round the top face from (-x, -z),
    // 4..7 the bottom face in the same order.
    [Fact]
    public void GetBoundsAllPointsListsTopThenBottomCorners()
    {
        Vector3[] corners = MathCalc.GetBoundsAllPoints(new Bounds(new Vector3(1f, 2f, 3f), new Vector3(2f, 4f, 6f)));
        Assert.Equal(new[] { new Vector3(0f, 4f, 0f), new Vector3(2f, 4f, 0f), new Vector3(2f, 4f, 6f), new Vector3(0f, 4f, 6f) }, corners.Take(4));
        Assert.Equal(corners.Take(4).Select(c => c - new Vector3(0f, 4f, 0f)), corners.Skip(4));
    }

    // ---- CommonFunction, Debugger ----

    // The X-Calrinia-Auth header: NetData.rsaKeyValue RSA-encrypted (PKCS#1 v1.5, random padding) with the
    // 2048-bit NetData.rsaKey, as Base64 (the project holds no private key to decrypt it).
    [Fact]
    public void RSAEncryptGivesA2048BitBase64Ciphertext()
    {
        string first = CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue);
        string second = CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue);
        Assert.Equal(256, Convert.FromBase64String(first).Length);
        Assert.NotEqual(first, second);
    }

    // Custom images are shown only near the map centre: within 0.5 degrees in latitude and in longitude.
    [Theory]
    [InlineData("40.70,-74.04", "40.90,-74.30", true)]
    [InlineData("40.70,-74.04", "41.30,-74.04", false)]
    [InlineData("40.70,-74.04", "40.70,-74.60", false)]
    public void IsLatLngNeighboringAllowsHalfADegreeEachWay(string a, string b, bool near)
    {
        Assert.Equal(near, CommonFunction.IsLatLngNeighboring(a, b));
    }

    // Every game log goes through Debugger, which stays silent until isShowLog (config [Debug] Log) is on.
    [Fact]
    public void DebuggerLogsOnlyWhileIsShowLogIsOn()
    {
        var seen = new List<string>();
        Application.LogCallback listener = (condition, stack, type) => { if (condition.StartsWith("rules:")) lock (seen) seen.Add(condition); };
        bool was = Debugger.isShowLog;
        Application.logMessageReceived += listener;
        try
        {
            Debugger.isShowLog = false;
            Debugger.Log("rules: hidden");
            Debugger.LogError("rules: hidden error");
            Debugger.isShowLog = true;
            Debugger.LogError("rules: shown");
            Assert.Equal(new[] { "rules: shown" }, seen);
        }
        finally
        {
            Application.logMessageReceived -= listener;
            Debugger.isShowLog = was;
        }
    }

    // ---- the roulette's result line (GameHandler.TextAnimation, repeated every frame as its Start sets it) ----

    // An empty amount field (cleared by the player, or never set by a buy-in) counts as 0: the repeated result line
    // still comes out.
    [Fact]
    public void RouletteResultLineCountsAnEmptyAmountAsZero()
    {
        var go = new GameObject("UIRoulette");
        go.SetActive(false); // a closed panel: only the repeated result line runs
        try
        {
            var game = go.AddComponent<WheelOfFortune.Handler.GameHandler>();
            var amount = new GameObject("Amount");
            amount.transform.SetParent(go.transform);
            var line = Label(go);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(WheelOfFortune.Handler.GameHandler).GetField("_inputField", flags).SetValue(game, amount.AddComponent<InputField>());
            typeof(WheelOfFortune.Handler.GameHandler).GetField("animatedText", flags).SetValue(game, line);
            typeof(WheelOfFortune.Handler.GameHandler).GetField("textAnimationActive", flags).SetValue(game, true);

            game.InvokeRepeating("TextAnimation", 0f, 0.000015f);
            EngineLoop.Tick();
            EngineLoop.Tick();

            Assert.Equal("Actual number:1 Played amoun:  Result:+0.00", line.text);
        }
        finally { Object.DestroyImmediate(go); }
    }

    // ---- the enemy jet's flight AI (LorriRo2, the J31's; BattleMgr tags the jet "Enemy", the route is the scene's) ----

    // A jet attacking a target behind it, not lined up, breaks off once its break-off time (58 s) has passed: it turns.
    [Fact]
    public void AnAttackingJetWithItsTargetBehindBreaksOff()
    {
        EngineLoop.RunUntil(() => Time.time > 60f, 100, 1f);
        var route = new GameObject("EnemyRoute") { tag = "Enemy" };
        var point = new GameObject("Point");
        point.transform.SetParent(route.transform);
        point.transform.position = new Vector3(0f, 500f, 2000f);
        var jet = new GameObject("J31") { tag = "Enemy" };
        jet.SetActive(false);
        var target = new GameObject("Player");
        try
        {
            jet.AddComponent<Rigidbody>().useGravity = false;
            new GameObject("Gun").AddComponent<LorriRo.IWeapon>().transform.SetParent(jet.transform);
            var ai = jet.AddComponent<LorriRo.LorriRo2>();
            (ai.IWeapons, ai.TargetTag, ai.info) = (new LorriRo.IWeapon[0], new string[0], new LorriRo.LorriRo2.Info { Alt = 500f });
            jet.transform.position = new Vector3(0f, 500f, 0f);      // nose along +z
            target.transform.position = new Vector3(0f, 500f, -400f); // behind, within its attack range
            jet.SetActive(true);
            (ai.info.Target, ai.info.AIstate) = (target, LorriRo.State.Attacking);

            Assert.True(EngineLoop.RunUntil(() => ai.info.AIstate == LorriRo.State.Turn, 10));
        }
        finally { Object.DestroyImmediate(jet); Object.DestroyImmediate(target); Object.DestroyImmediate(route); }
    }
}
