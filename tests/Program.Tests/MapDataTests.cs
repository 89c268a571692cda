using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Battlehub.RTCommon;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The map jobs that rest on shipped data (StreamingAssets/yoo/WindowsPackage) and on the map scene's builder
// (start/Scenes/PlayerMaps.cs), entered as GameplayTests enters it (GameSession: the Login scene, a platform login, the
// map with its local player). Objects placed in the world are stored as another session of the player placed them.
public class MapDataTests : IDisposable
{
    readonly GameSession session = new GameSession();
    readonly List<string> thrown = new List<string>();   // where the logged exceptions were thrown
    readonly Application.LogCallback log;

    public MapDataTests()
    {
        log = (condition, stack, type) => { if (type == LogType.Exception) lock (thrown) thrown.Add(stack); };
        Application.logMessageReceived += log;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= log;
        session.Dispose();
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    static T Panel<T>(int ms = 10000) where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T p && p.IsOpen, ms), typeof(T).Name + " is not open");
        return UIMgr.Ins.GetUI<T>();
    }

    bool Threw(string where) { lock (thrown) return thrown.Any(s => s.Contains(where)); }

    // GameSession.EnterMap with another account: the login panel's platform login, then the map and its local player.
    static Transform SignIn(string email, string password)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        EngineLoop.Tick();
        Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
        AudioMgr.Ins.Open = false;
        var login = UIMgr.Ins.GetUI<UILogin>().transform.Find(nameof(PlatformLogin)).GetComponent<PlatformLogin>();
        login.gameObject.SetActive(true);
        login.inputUserName.text = email;
        login.inputPassword.text = password;
        login.LoginBtn.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        Assert.True(Frames.TickUntil(() => PlayerRolesMaster.Ins != null && PlayerRolesMaster.Ins.localPlayer != null && !LocalData.isLoading, 60000));
        return PlayerRolesMaster.Ins.localPlayer;
    }

    // An object the signed-in player placed in the world in an earlier session (addInfo), and its removal.
    static string Place(string objectType, string displayName, string coordinate)
    {
        var json = JsonConvert.SerializeObject(new SingleObjectTemplateDataInWorldMap
        {
            singleObjectsData = { new SingleObjectInWorld { fileID = "00000", displayName = displayName, fileName = "", objectType = objectType, scale = 1 } },
        });
        using var http = new HttpClient();
        var reply = http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/api/v1/game/editor/material/addInfo", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId, ["materialId"] = "00000", ["json"] = json, ["coordinate"] = coordinate,
        })).Result.Content.ReadAsStringAsync().Result;
        return JObject.Parse(reply)["data"]["id"].ToString();
    }

    static void Remove(string id)
    {
        using var http = new HttpClient();
        http.PostAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") + "/api/v1/game/editor/material/deleteInfo", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId, ["id"] = id,
        })).Wait();
    }

    // The hunt's wise man (the shipped OldMan, reached as the hint's teleport leaves the player at a hunt city) opens
    // UIDirectTip, whose lamp fades through its CanvasGroup each frame while the player looks for him.
    [Fact]
    public void TheWiseMansTipRunsWithoutAnExceptionPerFrame()
    {
        session.EnterMap();
        (LocalData.currLocationAddress, LocalData.isLookForNPC_WiseMan) = ("Athens Greece", true);
        TreasureMgr.Ins.LoadOldMan();
        var tip = Panel<UIDirectTip>(20000);
        EngineLoop.Run(120);

        Assert.True(tip.IsOpen);
        Assert.NotNull(tip.imgTipDeng.GetComponent<CanvasGroup>());
        Assert.False(Threw("UIDirectTip"));
    }

    // The offline air battle: an enemy J31 that has the player within its attack range turns on him and fires (its
    // LorriRo IWeapon lets its flight AI attack); the player's gun, held on the flying jet, locks on it (the ray on layer 8
    // meets the collider two levels below its EnemyCtrl).
    [Fact]
    public void EnemyJetsFireAtThePlayerAndTheGunLocksOnOne()
    {
        session.EnterMap();
        var player = PlayerRolesMaster.Ins.localPlayer;
        Click(Panel<UIMain>().btnPlayGames);
        var games = Panel<UIJoinOrCreateGame>();
        Click(games.gameRoomListContentObj.transform.Find("Offline").GetComponent<GameRoomItem>().btnSelectGameRoom);
        Click(games.gameListContentObj.GetComponentInChildren<GameItem>().btnSelectGame);
        Assert.True(Frames.TickUntil(() => games.nationFlagListContentObj.GetComponentsInChildren<NationalFlagItem>().Length == 5));
        Click(games.nationFlagListContentObj.GetComponentsInChildren<NationalFlagItem>()[0].btnSelectNationalFlag);
        Assert.True(Frames.TickUntil(() => BattleMgr.Ins.offlineBattleAliveEnemysDict.Count == 2, 20000));
        var enemy = BattleMgr.Ins.offlineBattleAliveEnemysDict.Values.First().GetComponent<EnemyCtrl>();

        // The pilot flies up to the jet, 300 m before it, level with it, and keeps the flying jet in the crosshair.
        void Aim()
        {
            var cam = Camera.main.transform;
            Vector3 jet = enemy.transform.position;
            player.position += jet - (cam.position + cam.forward * Vector3.Dot(jet - cam.position, cam.forward));
        }
        player.position = enemy.transform.position - player.forward * 300f;
        for (int i = 0; i < 5; i++) { EngineLoop.Run(60); Aim(); }
        Assert.True(Frames.TickUntil(() => enemy.lockPlayer == player && enemy.bulletsList.Count > 0, 20000), "the jet did not fire");

        var gun = player.GetComponent<WarjetController>();
        Input.Press(KeyCode.Mouse0);
        try { Assert.True(EngineLoop.RunUntil(() => { Aim(); return gun.bulletLockedPlayer == enemy.transform; }, 120), "the gun did not lock on the jet"); }
        finally { Input.Release(KeyCode.Mouse0); }
        Assert.False(Threw("LorriRo2"));
    }

    // A photo booth the player placed in the world appears near him from the shipped PhotoBoothPrefab: an ObjectCtrl
    // that carries no ObjectItem (so no player of its own), and the editor's ExposeToEditor that GlobalObjectItem reads.
    [Fact]
    public void APlacedPhotoBoothCarriesNoPlayer()
    {
        session.EnterMap();
        var here = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight;
        string id = Place("PhotoBooth", "Media booth", $"{here.x + 0.0003},{here.y + 0.0002},0");   // near the player
        try
        {
            Assert.True(Frames.TickUntil(() => GameMgr.Ins.objsInWorldDict.TryGetValue(id, out var booth) && booth != null, 20000));
            var placed = GameMgr.Ins.objsInWorldDict[id];
            EngineLoop.Run(30);

            Assert.Null(placed.GetComponent<ObjectCtrl>().objectItem);
            Assert.Empty(placed.GetComponentsInChildren<MirrorPlayer>(true));
            Assert.NotNull(placed.GetComponent<ExposeToEditor>());
            Assert.Single(Object.FindObjectsOfType<MirrorPlayer>());
            Assert.False(Threw("GlobalObjectItem"));
        }
        finally { Remove(id); }
    }

    // UIMain's list of the player's objects in the world (UIMyObjectsInWorld): a system asset's row (fileID 00000, the
    // "Chair") shows the icon of its name from the panel's SystemAssetIcons.
    [Fact]
    public void TheSystemChairIsListedWithItsIcon()
    {
        session.EnterMap();
        string id = Place("Stuff", "Chair", "2.2950,48.8580,0");   // far from the player
        try
        {
            Click(UIMgr.Ins.GetUI<UIMain>().GlobalObjectsListBtn);
            var panel = Panel<UIMyObjectsInWorld>();
            ObjectItemInWorld Row() => panel.content.GetComponentsInChildren<ObjectItemInWorld>().FirstOrDefault(r => r.globalID == id);
            for (int page = 0; page < 10 && !Frames.TickUntil(() => Row() != null, 3000); page++) panel.nextPageBtn.onClick.Invoke();   // 12 a page

            Assert.NotNull(Row());
            Assert.Equal("Chair", Row().transform.Find("Thumbnail").GetComponent<Image>().sprite.texture.name);
        }
        finally { Remove(id); }
    }

    // The admin's edit-map mode (UIMain's edit-map button opens UISaveEditMap): a right double click on the map's ground
    // removes that tile through the tileset's CesiumBoxExcluder, and the save posts it (the stand-in lists it near there)
    // and closes the panel, which leaves the removing mode. On the next start the tile, streamed in once the removed tiles
    // are fetched, is hidden.
    [Fact]
    public void TheAdminRemovesTheTileUnderARightDoubleClickAndSavesIt()
    {
        // Where the admin left off: Paris, away from the Taipei of the other tests (the saved tile stays in the stand-in).
        string[] keys = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };
        var saved = keys.Select(k => PlayerPrefs.GetString(k)).ToArray();
        void AtParis() { foreach (var (key, value) in keys.Zip(new[] { "2.2945", "48.8584", "250" })) PlayerPrefs.SetString(key, value); }
        AtParis();
        try { RemoveATile(AtParis); }
        finally { for (int i = 0; i < keys.Length; i++) PlayerPrefs.SetString(keys[i], saved[i]); }
    }

    // In the same session the tileset streams the removed tile in anew once the camera rests a kilometre or more away
    // (the player flown there): it stays hidden, as on the next start.
    [Fact]
    public void ARemovedTileStreamedInAgainStaysHidden()
    {
        string[] keys = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };
        var saved = keys.Select(k => PlayerPrefs.GetString(k)).ToArray();
        foreach (var (key, value) in keys.Zip(new[] { "2.2945", "48.8584", "250" })) PlayerPrefs.SetString(key, value);
        try
        {
            SignIn("admin@example.com", "admin-pass");
            var tile = RightDoubleClickATile(Panel<UIMain>());
            var player = PlayerRolesMaster.Ins.localPlayer;
            player.position += player.forward * 1500f;
            float until = Time.time + 10;
            Frames.TickUntil(() => Time.time >= until, 20000);
            Assert.False(tile.GetComponent<MeshRenderer>().enabled, "the removed tile is shown");
        }
        finally { for (int i = 0; i < keys.Length; i++) PlayerPrefs.SetString(keys[i], saved[i]); }
    }

    static GameObject RightDoubleClickATile(UIMain menu)
    {
        var tile = GameObject.Find("Tile");
        Vector3[] column = Enumerable.Range(1, 19).Select(j => new Vector3(Screen.width / 2f, Screen.height * j / 20f, 0)).ToArray();
        bool OnTile(Vector3 screen) => Physics.Raycast(Camera.main.ScreenPointToRay(screen), out var hit) && hit.collider.gameObject == tile;
        Assert.True(Frames.TickUntil(() => column.Any(OnTile), 20000));   // the player dropped, the ground in view
        Click(menu.SwitchPlayModeBtn);
        Click(menu.btnEditMap);
        Panel<UISaveEditMap>();
        Start.TextScreen.Run("point Tile");   // as a person aims, at the ground where it is seen
        for (int i = 0; i < 2; i++)
        {
            Input.Press(KeyCode.Mouse1);
            EngineLoop.Tick();
            Input.Release(KeyCode.Mouse1);
            EngineLoop.Tick();
        }
        return tile;
    }

    void RemoveATile(Action atParis)
    {
        SignIn("admin@example.com", "admin-pass");
        var menu = Panel<UIMain>();
        var tile = RightDoubleClickATile(menu);
        var save = UIMgr.Ins.GetUI<UISaveEditMap>();
        Assert.False(tile.GetComponent<MeshRenderer>().enabled);
        var removed = Assert.Single(MathCalc.TempRemovedTiles);
        Assert.Equal(("CgA/files/ground.glb", 2.2945), (removed.tileName, Math.Round(double.Parse(removed.lng), 4)));   // where the admin is

        Click(save.btnSave);
        Assert.True(Frames.TickUntil(() => !save.IsOpen));
        Assert.Empty(MathCalc.TempRemovedTiles);
        Assert.False(ConstDef.IsDestroyMode);   // closed: a right double click removes nothing
        using var http = new HttpClient();
        var near = JObject.Parse(http.GetStringAsync(Environment.GetEnvironmentVariable("PROGRAM_SERVER") +
            $"/api/v1/game/tile?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&lat={removed.lat}&lng={removed.lng}").Result);
        Assert.Contains(near["entities"], t => (string)t["tileName"] == "CgA/files/ground.glb");

        session.Dispose();   // the program ends; the next start, where the admin left off
        atParis();
        using var next = new GameSession();
        SignIn("admin@example.com", "admin-pass");
        var ground = GameObject.Find("Tile");
        Assert.True(ground != tile && Frames.TickUntil(() => !ground.GetComponent<MeshRenderer>().enabled, 10000), "the removed tile is shown");
    }

    // UIMain's appearance button shows the appearance window: PlayerAppearance renders the local player's front camera
    // into its RawImage; the button hides it again.
    [Fact]
    public void TheAppearanceButtonShowsThePlayersFrontCamera()
    {
        session.EnterMap();
        var player = PlayerRolesMaster.Ins.localPlayer;
        var menu = Panel<UIMain>();
        Click(menu.btnPlayerAppearance);
        var appearance = menu.playerAppearanceObj.GetComponent<PlayerAppearance>();
        Assert.True(Frames.TickUntil(() => appearance.camPlayerFront != null));

        Assert.True(menu.playerAppearanceObj.activeSelf);
        Assert.Same(player.GetComponent<MirrorPlayer>().camPlayerFront, appearance.camPlayerFront);
        Assert.Same(appearance.rawImgPlayerAppear.texture, appearance.camPlayerFront.targetTexture);
        Click(menu.btnPlayerAppearance);
        Assert.False(menu.playerAppearanceObj.activeSelf);
    }
}
