using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CesiumForUnity;
using Mirror;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Start;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The world map against the game-server stand-in, entered once for the class as a person enters it: the start scene
// "Login" (start program's scene builder), the seeded player's platform login through UILogin, PlatformLogin loading
// "PlayerMaps", whose objects the start program's scene builder makes; PlayerMapsMgr then hosts and the local player is
// dropped. The jobs run from the scene's objects and panels. Requests reach the stand-in through its settings (.ci/run).
public class WorldMapTests : IClassFixture<WorldMapTests.Map>
{
    const double TaipeiLng = 121.5651, TaipeiLat = 25.0336;   // the saved place (a seeded removed tile lies there)

    public sealed class Map : IDisposable
    {
        public readonly string UserId, SessionId;
        public readonly double3 Entered;            // the camera's globe place once the player was dropped
        public readonly List<string> RemovedTiles;  // what the entry fetched
        public readonly int LinkPort = LocalServer.FreePort();
        static readonly string[] Keys = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre, LocalData.childLoginWinName, NetData.playerNamePre, NetData.passwordPre };
        readonly string[] savedPrefs = Keys.Select(k => PlayerPrefs.GetString(k, k == LocalData.childLoginWinName ? nameof(SelectLoginType) : "")).ToArray();
        // The login and the map change the game's statics (the signed-in user, the player's state flags): they are put back.
        readonly List<(FieldInfo, object)> statics = new[] { typeof(GameStart), typeof(LocalData), typeof(MathCalc) }
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
            .Where(f => !f.IsInitOnly && !f.IsLiteral && (f.FieldType.IsValueType || f.FieldType == typeof(string)))
            .Select(f => (f, f.GetValue(null))).ToList();
        readonly List<string> removedTiles = MathCalc.RemovedTiles.ToList();
        // The scene's objects that register themselves: their static Ins would outlive them.
        readonly List<(MemberInfo, object)> instances = new[] { typeof(SearchGeocodeUserInput), typeof(PlayerCoordinates), typeof(BattleMgr),
                typeof(MyNetworkServer), typeof(MirrorPlayer), typeof(MyNetworkManager), typeof(ChatAuthenticator),
                typeof(Photon.Voice.Unity.UtilityScripts.ConnectAndJoin), typeof(Battlehub.RTHandles.RuntimeSceneComponent) }
            .Select(t => (MemberInfo)t.GetField("Ins") ?? t.GetProperty("Ins"))
            .Select(m => (m, m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null))).ToList();
        readonly Action<Scene, LoadSceneMode> build;

        public Map()
        {
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
                "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SSL_CERT_FILE")), "the stand-in's CA is not exported");
            MathCalc.RemovedTiles.Clear();   // what the entry fetches, not what an earlier test removed (put back after)
            PlayerPrefs.SetString(LocalData.currLongitudePre, TaipeiLng.ToString());
            PlayerPrefs.SetString(LocalData.currLatitudePre, TaipeiLat.ToString());
            PlayerPrefs.SetString(LocalData.currHeightPre, "250");
            // The player builds a scene's objects when it loads; the links' socket gets a free port (an inspector value).
            build = (scene, mode) =>
            {
                if (scene.name != "PlayerMaps") return;
                SceneBuilders.Build("PlayerMaps");
                Object.FindObjectOfType<MyWebSocketServer>().port = LinkPort;
            };
            SceneManager.sceneLoaded += build;
            SceneManager.LoadScene("Login");
            EngineLoop.Tick();
            SceneBuilders.Build("Login");
            Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
            GameStart.CurrentSpaceId = "";   // no start argument: the test host's own command line is none of the game's

            var login = UIMgr.Ins.GetUI<UILogin>();
            Click(login.transform.Find("SelectLoginType/btnPlatformLogin").GetComponent<Button>());
            EngineLoop.Tick();
            var window = login.GetComponentInChildren<PlatformLogin>();
            window.inputUserName.text = "player@example.com";
            window.inputPassword.text = "player-pass";
            Click(window.LoginBtn);

            Assert.True(Frames.TickUntil(() => Player != null && Ready, 30000));
            Frames.TickUntil(() => MathCalc.RemovedTiles.Count > 0, 10000);   // PlayerCoordinates' request is a coroutine
            UserId = GameStart.CurrentUserId;
            SessionId = GameStart.SessionId;
            Entered = UnityEngine.Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
            RemovedTiles = MathCalc.RemovedTiles.ToList();
        }

        public static MirrorPlayer Player => PlayerRolesMaster.Ins?.localPlayer?.GetComponent<MirrorPlayer>();

        // Dropped and free to move: nothing loading, the controls back.
        public static bool Ready => !Player.isLoading && !LocalData.isLoading && LocalData.isCanCtrlUser;

        public void Dispose()
        {
            SceneManager.sceneLoaded -= build;
            try { GameStart.getNetworkingController().CloseSocket(); }
            catch (NullReferenceException) { }   // the socket had closed already
            SceneManager.LoadScene("Startup");   // the map's objects go: PlayerMapsMgr stops the host
            EngineLoop.Tick();
            NetworkClient.Shutdown();
            NetworkServer.Shutdown();
            foreach (var o in new Component[] { Startup.Ins, Framework.Ins, GameStart.INSTANCE, MyNetworkManager.Ins })
                if (o != null) Object.DestroyImmediate(o.gameObject);
            (Startup.Ins, GameStart.INSTANCE) = (null, null);
            typeof(Application).GetField("deepLinkActivated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ChatAuthenticator.playerNamesAndSkinCodes.Clear();
            for (int i = 0; i < Keys.Length; i++) PlayerPrefs.SetString(Keys[i], savedPrefs[i]);
            foreach (var (field, value) in statics) field.SetValue(null, value);
            foreach (var (member, value) in instances)
                if (member is FieldInfo f) f.SetValue(null, value); else ((PropertyInfo)member).SetValue(null, value);
            MathCalc.RemovedTiles.Clear();
            MathCalc.RemovedTiles.AddRange(removedTiles);
            LocalData.allAroundSpacesDict.Clear();
            LocalData.currAroundSpacesIdList.Clear();
        }
    }

    readonly Map map;
    public WorldMapTests(Map map) => this.map = map;

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
    static void Click(Toggle toggle) => toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

    static T Scene<T>(string path) where T : Component => GameObject.Find(path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1)).GetComponent<T>();

    static string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>() is UIAnimTip2D tip && tip.IsOpen ? tip.tip : null;

    static double3 Camera => UnityEngine.Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;

    static double Km(double3 a, double lng, double lat)
    {
        double r = Math.PI / 180, dLat = (lat - a.y) * r, dLng = (lng - a.x) * r;
        double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(a.y * r) * Math.Cos(lat * r) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(h));
    }

    // The player is dropped (a teleport has arrived) within a kilometre of the place.
    static bool ArrivedAt(double lng, double lat) => Map.Ready && Km(Camera, lng, lat) < 1;

    // Free to move, and the landing's last steps (IEReControlPlayer: 5 s) are over.
    static void Settle()
    {
        Assert.True(Frames.TickUntil(() => Map.Ready));
        Wait(5);
    }

    static void Wait(float seconds)
    {
        float until = Time.time + seconds;
        Frames.TickUntil(() => Time.time >= until);
    }

    // A teleport as the scene's search box takes it: the text in its field, then its button.
    static void Teleport(string field, string button, string text)
    {
        Settle();
        Scene<InputField>("ForwardGeocoderCanvas/" + field).text = text;
        Click(Scene<Button>("ForwardGeocoderCanvas/" + button));
    }

    // Entering the map after login: the host from config.txt with the local player spawned, the tiles removed around
    // the saved place fetched for it, the camera there, the chat, player info and 3D container panels open.
    [Fact]
    public void EnteringTheMapHostsAndDropsThePlayerAtTheSavedPlace()
    {
        Assert.True(NetworkServer.activeHost);
        Assert.True(Map.Player.isLocalPlayer);
        Assert.Equal(NetworkClient.localPlayer, Map.Player.netIdentity);
        Assert.Equal(new[] { "v1/3dtiles/datasets/CgA/files/taipei-101-podium.glb", "v1/3dtiles/datasets/CgA/files/taipei-101-plaza.glb" }, map.RemovedTiles);
        Assert.Equal(TaipeiLng, map.Entered.x, 6);
        Assert.Equal(TaipeiLat, map.Entered.y, 4);   // the drone hovers there, the camera 4 m behind it (south)
        Assert.NotNull(UIMgr.Ins.GetUI<UIChat>());
        Assert.NotNull(UIMgr.Ins.GetUI<UIPlayerInfo>());
        Assert.NotNull(UIMgr.Ins.GetUI<UIContainer3D>());
        Assert.True(UIMgr.Ins.GetUI<UIMain>().IsOpen);   // the chat and info panels do not take the main panel's place
    }

    // Once the player is in the map, PlayerMapsMgr reports its place over the game's socket every 3 s; the stand-in passes
    // it on to the other players' sockets.
    [Fact]
    public void ThePlayersPlaceIsReportedOverTheGamesSocket()
    {
        using var other = new ClientWebSocket();
        other.ConnectAsync(new Uri(Environment.GetEnvironmentVariable("PROGRAM_SERVER").Replace("http", "ws") + "/"), CancellationToken.None).Wait(5000);
        var received = new List<CommandMessage>();
        var buffer = new byte[8192];
        Task<WebSocketReceiveResult> next = null;
        Assert.True(Frames.TickUntil(() =>
        {
            next ??= other.ReceiveAsync(buffer, CancellationToken.None);
            if (!next.IsCompleted) return false;
            received.Add(JsonUtility.FromJson<CommandMessage>(Encoding.UTF8.GetString(buffer, 0, next.Result.Count)));
            next = null;
            return received.Last().cmd == PlayerCMD.RequestCoordinate;
        }, 15000));
        Assert.Equal(map.UserId, received.Last().id);
        Assert.Equal(2, received.Last().val.Split(',').Length);
    }

    // Teleports from the scene's search box: an address through Google's geocoding and elevation, or through Mapbox's
    // geocoding when GoogleMapsTeleport is off, and "latitude,longitude"; the flight ends at the place (the saved start
    // place for the next run), the reverse geocoding names it, the ground there is streamed in at the place's elevation,
    // and the flying player hovers above it (at least the drone's 50 m rule, which holds a lower drone up).
    [Theory]
    [InlineData("InputFieldAddress", "BtnAddressTeleport", "Eiffel Tower", true, 2.2945, 48.8584, "Eiffel Tower, Paris, France", 33)]
    [InlineData("InputFieldAddress", "BtnAddressTeleport", "Sydney Opera House", false, 151.2153, -33.8568, "Sydney Opera House, Sydney NSW, Australia", 4)]
    [InlineData("InputFieldCoordinates", "BtnLatLngTeleport", "35.3606, 138.7274", true, 138.7274, 35.3606, "Mount Fuji, Shizuoka, Japan", 3776)]
    public void TeleportingFliesThePlayerToThePlace(string field, string button, string text, bool google, double lng, double lat, string named, double ground)
    {
        LocalData.isGoogleMapsTeleport = google;

        Teleport(field, button, text);

        Assert.True(Frames.TickUntil(() => ArrivedAt(lng, lat) && PlayerCoordinates.Ins.currLocation == named, 20000));
        Assert.Equal(lng, double.Parse(PlayerPrefs.GetString(LocalData.currLongitudePre)), 0.01);
        Assert.Equal(lat, double.Parse(PlayerPrefs.GetString(LocalData.currLatitudePre)), 0.01);
        var geo = Object.FindObjectOfType<CesiumGeoreference>();
        double Height(Transform t) => CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(geo.TransformUnityPositionToEarthCenteredEarthFixed(
            new double3(t.position.x, t.position.y, t.position.z))).z;
        var tile = Object.FindObjectOfType<Cesium3DTileset>().transform.GetChild(0);
        Assert.True(Frames.TickUntil(() => Math.Abs(Height(tile) - ground) < 1 && Height(Map.Player.transform) - ground > 49, 20000),
            $"at {Height(Map.Player.transform)} m, the tile at {Height(tile)} m, the ground at {ground} m");
    }

    // A place nobody knows and a text that is not "latitude,longitude" leave the player where it is, with the game's tip.
    [Theory]
    [InlineData("InputFieldAddress", "BtnAddressTeleport", "Nowhere Such Street", "The address you entered is incorrect. Please try again.")]
    [InlineData("InputFieldCoordinates", "BtnLatLngTeleport", "north,east", "You need to enter latitude and longitude, separated by a comma. Please try again in the specified format.")]
    public void ABadPlaceKeepsThePlayerWhereItIs(string field, string button, string text, string tip)
    {
        LocalData.isGoogleMapsTeleport = true;
        Settle();
        var before = Camera;

        Teleport(field, button, text);

        Assert.True(Frames.TickUntil(() => Tip() == tip && Map.Ready));
        Assert.True(Km(Camera, before.x, before.y) < 0.01);
    }

    // A link's place, however it came — a deep link (Startup: "mylandmetaverse:") or the page's socket
    // (MyWebSocketServer: "calriniaMetaverse:") —, takes the player there once it next lands after a flight; a
    // six-character space id that the server does not know is dropped.
    [Theory]
    [InlineData("deep link", "2.3522,48.8566", true)]
    [InlineData("socket", "2.3522,48.8566", true)]
    [InlineData("socket", "abc123", false)]
    public void ALinksPlaceIsVisitedAfterTheNextLanding(string via, string link, bool visited)
    {
        LocalData.isGoogleMapsTeleport = true;
        Settle();
        if (via == "deep link") Application.ActivateDeepLink("https://calrinia.example/open?space=" + link);
        else
        {
            using var page = new ClientWebSocket();
            page.ConnectAsync(new Uri($"ws://127.0.0.1:{map.LinkPort}/"), CancellationToken.None).Wait(5000);
            page.SendAsync(Encoding.UTF8.GetBytes("calriniaMetaverse:" + link), WebSocketMessageType.Text, true, CancellationToken.None).Wait(5000);
            Assert.True(Frames.TickUntil(() => GameStart.CurrentSpaceId.EndsWith(link)));
        }
        // A flight (more than 0.1 degree) ends in a landing: to Sydney, or to Taipei when already near Sydney.
        var (lng, lat) = Km(Camera, 151.2153, -33.8568) > 100 ? (151.2153, -33.8568) : (TaipeiLng, TaipeiLat);

        Teleport("InputFieldCoordinates", "BtnLatLngTeleport", $"{lat},{lng}");

        if (visited) (lng, lat) = (2.3522, 48.8566);
        Assert.True(Frames.TickUntil(() => GameStart.CurrentSpaceId == "" && ArrivedAt(lng, lat), 20000));
    }

    // Searching a space by its id (UIMain's search button, UISearchSpace): a deployed space takes the player there, an
    // unknown id is refused.
    [Theory]
    [InlineData("020002", "Search success!", 2.2945, 48.8584)]
    [InlineData("no-such-space", "Space ID is incorrect or not exist. Please re-enter it.", double.NaN, double.NaN)]
    public void SearchingASpaceTakesThePlayerToIt(string spaceId, string result, double lng, double lat)
    {
        Settle();
        Click(UIMgr.Ins.GetUI<UIMain>().btnSearchSpace);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UISearchSpace>() is UISearchSpace s && s.IsOpen));
        var panel = UIMgr.Ins.GetUI<UISearchSpace>();
        panel.inputSpaceId.text = spaceId;

        Click(panel.btnSearch);

        Assert.True(Frames.TickUntil(() => panel.txtResult.text == result));
        if (double.IsNaN(lng)) { Click(panel.btnCancel); return; }
        Assert.True(Frames.TickUntil(() => ArrivedAt(lng, lat), 20000));
    }

    // MirrorPlayer's 5 s search finds the deployed spaces near the player (/editor/space/search), loads each one's record
    // (/editor/space) and places its space object at the record's place. Within a metre: after a flight the game puts each
    // space back at its CamViewDetectCube (SearchGeocodeUserInput.IEDelayComplete), whose globe place the cube's anchor
    // read from its float position, so a space placed before an earlier test's flight may lie some centimetres off.
    [Fact]
    public void TheSpacesAroundThePlayerArePlaced()
    {
        Teleport("InputFieldCoordinates", "BtnLatLngTeleport", "48.8584,2.2945");

        Assert.True(Frames.TickUntil(() => ArrivedAt(2.2945, 48.8584) && LocalData.allAroundSpacesDict.TryGetValue("020002", out var space)
            && space != null && space.GetComponent<CesiumGlobeAnchor>() != null, 20000));
        var place = LocalData.allAroundSpacesDict["020002"].GetComponent<CesiumGlobeAnchor>().positionGlobeFixed;
        var record = CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(2.2945, 48.8584, 35));
        Assert.True(math.length(place - record) < 1, $"placed {math.length(place - record)} m from its record's place");
    }

    // One of my undeployed spaces (saved for the test, so the seed's draft stays undeployed; UIMain's spaces button,
    // UIMySpaces) dragged onto the ground before the player, then, after a while (GameMgr's 5 s check has run), selected
    // there (the mouse pressed and let go on it: UISetSpaceGoData) and saved: with the list closed it stands where it
    // landed, shown with its panel, as the spaces around the player.
    [Fact]
    public void ADeployedSpaceIsShownWhereItWasDropped()
    {
        var user = (GameStart.CurrentUserId, GameStart.SessionId);
        string id = GameCodeMendTests.SaveSpace(user, new System.Text.Json.Nodes.JsonObject { ["ownerName"] = "Player One", ["templateID"] = "00003",
            ["templateName"] = "Gallery", ["spaceName"] = "Quay Draft", ["spaceBaseMaterialName"] = "Sand (Beach)" }, new System.Text.Json.Nodes.JsonObject());
        try { DeployAndSee(id); }
        finally { GameCodeMendTests.DeleteSpace(user, id); }
    }

    void DeployAndSee(string id)
    {
        var space = DropAndSelect(id);
        var landed = space.transform.position;
        Click(UIMgr.Ins.GetUI<UISetSpaceGoData>().spaceGoData.btnSave);

        Assert.True(Frames.TickUntil(() => Tip() == "Successfully deployed the space!", 10000));
        Click(UIMgr.Ins.GetUI<UIMySpaces>().btnClose);
        Wait(6);
        Assert.True(space.gameObject.activeSelf);
        Assert.Equal(Vector3.one, space.spaceLikesAndViews.rectTf.localScale);
        Assert.Equal(landed, space.transform.position);
    }

    // The space dropped as above and selected (UISetSpaceGoData open).
    static SpaceTemplate DropAndSelect(string id)
    {
        Settle();
        Click(UIMgr.Ins.GetUI<UIMain>().btnSpaces);
        GameObject row = null;
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIMySpaces>() is UIMySpaces p && p.myUndeployedContent.createdSpaceItemsDict.TryGetValue(id, out row)));
        var item = row.GetComponent<CreatedSpaceItem>();
        var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 20f, 0));   // on the ground before the player
        item.OnBeginDrag(e);
        Frames.TickUntil(() => false, 300);
        item.OnDrag(e);
        item.OnEndDrag(e);
        SpaceTemplate space = null;
        Assert.True(Frames.TickUntil(() => (space = Object.FindObjectsOfType<SpaceTemplate>().FirstOrDefault(s => s.spaceId == id)) != null
            && space.spaceLikesAndViews != null, 20000));
        Wait(6);
        Select();
        return space;
    }

    // The mouse pressed and let go on the space under it. MirrorPlayer times double clicks in real time (0.2 s): the
    // window is waited out first, so that a press right after the test's last one is no double click moving the player.
    static void Select()
    {
        System.Threading.Thread.Sleep(250);
        Input.Press(KeyCode.Mouse0);
        EngineLoop.Tick();
        Input.Release(KeyCode.Mouse0);
        EngineLoop.Tick(Time.fixedDeltaTime);   // a frame with a fixed step: PlayerMapsMgr reads the click in FixedUpdate
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UISetSpaceGoData>() is UISetSpaceGoData p && p.IsOpen), "the space was not selected");
    }

    // The grid floor: in the selected space's UISetSpaceGoData the grid floor toggle shows the floor panel and the 5 m cells
    // over its GridFloorRoot; a model and a map chosen, the left button pressed over a cell lays the tile; the save keeps
    // it in the space's `floor`. Deleted from the map (btnDelete), the space comes back from its saved data with the tile
    // under its GridFloorRoot, in the map's material.
    [Fact]
    public void AFloorTileLaidAndSavedIsBackOnTheSpacesLoad()
    {
        var user = (GameStart.CurrentUserId, GameStart.SessionId);
        string id = GameCodeMendTests.SaveSpace(user, new System.Text.Json.Nodes.JsonObject { ["ownerName"] = "Player One", ["templateID"] = "00003",
            ["templateName"] = "Gallery", ["spaceName"] = "Floor Draft", ["spaceBaseMaterialName"] = "Sand (Beach)" }, new System.Text.Json.Nodes.JsonObject());
        try
        {
            var space = DropAndSelect(id);
            var panel = UIMgr.Ins.GetUI<UISetSpaceGoData>();
            Click(panel.spaceGoData.toggleSetGridFloor);
            Click(panel.setGridFloor.floorModelItemsList[1].toggleFloor);
            Click(panel.setGridFloor.toggles[1]);
            Assert.True(Frames.TickUntil(() => panel.setGridFloor.floorMapsItemsList.Count == 2));
            Click(panel.setGridFloor.floorMapsItemsList[1].toggleFloor);
            GridTemplate cell = null;
            Assert.True(Frames.TickUntil(() => (cell = Object.FindObjectsOfType<GridTemplate>().FirstOrDefault(c => c.name == "7.5×7.5")) != null));
            Wait(1);   // the last cell is made; the grid's pass then ends (hiding the cells for a frame stops what they run)
            Input.SetMouse(UnityEngine.Camera.main.WorldToScreenPoint(cell.GetComponent<Collider>().bounds.center));
            Input.Press(KeyCode.Mouse0);
            EngineLoop.Tick();
            Input.Release(KeyCode.Mouse0);
            Assert.True(Frames.TickUntil(() => cell.floorModelObj?.GetComponent<FloorCtrl>() is FloorCtrl f && (f.floorName, f.mapsName) == ("Floor2", "Stone")));
            Click(panel.spaceGoData.btnSave);
            Assert.True(Frames.TickUntil(() => Tip() == "Successfully deployed the space!", 10000));
            Click(UIMgr.Ins.GetUI<UIMySpaces>().btnClose);
            Click(space.spaceLikesAndViews.btnEnterOrExitSpace);   // in and out: a deployed space is edited again once left
            EngineLoop.Run(3);
            Click(space.spaceLikesAndViews.btnEnterOrExitSpace);
            EngineLoop.Run(3);
            Input.SetMouse(UnityEngine.Camera.main.WorldToScreenPoint(space.transform.position));
            Assert.True(Frames.TickUntil(() => !panel.gameObject.activeSelf));
            Select();
            Click(panel.spaceGoData.btnDelete);
            Transform tile = null;
            Assert.True(Frames.TickUntil(() => (tile = Object.FindObjectsOfType<SpaceTemplate>().FirstOrDefault(s => s.spaceId == id && s != space)?
                .transform.Find("GridFloorRoot/Floor2")) != null, 20000));
            Assert.Equal((new Vector3(7.5f, 0, 7.5f), "Stone"), (tile.localPosition, tile.GetComponentInChildren<MeshRenderer>().sharedMaterial.name));
            Click(UIMgr.Ins.GetUI<UIMain>().btnFly);   // flying again, as the map was entered
        }
        finally { GameCodeMendTests.DeleteSpace(user, id); }
    }

    // The objects stored in the world: as the game saves them (addInfo: its JSON, "longitude,latitude,height").
    string Store(double lng, double lat, string name)
    {
        var json = JsonConvert.SerializeObject(new SingleObjectTemplateDataInWorldMap
        {
            singleObjectsData = { new SingleObjectInWorld { fileID = "00000", displayName = name, fileName = "", objectType = "PhotoBooth", scale = 1 } },
        });
        using var http = new HttpClient();
        var reply = http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/api/v1/game/editor/material/addInfo", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["userId"] = map.UserId, ["sessionId"] = map.SessionId, ["materialId"] = "00000", ["json"] = json, ["coordinate"] = $"{lng},{lat},10",
        })).Result.Content.ReadAsStringAsync().Result;
        return JObject.Parse(reply)["data"]["id"].ToString();
    }

    int MyStored() => ((JArray)JObject.Parse(new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") +
        $"/api/v1/game/editor/material/searchUserInfo?userId={map.UserId}&sessionId={map.SessionId}").Result)["data"]).Count;

    // The objects stored around the player appear: MirrorPlayer's timer fetches them (/material/searchInfo) and places
    // each at its stored place.
    [Fact]
    public void ObjectsStoredAroundThePlayerAppear()
    {
        Teleport("InputFieldCoordinates", "BtnLatLngTeleport", "40.6892,-74.0445");
        Assert.True(Frames.TickUntil(() => ArrivedAt(-74.0445, 40.6892), 20000));
        string id = Store(-74.0440, 40.6895, "Harbour booth");

        Assert.True(Frames.TickUntil(() => GameMgr.Ins.objsInWorldDict.TryGetValue(id, out var booth) && booth != null, 15000));
        Assert.Contains(id, GameMgr.Ins.currArounObjsIdList);
        Assert.Equal("Harbour booth", GameMgr.Ins.currAroundObjsDataDict[id + "_-74.044,40.6895,10"].displayName);
        var place = GameMgr.Ins.objsInWorldDict[id].GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
        Assert.Equal((-74.0440, 40.6895), (Math.Round(place.x, 6), Math.Round(place.y, 6)));
    }

    // My objects in the world (UIMain's list button, UIMyObjectsInWorld): twelve rows a page; observing a row takes the
    // player to the object; deleting one deletes its record (deleteInfo) and lists again.
    [Fact]
    public void MyObjectsAreListedTwelveAPageObservedAndDeleted()
    {
        var ids = Enumerable.Range(1, 13).Select(i => Store(139.6917 + i / 1000.0, 35.6895, "Booth " + i)).ToList();
        Click(UIMgr.Ins.GetUI<UIMain>().GlobalObjectsListBtn);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIMyObjectsInWorld>() is UIMyObjectsInWorld p && p.IsOpen && p.content.childCount > 0));
        var panel = UIMgr.Ins.GetUI<UIMyObjectsInWorld>();
        ObjectItemInWorld[] Rows() => panel.content.GetComponentsInChildren<ObjectItemInWorld>();
        int stored = MyStored();
        int pages = (stored + 11) / 12;
        Assert.Equal(12, Rows().Length);
        Assert.Equal($"1/{pages}", panel.pageIndexDisplay.text);

        panel.lastPageBtn.onClick.Invoke();   // back from the first page: the last one, which holds the newest

        Assert.True(Frames.TickUntil(() => panel.pageIndexDisplay.text == $"{pages}/{pages}" && Rows().Any(r => r.globalID == ids.Last())));
        var row = Rows().Single(r => r.globalID == ids.Last());
        row.transform.Find("ObserveBtn").GetComponent<Button>().onClick.Invoke();
        Assert.True(Frames.TickUntil(() => ArrivedAt(139.6917 + 13 / 1000.0, 35.6895), 20000));

        Click(UIMgr.Ins.GetUI<UIMain>().GlobalObjectsListBtn);   // the landing closed it; it opens on the page it showed
        Assert.True(Frames.TickUntil(() => panel.IsOpen && Rows().Any(r => r.globalID == ids.Last())));
        Rows().Single(r => r.globalID == ids.Last()).transform.Find("Buttons/DeleteBtn").GetComponent<Button>().onClick.Invoke();

        Assert.True(Frames.TickUntil(() => Rows().Length > 0 && Rows().All(r => r.globalID != ids.Last())));
        Assert.Equal(stored - 1, MyStored());
        UIMgr.Ins.Close(UIType.UIMyObjectsInWorld);
    }

    // ---- globe helpers the world code uses (MathCalc, CesiumBoxExcluder) ----

    static CesiumGlobeAnchor Anchored(GameObject go, double lon, double lat, double height)
    {
        var anchor = go.AddComponent<CesiumGlobeAnchor>();
        anchor.longitudeLatitudeHeight = new double3(lon, lat, height);
        return anchor;
    }

    // Objects far from the player are unloaded by their distance through the earth between their globe positions
    // (0.01 degree of longitude on the equator is 1113 m); an object without a globe anchor gives 0.
    [Theory]
    [InlineData(0.01, 0.0, 0.0, 1113.2)]
    [InlineData(0.0, 0.0, 500.0, 500.0)]
    [InlineData(-0.01, 0.01, 0.0, 1569.0)]
    public void CalcECFDistanceIsTheStraightDistanceBetweenGlobePositions(double lon, double lat, double height, double metres)
    {
        var globe = new GameObject("Globe").AddComponent<CesiumGeoreference>();
        try
        {
            var a = new GameObject("A");
            var b = new GameObject("B");
            var plain = new GameObject("Plain");
            foreach (var go in new[] { a, b, plain }) go.transform.SetParent(globe.transform, false);
            Anchored(a, 0.0, 0.0, 0.0);
            Anchored(b, lon, lat, height);

            Assert.Equal(metres, MathCalc.CalcECFDistanceBetweenTwoObjects(a.transform, b.transform), 1.0);
            Assert.Equal(0f, MathCalc.CalcECFDistanceBetweenTwoObjects(a.transform, plain.transform));
        }
        finally { Object.DestroyImmediate(globe.gameObject); }
    }

    // In invert mode the excluder drops only tiles lying wholly inside the space's bounds.
    [Theory]
    [InlineData(0f, 0f, 10f, true)]
    [InlineData(18f, 0f, 10f, false)]
    [InlineData(0f, 0f, 60f, false)]
    [InlineData(100f, 0f, 10f, false)]
    public void CompletelyContainsTakesOnlyTilesInsideTheSpaceBounds(float x, float z, float size, bool inside)
    {
        var tileset = new GameObject("Tileset");
        try
        {
            var excluder = tileset.AddComponent<CesiumBoxExcluder>();
            excluder.CustomBounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(40f, 1000f, 40f));

            Assert.Equal(inside, excluder.CompletelyContains(new Bounds(new Vector3(x, 5f, z), new Vector3(size, 10f, size))));
        }
        finally { Object.DestroyImmediate(tileset); }
    }

    // The search event with only "latitude,longitude" (no height field) flies the player there, and the controls come back.
    [Fact]
    public void TheSearchEventTakesATwoFieldCoordinate()
    {
        LocalData.isGoogleMapsTeleport = true;
        Settle();
        var (lng, lat) = Km(Camera, 2.2945, 48.8584) > 100 ? (2.2945, 48.8584) : (TaipeiLng, TaipeiLat);

        EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, $"{lat},{lng}");

        Assert.True(Frames.TickUntil(() => ArrivedAt(lng, lat), 20000));
    }
}
