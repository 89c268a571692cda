using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using CesiumForUnity;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using MS;
using Newtonsoft.Json;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The world map: the Cesium globe (the stand-in does real WGS84 math), the objects players place in the world and
// their records on the server, and where the player is put on the globe. Requests go to a LocalServer.
public class WorldMapTests : IDisposable
{
    LocalServer server;
    readonly List<GameObject> made = new();
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId, defaultLon = GameStart.longitude, defaultLat = GameStart.latitude;
    readonly bool isMapbox = GameStart.isMapbox;
    readonly GlobalObjectInWorldManager managerCom = LocalData.GlobalObjectInWorldManagerCom;
    readonly List<string> removedTiles = MathCalc.RemovedTiles.ToList();
    readonly bool isClickObject = LocalData.isClickObject;
    readonly PlayerCoordinates coordinatesIns = PlayerCoordinates.Ins;
    readonly GameStart startIns = GameStart.INSTANCE;
    readonly string[] savedPlace = Keys.Select(k => PlayerPrefs.GetString(k)).ToArray();
    static readonly string[] Keys = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };

    public WorldMapTests()
    {
        GameStart.CurrentUserId = "7";
        GameStart.SessionId = "abc";
        GameStart.isMapbox = false;
    }

    public void Dispose()
    {
        foreach (var go in Enumerable.Reverse(made)) Object.DestroyImmediate(go);
        server?.Dispose();
        (GameStart.CurrentUserId, GameStart.SessionId, GameStart.isMapbox) = (userId, sessionId, isMapbox);
        (GameStart.longitude, GameStart.latitude) = (defaultLon, defaultLat);
        LocalData.GlobalObjectInWorldManagerCom = managerCom;
        LocalData.isClickObject = isClickObject;
        PlayerCoordinates.Ins = coordinatesIns;
        GameStart.INSTANCE = startIns;
        for (int i = 0; i < Keys.Length; i++) PlayerPrefs.SetString(Keys[i], savedPlace[i]);   // no DeleteKey: "" reads as unsaved
        MathCalc.RemovedTiles.Clear();
        MathCalc.RemovedTiles.AddRange(removedTiles);
    }

    void Serve(Func<string, (int, string)> answer) => server = new LocalServer(answer);

    GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        else made.Add(go);
        return go;
    }

    // The scene's local player, known to PlayerRolesMaster, with the game's socket already open (GameStart's own start
    // reads the page URL); the master's start-up, which builds the player from the account, is kept off.
    Transform LocalPlayer(Vector3 position)
    {
        var start = Make("GameStart");
        start.SetActive(false);
        GameStart.INSTANCE = start.AddComponent<GameStart>();
        GameStart.SetNetWorkingInstance(new BesttHttpController { IsSocketOpened = true });
        var roles = Make("PlayerRolesMaster").AddComponent<PlayerRolesMaster>();
        roles.enabled = false;
        roles.localPlayer = Make("Player").transform;
        roles.localPlayer.position = position;
        return roles.localPlayer;
    }

    GlobalObjectInWorldManager Manager() => LocalData.GlobalObjectInWorldManagerCom = Make("GlobalObjectInWorldManager").AddComponent<GlobalObjectInWorldManager>();

    // ---- objects in the player's scan range (GlobalObjectInWorldManager) ----

    // The scan range comes from the server (both ranges take it); a refusal or a failed request keeps 5000 / 200.
    // Placed objects whose stored position lies farther than ten scan ranges from the player are the ones to unload.
    // The range is asked for once.
    [Theory]
    [InlineData(200, """{"status":"200","message":"ok","data":300,"timestamp":"1"}""", 300f, 300f)]
    [InlineData(200, """{"status":"401","message":"session expired","data":0}""", 5000f, 200f)]
    [InlineData(500, "", 5000f, 200f)]
    public void InitCheckTakesTheServersScanRangeAndFarObjectsAreFilteredByIt(int status, string body, float scanRange, float checkDistance)
    {
        Serve(path => path == "/api/v1/game/editor/material/materialRangeMeters" ? (status, body) : (404, ""));
        var manager = Manager();
        LocalPlayer(new Vector3(0f, 0f, 100f));
        var near = Make("Near").AddComponent<ObjectCtrl>();
        var far = Make("Far").AddComponent<ObjectCtrl>();
        manager.LocalPlayerNearbyGlobals.Add(near, new Vector3(scanRange * 10f - 1f, 0f, 100f));
        manager.LocalPlayerNearbyGlobals.Add(far, new Vector3(0f, 0f, 100f - scanRange * 10f - 1f));
        near.transform.position = far.transform.position = new Vector3(0f, 0f, 100f);   // the stored place counts, not the live one

        Task first = manager.InitCheck().AsTask(), second = manager.InitCheck().AsTask();

        Assert.True(Frames.TickUntil(() => first.IsCompleted && second.IsCompleted));
        Assert.Equal("/api/v1/game/editor/material/materialRangeMeters?userId=7&sessionId=abc", server.Requests.Single().Url);
        Assert.Equal(checkDistance, manager.checkDistance_GlobalObjects);
        Assert.Equal(new[] { far }, manager.FilterOutOfScanRangeLocalGlobals());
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
        var globe = Make("CesiumGeoreference").AddComponent<CesiumGeoreference>();
        var a = Make("A", globe.transform);
        var b = Make("B", globe.transform);
        Anchored(a, 0.0, 0.0, 0.0);
        Anchored(b, lon, lat, height);

        Assert.Equal(metres, MathCalc.CalcECFDistanceBetweenTwoObjects(a.transform, b.transform), 1.0);
        Assert.Equal(0f, MathCalc.CalcECFDistanceBetweenTwoObjects(a.transform, Make("Plain", globe.transform).transform));
    }

    // In invert mode the excluder drops only tiles lying wholly inside the space's bounds.
    [Theory]
    [InlineData(0f, 0f, 10f, true)]
    [InlineData(18f, 0f, 10f, false)]
    [InlineData(0f, 0f, 60f, false)]
    [InlineData(100f, 0f, 10f, false)]
    public void CompletelyContainsTakesOnlyTilesInsideTheSpaceBounds(float x, float z, float size, bool inside)
    {
        var excluder = Make("Tileset").AddComponent<CesiumBoxExcluder>();
        excluder.CustomBounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(40f, 1000f, 40f));

        Assert.Equal(inside, excluder.CompletelyContains(new Bounds(new Vector3(x, 5f, z), new Vector3(size, 10f, size))));
    }

    // A space's ground is a polygon over the footprint of the tiles recorded against it, at the space's height,
    // on layer 3 and marked as map ground; the side lengths come back. No recorded tiles, or a space whose model
    // brings its own ground, gives none.
    [Theory]
    [InlineData("sp-ground", "Hall", true)]
    [InlineData("sp-unknown", "Hall", false)]
    [InlineData("sp-ground", "00019-City Slope", false)]
    public void AddGroundToSpaceLaysAGroundOverTheRecordedTiles(string spaceId, string model, bool laid)
    {
        Make("Tileset").AddComponent<CesiumBoxExcluder>();
        var space = Make(model + "(Clone)");
        space.transform.position = new Vector3(0f, 5f, 0f);
        MathCalc.CustomTileBoundsTable["sp-ground"] = new List<Bounds>
        {
            new Bounds(new Vector3(10f, 2f, 0f), new Vector3(20f, 4f, 10f)),
            new Bounds(new Vector3(30f, 1f, 0f), new Vector3(20f, 2f, 10f)),
        };
        bool listed = GameStart.GroundModelNames.Contains("00019-City Slope");
        if (!listed) GameStart.GroundModelNames.Add("00019-City Slope");
        try
        {
            float[] sides = MathCalc.AddGroundToSpace(spaceId, space);

            Transform ground = space.transform.Find("CustomModleGround");
            Assert.Equal(laid, ground != null);
            if (!laid) { Assert.Null(sides); return; }
            Assert.Equal(new[] { 40f, 10f, 40f, 10f }, sides);
            Assert.Equal(3, ground.gameObject.layer);
            Assert.NotNull(ground.GetComponent<CustomMapObjects>());
            Assert.NotNull(ground.GetComponent<CesiumGlobeAnchor>());
            Assert.Equal(new[] { new Vector3(0f, 5f, -5f), new Vector3(40f, 5f, -5f), new Vector3(40f, 5f, 5f), new Vector3(0f, 5f, 5f) },
                ground.GetComponent<PolygonDrawer>().vertices);
        }
        finally
        {
            MathCalc.CustomTileBoundsTable.Remove("sp-ground");
            if (!listed) GameStart.GroundModelNames.Remove("00019-City Slope");
        }
    }

    // ---- saving an object's place in the world (ObjectInfo, the panel of the selected object) ----

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // The shipped Framework prefab (sound off) and the runtime scene component the map scene holds beside it.
    UIMgr Framework()
    {
        made.Add(TestFramework.Load());
        foreach (var source in AudioMgr.Ins.GetComponents<AudioSource>()) source.enabled = false;   // sound off
        Make("RuntimeSceneComponent").AddComponent<Battlehub.RTHandles.RuntimeSceneComponent>();
        return UIMgr.Ins;
    }

    T Prefab<T>(UIType type, UILayer layer) where T : UIBase
    {
        var go = Make(type.ToString());
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        var panel = go.AddComponent<T>();
        typeof(UIBase).GetField("type", Any).SetValue(panel, type);
        panel.Layer = layer;
        AssetMgr.Ins.assetObjsDict[type.ToString()] = go;
        return panel;
    }

    static Dictionary<string, string> Form(string body) { var q = HttpUtility.ParseQueryString(body); return q.AllKeys.ToDictionary(k => k, k => q[k]); }

    const string Record = """{"status":"200","message":"ok","data":{"id":"g-1","userId":"7","materialId":"f-9","coordinate":"0,0,0","status":"1"}}""";

    // The map scene: the georeference with the main camera on it, the managers, the objects' manager.
    CesiumGeoreference MapScene()
    {
        var geo = Make("CesiumGeoreference").AddComponent<CesiumGeoreference>();
        var cam = Make("Main Camera", geo.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Framework();
        Manager();
        return geo;
    }

    // A chair placed on the globe (or on the Mapbox map) as ObjectItem places one, known to the objects' manager.
    ObjectCtrl Chair(CesiumGeoreference geo, bool mapbox = false, string owner = "7")
    {
        var chair = Make("Chair", geo.transform);
        if (mapbox)
        {
            var map = Make("Map").AddComponent<AbstractMap>();
            map.Initialize(new Vector2d(48.8584, 2.2945), 16);
            chair.transform.position = map.GeoToWorldPosition(new Vector2d(48.86, 2.295));
        }
        else Anchored(chair, 2.2945, 48.8584, 35.0);
        chair.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        chair.transform.localScale = Vector3.one * 2f;
        var ctrl = chair.AddComponent<ObjectCtrl>();
        (ctrl.fileID, ctrl.fileName, ctrl.spaceObjName, ctrl.fileSize, ctrl.describe, ctrl.objectType) = ("f-9", "chair.glb", "Chair", 1234UL, "A chair", ObjectType.Stuff);
        var item = chair.AddComponent<GlobalObjectItem>();
        item.Init("f-9", owner);
        item.enabled = false;   // its edit-handle rules need the main panel open
        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.Add(ctrl, ObjectInWorldType.Undeployed);
        LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(ctrl, chair.transform.position);
        return ctrl;
    }

    // The chair as saved earlier: deployed under the server's record g-1.
    static void Deploy(ObjectCtrl ctrl)
    {
        var manager = LocalData.GlobalObjectInWorldManagerCom;
        var record = new GameEditorMaterialInfo { id = "g-1", userId = "7", coordinate = "1,1,1" };
        manager.TypeOfAllGlobalObjects[ctrl] = ObjectInWorldType.Deployed;
        manager.LocalPlayerNearbyGlobals.Remove(ctrl);
        manager.SrvPlayerNearbyGlobals.Add(record, ctrl);
        manager.SrvPlayerNearbyGlobalsWithID.Add("g-1", ctrl);
        (ctrl.objInWorldId, ctrl.isDeployed) = ("g-1", true);
    }

    // The local player's chair, selected: the panel of the selected object is open on it, as UISetSpaceInfo opens it.
    (ObjectInfo, ObjectCtrl, GlobalObjectInWorldManager) SelectedChair(bool mapbox, string owner = "7")
    {
        var geo = MapScene();
        LocalPlayer(Vector3.zero);
        GameStart.isMapbox = mapbox;
        var ctrl = Chair(geo, mapbox, owner);
        var info = Make("ObjectInfo").AddComponent<ObjectInfo>();
        TestFramework.Fill(info);
        (info.sliderPosX.minValue, info.sliderPosX.maxValue, info.sliderPosY.minValue, info.sliderPosY.maxValue) = (-100f, 100f, -100f, 100f);
        (info.sliderPosZ.minValue, info.sliderPosZ.maxValue, info.sliderRotate.maxValue, info.sliderScale.maxValue) = (-100f, 100f, 360f, 10f);
        info.SetCurrSelectedObj(ctrl.gameObject);
        EngineLoop.Tick();
        EngineLoop.Tick();
        return (info, ctrl, LocalData.GlobalObjectInWorldManagerCom);
    }

    string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip;

    // Saving a new object posts its record to addInfo: the file it shows, its turn and scale as the JSON template, and
    // its place as "longitude,latitude,height" (from its globe anchor, or from the Mapbox map at height 0). The
    // server's record then stands for it: deployed, found by the record id, no longer a local-only object.
    [Theory]
    [InlineData(false, 2.2945, 48.8584, 35.0)]
    [InlineData(true, 2.295, 48.86, 0.0)]
    public void SavingANewObjectPostsItsPlaceAndTheServersRecordStandsForIt(bool mapbox, double lon, double lat, double height)
    {
        Serve(path => path == "/api/v1/game/editor/material/addInfo" ? (200, Record) : (404, ""));
        var (info, ctrl, manager) = SelectedChair(mapbox);

        info.save_duplicate.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => Tip() != null));
        Assert.Equal("Save GlobalObject Successfully !", Tip());
        var request = server.Requests.Single();
        Assert.Equal(("POST", "/api/v1/game/editor/material/addInfo"), (request.Method, request.Url));
        var form = Form(request.Body);
        Assert.Equal(("7", "abc", "f-9"), (form["userId"], form["sessionId"], form["materialId"]));
        var saved = JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(form["json"]).singleObjectsData.Single();
        Assert.Equal(("f-9", "chair.glb", "Chair", 1234UL, "Stuff", "A chair"), (saved.fileID, saved.fileName, saved.displayName, saved.fileSize, saved.objectType, saved.describe));
        Assert.Equal(90f, saved.rotaData.rotaY, 3);
        Assert.Equal(2f, saved.scale);
        double[] place = form["coordinate"].Split(',').Select(double.Parse).ToArray();
        Assert.Equal(lon, place[0], 1e-6);
        Assert.Equal(lat, place[1], 1e-6);
        Assert.Equal(height, place[2], 1e-6);

        Assert.Equal(ObjectInWorldType.Deployed, manager.TypeOfAllGlobalObjects[ctrl]);
        Assert.Same(ctrl, manager.SrvPlayerNearbyGlobalsWithID["g-1"]);
        Assert.False(manager.LocalPlayerNearbyGlobals.ContainsKey(ctrl));
        Assert.Equal(("g-1", "g-1", true), (ctrl.objInWorldId, ctrl.GetComponent<GlobalObjectItem>().ID, ctrl.isDeployed));
        Assert.Same(ctrl.gameObject, GameMgr.Ins.objsInWorldDict["g-1"]);
    }

    // A refused or failed add leaves the object a local, undeployed one, and says so.
    [Theory]
    [InlineData(200, """{"status":"2001","message":"session expired"}""")]
    [InlineData(500, "")]
    public void ARefusedOrFailedAddLeavesTheObjectLocal(int status, string body)
    {
        Serve(path => path == "/api/v1/game/editor/material/addInfo" ? (status, body) : (404, ""));
        var (info, ctrl, manager) = SelectedChair(false);

        info.save_duplicate.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => Tip() != null));
        Assert.Equal("Save GlobalObject Failed !", Tip());
        Assert.Equal(ObjectInWorldType.Undeployed, manager.TypeOfAllGlobalObjects[ctrl]);
        Assert.True(manager.LocalPlayerNearbyGlobals.ContainsKey(ctrl));
        Assert.Empty(manager.SrvPlayerNearbyGlobalsWithID);
        Assert.Equal(("f-9", false), (ctrl.GetComponent<GlobalObjectItem>().ID, ctrl.isDeployed));
    }

    // Saving a deployed object posts to updateInfo under its record's id; the server's answer replaces the old record.
    // A refusal keeps the old one.
    [Theory]
    [InlineData("200", "Update GlobalObject Successfully !")]
    [InlineData("2001", "Update GlobalObject Failed !")]
    public void SavingADeployedObjectUpdatesItsRecord(string answer, string tip)
    {
        Serve(path => path == "/api/v1/game/editor/material/updateInfo"
            ? (200, $$$"""{"status":"{{{answer}}}","message":"","data":{"id":"g-1","userId":"7","coordinate":"2,48,35"}}""") : (404, ""));
        var (info, ctrl, manager) = SelectedChair(false);
        Deploy(ctrl);

        info.save_duplicate.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => Tip() != null));
        Assert.Equal(tip, Tip());
        var form = Form(server.Requests.Single().Body);
        Assert.Equal(("g-1", "f-9"), (form["id"], form["materialId"]));
        var record = manager.SrvPlayerNearbyGlobals.Single(r => r.Value == ctrl).Key;
        Assert.Equal(answer == "200" ? "2,48,35" : "1,1,1", record.coordinate);
        Assert.Same(ctrl, manager.SrvPlayerNearbyGlobalsWithID["g-1"]);
    }

    // The panel offers Save and Delete (outside the space editor) only on the player's own objects.
    [Theory]
    [InlineData("7", true)]
    [InlineData("8", false)]
    public void OnlyTheOwnerMaySaveOrDeleteAPlacedObject(string owner, bool live)
    {
        var (info, _, _) = SelectedChair(false, owner);

        Assert.True(info.SaveDelete.activeSelf);
        Assert.False(info.OnlyDelete.activeSelf);
        Assert.Equal((live, live), (info.save_duplicate.interactable, info.btnDelete_duplicate.interactable));
    }

    // ---- where the player is put on the globe (PlayerCoordinates) ----

    const string RemovedTiles = """{"status":200,"message":"ok","entities":[{"tileName":"t-1","lng":"0","lat":"0"},{"tileName":"t-2","lng":"0","lat":"0"}]}""";

    // The globe scene: the georeference with its Google tileset as first child, the main camera anchored on it (also
    // the Cesium dynamic camera), the local player, and PlayerCoordinates.
    CesiumGlobeAnchor GlobeScene()
    {
        var geo = Make("CesiumGeoreference").AddComponent<CesiumGeoreference>();
        Make("Cesium3DTileset", geo.transform).AddComponent<Cesium3DTileset>();
        var cam = Make("Main Camera", geo.transform);
        cam.tag = "MainCamera";
        var anchor = cam.AddComponent<CesiumGlobeAnchor>();
        Make("EventMgr").AddComponent<EventMgr>();
        LocalPlayer(Vector3.zero);
        var coordinates = Make("PlayerCoordinates").AddComponent<PlayerCoordinates>();
        (coordinates.georeference, coordinates.CesiumDynamicCam) = (geo, cam.AddComponent<Camera>());
        return anchor;
    }

    // The game starts the camera at the place saved when it last ran (an unsaved place falls back to the configured
    // start point), on the ground, and fetches the tiles removed around that place for the excluder to hide.
    [Theory]
    [InlineData("2.3522", "48.8566", 2.3522, 48.8566)]
    [InlineData("", "", -74.0445, 40.6892)]
    public void TheCameraStartsAtTheSavedPlaceAndItsRemovedTilesAreFetched(string savedLon, string savedLat, double lon, double lat)
    {
        Serve(path => path == "/api/v1/game/tile" ? (200, RemovedTiles) : (404, ""));
        (GameStart.longitude, GameStart.latitude) = ("-74.0445", "40.6892");
        PlayerPrefs.SetString(LocalData.currLongitudePre, savedLon);
        PlayerPrefs.SetString(LocalData.currLatitudePre, savedLat);
        PlayerPrefs.SetString(LocalData.currHeightPre, "250");

        var camera = GlobeScene();

        Assert.True(Frames.TickUntil(() => MathCalc.RemovedTiles.SequenceEqual(new[] { "t-1", "t-2" })));
        Assert.Equal($"/api/v1/game/tile?userId=7&sessionId=abc&lat={lat}&lng={lon}", server.Requests.Single().Url);
        double3 place = camera.longitudeLatitudeHeight;
        Assert.Equal(lon, place.x, 1e-9);
        Assert.Equal(lat, place.y, 1e-9);
        Assert.Equal(0.0, place.z, 1e-6);
    }

    // Once the local player is in the map (not loading), the camera's globe place is saved every 3 s for the next start.
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void TheCamerasPlaceIsSavedWhileThePlayerIsInTheMap(bool loading, bool saved)
    {
        Serve(path => path == "/api/v1/game/tile" ? (200, RemovedTiles) : (404, ""));
        PlayerPrefs.SetString(LocalData.currLongitudePre, "1");
        PlayerPrefs.SetString(LocalData.currLatitudePre, "2");
        PlayerPrefs.SetString(LocalData.currHeightPre, "0");
        var camera = GlobeScene();
        var player = PlayerRolesMaster.Ins.localPlayer.gameObject.AddComponent<MirrorPlayer>();
        player.enabled = false;   // a networked player; only its loading flag is read here
        player.isLoading = loading;
        Assert.True(Frames.TickUntil(() => MathCalc.RemovedTiles.Count == 2));

        camera.longitudeLatitudeHeight = new double3(10.5, 20.25, 300.0);
        EngineLoop.Run(200);   // 3.3 s

        double[] place = Keys.Select(k => double.Parse(PlayerPrefs.GetString(k))).ToArray();
        Assert.Equal(saved ? new[] { 10.5, 20.25, 300.0 } : new[] { 1.0, 2.0, 0.0 }, place.Select(v => Math.Round(v, 6)));
    }

    // ---- the list of the player's objects in the world (UIMyObjectsInWorld) ----

    static string Booths(int count) => JsonConvert.SerializeObject(new
    {
        status = "200", message = "ok",
        data = Enumerable.Range(1, count).Select(i => new
        {
            id = "g-" + i, userId = "7", materialId = "00000", coordinate = $"2.29{i},48.85,35", status = "1",
            json = JsonConvert.SerializeObject(new { singleObjectsData = new[] { new { fileID = "00000", displayName = "Booth " + i, fileName = "", objectType = "PhotoBooth" } } }),
        }),
    });

    // The panel as its prefab holds it (controls, the row prefab with its buttons, the photo booth icon), opened from
    // the main panel's button through UIMgr.
    UIMyObjectsInWorld OpenMyObjects()
    {
        var panel = Prefab<UIMyObjectsInWorld>(UIType.UIMyObjectsInWorld, UILayer.Main2D);
        TestFramework.Fill(panel);
        panel.systemAssetIconsContainer.AddComponent<ReferenceCollector>();
        (panel.content, panel.pageIndexDisplay) = (Make("Content", panel.transform).AddComponent<RectTransform>(), Make("Page", panel.transform).AddComponent<Text>());
        (panel.photoBoothPic, panel.worldObjectType) = (new Texture2D(2, 2), WorldObjectType.MyObejcts);
        var row = Make("ObjectItemInWorld");
        panel.objectItemPrefab = row;
        var item = row.AddComponent<ObjectItemInWorld>();
        item.bottomBtnsBGObj = Make("Buttons", row.transform);
        foreach (var (field, control) in new (string, Type)[] { ("thumbnailsCom", typeof(Image)), ("objectNameCom", typeof(Text)), ("ObserveBtn", typeof(Button)), ("SaveBtn", typeof(Button)), ("DeleteBtn", typeof(Button)) })
            typeof(ObjectItemInWorld).GetField(field, Any).SetValue(item, Make(field, row.transform).AddComponent(control));

        UIMgr.Ins.Open2DUI(UIType.UIMyObjectsInWorld);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIMyObjectsInWorld>() != null));
        return UIMgr.Ins.GetUI<UIMyObjectsInWorld>();
    }

    static string[] Rows(UIMyObjectsInWorld panel) =>
        Enumerable.Range(0, panel.content.childCount).Select(i => panel.content.GetChild(i).GetComponent<ObjectItemInWorld>().globalID).ToArray();

    static void Press(ObjectItemInWorld row, string button) => row.transform.Find(button).GetComponent<Button>().onClick.Invoke();

    // The player's objects come from searchUserInfo, twelve rows a page with "page/pages" shown; the next page shows the
    // rest, and closing the panel clears the rows.
    [Fact]
    public void MyObjectsAreListedTwelveAPage()
    {
        Serve(path => path == "/api/v1/game/editor/material/searchUserInfo" ? (200, Booths(13)) : (404, ""));
        MapScene();
        var panel = OpenMyObjects();

        Assert.True(Frames.TickUntil(() => panel.content.childCount == 12));
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "g-" + i), Rows(panel));
        Assert.Equal("1/2", panel.pageIndexDisplay.text);
        Assert.Equal("/api/v1/game/editor/material/searchUserInfo?userId=7&sessionId=abc", server.Requests.First().Url);

        panel.nextPageBtn.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => panel.content.childCount == 1));
        Assert.Equal(new[] { "g-13" }, Rows(panel));
        Assert.Equal("2/2", panel.pageIndexDisplay.text);

        UIMgr.Ins.Close(UIType.UIMyObjectsInWorld);
        EngineLoop.Tick();
        Assert.Equal(0, panel.content.childCount);
    }

    // Observing a row takes the player there: the stored "longitude,latitude,height" goes to the place search as
    // "latitude,longitude,height", the order the teleport reads.
    [Fact]
    public void ObservingARowSearchesItsPlaceLatitudeFirst()
    {
        Serve(path => path == "/api/v1/game/editor/material/searchUserInfo" ? (200, Booths(1)) : (404, ""));
        MapScene();
        var panel = OpenMyObjects();
        Assert.True(Frames.TickUntil(() => panel.content.childCount == 1));
        object searched = null;
        EventMgr.Ins.AddEvent(EventTypes.BtnInputSearchGeocode, place => searched = place);

        Press(panel.content.GetChild(0).GetComponent<ObjectItemInWorld>(), "ObserveBtn");

        Assert.Equal("48.85,2.291,35", searched);
    }

    // Saving from the list posts the object's present place and look under its record's id (updateInfo); the server's
    // answer becomes its record.
    [Fact]
    public void SavingARowUpdatesTheObjectsRecordWithItsPresentPlace()
    {
        Serve(path => path switch
        {
            "/api/v1/game/editor/material/searchUserInfo" => (200, Booths(1)),
            "/api/v1/game/editor/material/updateInfo" => (200, """{"status":"200","message":"ok","data":{"id":"g-1","userId":"7","coordinate":"new"}}"""),
            _ => (404, "")
        });
        var ctrl = Chair(MapScene());
        Deploy(ctrl);
        ctrl.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight = new double3(2.3, 48.9, 40.0);   // moved since
        var panel = OpenMyObjects();
        Assert.True(Frames.TickUntil(() => panel.content.childCount == 1));

        Press(panel.content.GetChild(0).GetComponent<ObjectItemInWorld>(), "SaveBtn");

        Assert.True(Frames.TickUntil(() => Tip() != null));
        Assert.Equal("Update GlobalObject Successfully !", Tip());
        var form = Form(server.Requests.Single(r => r.Url == "/api/v1/game/editor/material/updateInfo").Body);
        Assert.Equal(("g-1", "7", "abc", "f-9"), (form["id"], form["userId"], form["sessionId"], form["materialId"]));
        Assert.Equal(new[] { 2.3, 48.9, 40.0 }, form["coordinate"].Split(',').Select(v => Math.Round(double.Parse(v), 6)));
        Assert.Equal("Stuff", JsonConvert.DeserializeObject<SingleObjectTemplateDataInWorldMap>(form["json"]).singleObjectsData.Single().objectType);
        Assert.Equal("new", LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobals.Single().Key.coordinate);
    }

    // Deleting a deployed object from the list deletes its record (deleteInfo), then the object itself and every entry
    // for it, and lists again. A refusal keeps it all.
    [Theory]
    [InlineData("200", true)]
    [InlineData("2001", false)]
    public void DeletingARowDeletesTheRecordAndTheObject(string answer, bool deleted)
    {
        Serve(path => path switch
        {
            "/api/v1/game/editor/material/searchUserInfo" => (200, Booths(1)),
            "/api/v1/game/editor/material/deleteInfo" => (200, $$"""{"status":"{{answer}}","message":""}"""),
            _ => (404, "")
        });
        var ctrl = Chair(MapScene());
        Deploy(ctrl);
        GameMgr.Ins.objsInWorldDict["g-1"] = ctrl.gameObject;
        var panel = OpenMyObjects();
        Assert.True(Frames.TickUntil(() => panel.content.childCount == 1));

        var row = panel.content.GetChild(0).GetComponent<ObjectItemInWorld>();
        Press(row, "DeleteBtn");

        Assert.True(Frames.TickUntil(() => Tip() != null && (!deleted || Rows(panel).Length == 1 && panel.content.GetChild(0) != row.transform)));
        Assert.Equal(deleted ? "Delete GlobalObject Successfully !" : "Delete GlobalObject Failed !", Tip());
        Assert.Equal("id=g-1", Form(server.Requests.Single(r => r.Url.EndsWith("deleteInfo")).Body).Where(f => f.Key == "id").Select(f => "id=" + f.Value).Single());
        var manager = LocalData.GlobalObjectInWorldManagerCom;
        Assert.Equal(deleted, ctrl == null);
        Assert.Equal(deleted, manager.SrvPlayerNearbyGlobalsWithID.Count == 0 && manager.TypeOfAllGlobalObjects.Count == 0 && !GameMgr.Ins.objsInWorldDict.ContainsKey("g-1"));
        Assert.Equal(deleted ? 2 : 1, server.Requests.Count(r => r.Url.Contains("searchUserInfo")));
    }
}
