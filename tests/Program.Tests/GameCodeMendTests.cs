using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs that slips in the game's code stopped, run as the program joins them: the start scene, the login, the
// map and the editor from their builders, the shipped prefab data and the game-server stand-in. The treasure hunt's city
// buttons and the map player's water contact are run in TreasureGameTests and ContactAndDialogTests.
public class GameCodeMendTests : IDisposable
{
    static string Server => Environment.GetEnvironmentVariable("PROGRAM_SERVER");

    // The place the map saved for the next start (the re-edit button saves the camera's): none, as on a first run, so
    // the player lands at the account's place; put back afterwards.
    static readonly string[] PlaceKeys = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };
    readonly string[] place = PlaceKeys.Select(k => PlayerPrefs.GetString(k, "")).ToArray();

    public GameCodeMendTests() { foreach (var k in PlaceKeys) PlayerPrefs.SetString(k, ""); }

    public void Dispose()
    {
        for (int i = 0; i < PlaceKeys.Length; i++) PlayerPrefs.SetString(PlaceKeys[i], place[i]);
        PlayerPrefs.Save();
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

    static T Panel<T>(int ms = 20000) where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T p && p.IsOpen, ms), typeof(T).Name + " is not open");
        return UIMgr.Ins.GetUI<T>();
    }

    static JsonNode Post(string path, JsonObject body)
    {
        using var http = new HttpClient();
        return JsonNode.Parse(http.PostAsync(Server + path, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
    }

    static (string Id, string Session) SignIn(string email, string password)
    {
        var data = Post("/calrinia/game/login", new JsonObject { ["email"] = email, ["password"] = password })["data"];
        return (data["id"].ToString(), data["sessionId"].ToString());
    }

    // A space as the editor's save writes it for the account (its TemplateData in Base64, a photo as its thumbnail); its id.
    internal static string SaveSpace((string Id, string Session) user, JsonObject detail, JsonObject fields)
    {
        fields["userId"] = user.Id;
        fields["sessionId"] = user.Session;
        (fields["templateId"], fields["name"]) = ("00003", detail["spaceName"].ToString());
        fields["detail"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(detail.ToJsonString()));
        fields["thumbnail"] = Convert.ToBase64String(new Texture2D(1000, 800).EncodeToPNG());
        return Post("/api/v1/game/editor/space/save", fields)["data"].ToString();
    }

    internal static void DeleteSpace((string Id, string Session) user, string spaceId) =>
        Post("/api/v1/game/editor/space/delete", new JsonObject { ["userId"] = user.Id, ["sessionId"] = user.Session, ["spaceId"] = spaceId });

    // What the stand-in answers the signed-in player for a path of the space routes.
    static JsonNode Get(string path)
    {
        using var http = new HttpClient();
        return JsonNode.Parse(http.GetStringAsync($"{Server}{path}&userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}").Result)["data"];
    }

    static JsonNode Detail(string spaceId) =>
        JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Get("/api/v1/game/editor/space?spaceId=" + spaceId)["detail"].ToString())));

    // The removed tiles at a teleport's destination are read through HttpWebRequest after the code sets the TLS versions
    // it accepts (on .NET, naming Ssl3 there throws before any request): the seeded tiles at Taipei 101 come back.
    [Fact]
    public void TheRemovedTilesAtATeleportsDestinationAreRead()
    {
        var (user, session, name) = (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username);
        var tiles = MathCalc.RemovedTiles.ToList();
        try
        {
            GameServerStandIn.SignIn();
            MathCalc.RemovedTiles.Clear();
            ServerResRequester.GetRemovedTilesFromServerSync("25.0339", "121.5645");
            Assert.Contains("v1/3dtiles/datasets/CgA/files/taipei-101-podium.glb", MathCalc.RemovedTiles);
        }
        finally
        {
            MathCalc.RemovedTiles.Clear();
            MathCalc.RemovedTiles.AddRange(tiles);
            (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username) = (user, session, name);
        }
    }

    // Google sign-in with the device's Google account (the plugin stand-in's PROGRAM_GOOGLE_ACCOUNT): its answer reaches
    // the login panel's MSGoogleLogin on the player loop, the stand-in signs the account in, and the way into the map ends
    // as the platform login's does: UIMain open over the map with the local player on it.
    [Fact]
    public void GoogleSignInEndsOnTheMapWithUIMainOpen()
    {
        string device = Environment.GetEnvironmentVariable("PROGRAM_GOOGLE_ACCOUNT");
        Environment.SetEnvironmentVariable("PROGRAM_GOOGLE_ACCOUNT", "Ann Lee <ann.lee@gmail.example>");
        using var session = new GameSession();
        try
        {
            SceneManager.LoadScene("Login");
            EngineLoop.Tick();
            Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
            AudioMgr.Ins.Open = false;
            var google = UIMgr.Ins.GetUI<UILogin>().GetComponentInChildren<SelectLoginType>(true).googleLogin;

            google.OnAuthenticationFinished(Google.GoogleSignIn.DefaultInstance.SignIn());

            Assert.Equal("Ann Lee", GameStart.username);
            Assert.True(Frames.TickUntil(() => PlayerRolesMaster.Ins != null && PlayerRolesMaster.Ins.localPlayer != null && !LocalData.isLoading, 60000));
            Assert.True(UIMgr.Ins.GetUI<UIMain>() is UIMain main && main.IsOpen);
            Assert.Equal("PlayerMaps", SceneManager.GetActiveScene().name);
        }
        finally { Environment.SetEnvironmentVariable("PROGRAM_GOOGLE_ACCOUNT", device); }
    }

    // Another user's space with music, deployed near the player: the map's search for the spaces around builds it and
    // binds a play list of its tracks to it (the stand-in then has a track playing there). Entered through its panel's
    // button, its music button plays that track.
    [Fact]
    public void AVisitedSpacePlaysItsBoundPlayList()
    {
        var owner = SignIn("admin@example.com", "admin-pass");
        var detail = new JsonObject
        {
            ["ownerName"] = "Map Admin", ["templateID"] = "00003", ["templateName"] = "Gallery", ["spaceName"] = "Song Hall", ["isSupportPlayMusic"] = true,
            ["musicModels"] = new JsonArray(new JsonObject { ["MusicId"] = "50002", ["MusicName"] = "River Evening", ["MusicLength"] = "00:05", ["MusicExtensions"] = "wav", ["Url"] = "music/10001/50002.wav" }),
        };
        string spaceId = SaveSpace(owner, detail, new JsonObject { ["status"] = "2", ["posX"] = "121.5645", ["posY"] = "25.0365", ["posZ"] = "0" });
        using var session = new GameSession();
        try
        {
            session.EnterMap();
            GameObject space = null;
            Assert.True(Frames.TickUntil(() => LocalData.allAroundSpacesDict.TryGetValue(spaceId, out space) && space != null
                && space.GetComponent<SpaceTemplate>().spaceLikesAndViews != null, 30000), "the space around the player is not built");
            Assert.True(Frames.TickUntil(() => Get("/api/v1/game/editor/space/play/music?spaceId=" + spaceId)["id"] != null, 10000), "no play list is bound to the space");

            Click(space.GetComponent<SpaceTemplate>().spaceLikesAndViews.btnEnterOrExitSpace);
            Click(Panel<UIPlaySpaceMusic>().btnMusicSwitch);

            var source = AudioMgr.Ins.sourceUploadedAudio;
            Assert.True(Frames.TickUntil(() => source.isPlaying, 20000));
            Assert.Equal(40000, source.clip.samples);   // the space's track, 5 s at 8 kHz
        }
        finally { DeleteSpace(owner, spaceId); }
    }

    // A saved space re-edited from My spaces: the editor rebuilds its chair, which a click selects (UISetSpaceInfo), the
    // position field moves, and the re-save keeps where it was moved to.
    [Fact]
    public void AReEditedObjectIsSelectedMovedAndSavedThere()
    {
        var player = SignIn("player@example.com", "player-pass");
        var chair = new JsonObject   // the library's Chair as the editor saves it
        {
            ["fileID"] = "", ["fileName"] = "", ["fileSize"] = 0, ["objectType"] = "Stuff", ["describe"] = "", ["url"] = "", ["seo"] = "",
            ["spaceObjID"] = "", ["spaceObjName"] = "Chair", ["scale"] = 1.0,
            ["posData"] = new JsonObject { ["posX"] = 0.0, ["posY"] = 0.1, ["posZ"] = -0.3 }, ["rotaData"] = new JsonObject { ["rotaX"] = 0.0, ["rotaY"] = 0.0, ["rotaZ"] = 0.0 },
        };
        var detail = new JsonObject { ["ownerName"] = "Player One", ["templateID"] = "00003", ["templateName"] = "Gallery", ["spaceName"] = "Chair Room",
            ["spaceBaseMaterialName"] = "Sand (Beach)", ["spaceObj"] = new JsonArray(chair) };
        string spaceId = SaveSpace(player, detail, new JsonObject());
        using var session = new GameSession();
        try
        {
            session.EnterMap();
            Click(Panel<UIMain>().btnSpaces);
            var mine = Panel<UIMySpaces>().myUndeployedContent;
            Assert.True(Frames.TickUntil(() => mine.createdSpaceItemsDict.ContainsKey(spaceId)));
            Click(mine.createdSpaceItemsDict[spaceId].GetComponent<CreatedSpaceItem>().btnReEdit);
            var toolbar = Panel<UIEditorSpace>(30000);   // the player stands in the rebuilt space
            Transform Chair() => LocalData.spaceObjsRoot != null ? LocalData.spaceObjsRoot.transform.Find("Chair") : null;
            Assert.True(Frames.TickUntil(() => LocalData.isLoadObjFinished && Chair() != null, 30000));
            var built = Chair();

            Input.SetMouse(Camera.main.WorldToScreenPoint(built.GetComponent<Collider>().bounds.center));
            Input.Press(KeyCode.Mouse0);
            Frames.TickUntil(() => false, 30);
            Input.Release(KeyCode.Mouse0);
            var info = Panel<UISetSpaceInfo>();
            Assert.Same(built.gameObject, LocalData.currSelectedObj);
            Frames.TickUntil(() => false, 30);
            EventSystem.current.SetSelectedGameObject(info.objectInfo.inputFieldPosX.gameObject);   // typed into the field
            info.objectInfo.inputFieldPosX.text = "2";
            EventSystem.current.SetSelectedGameObject(null);
            Assert.Equal(2f, built.localPosition.x);

            Click(toolbar.btnSave);
            Click(Panel<UISetExtraFunction>().btnConfirm);
            Assert.True(Frames.TickUntil(() => (float)Detail(spaceId)["spaceObj"][0]["posData"]["posX"] == 2f, 20000));
        }
        finally { DeleteSpace(player, spaceId); }
    }

    // The hunt's chest: the wise man's right answer offers its place (UIAnswerQuestion's TipTreaCallBack opens
    // UITeleportTreaHunt); the teleport flies the player there and the landing asks whether to hunt without flying. "No
    // fly" takes the flying player down to walking (MirrorPlayer.SwitchToWalkMode, as UIMain's run button).
    [Fact]
    public void TheHuntsNoFlyChoiceWalks()
    {
        using var session = new GameSession();
        session.EnterMap();
        var player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        NetData.tipTreasureBoxData = new TipTreasureBoxData();
        TreasureMgr.Ins.GetTreasureInfo();
        Assert.True(Frames.TickUntil(() => NetData.tipTreasureBoxData.data.summaryId != null));
        UIMgr.Ins.Open2DUI(UIType.UITeleportTreaHunt);
        Click(Panel<UITeleportTreaHunt>().btnTeleport);
        var choice = Panel<UINoUseFlyMode>(90000);
        Assert.Equal("Fly", player.currPlayerState);

        Click(choice.btnNoFly);

        Assert.Equal("Run", player.currPlayerState);
        Assert.True(player.currentRunPlayer.activeSelf);
        Assert.False(choice.IsOpen);
    }

    // Another player's chat message ("name_skin_time") comes with their picture: the whole skin name, which holds a '_'.
    [Fact]
    public void AChatMessageShowsTheSendersSkin()
    {
        using var session = new GameSession();
        session.EnterMap();
        var container = UIMgr.Ins.GetUI<UIChat>().container;
        int before = container.childCount;

        SendChatMessage.Ins.RpcReceive("Ann_DefaultAvatar_Female_" + DateTime.Now, "hello");

        Assert.True(Frames.TickUntil(() => container.childCount > before));
        Assert.Equal("DefaultAvatar_Female", container.GetChild(container.childCount - 1).GetComponent<ChatMessageItem>().imgPlayerIcon.sprite.name);
    }

    // A new space's ticket and donation forms (UIEditorSpace's toggles, once the save dialog has its photo) keep their
    // own terms: the save sends the ticket's description and switch with the ticket, the donation's with the donation
    // (before, the form filled last gave both).
    [Fact]
    public void ANewSpacesTicketAndDonationTermsAreSentEachWithItsOwn()
    {
        using var session = new GameSession();
        session.EnterMap();
        Click(Panel<UIMain>().SwitchPlayModeBtn);
        Click(UIMgr.Ins.GetUI<UIMain>().btnCreateNewSpace);
        Click(Panel<UICreateNewSpace>().transform.Find("Templates/00003-Gallery/btnSelectTemplate").GetComponent<Button>());
        var toolbar = Panel<UIEditorSpace>(30000);
        Click(toolbar.btnSave);
        var save = Panel<UISetExtraFunction>();
        Click(save.btnTakeSpacePhoto);
        Click(Panel<UITakePhotos>().btnTakePhotos);
        Assert.True(Frames.TickUntil(() => LocalData.spaceThumbTexture2D != null && toolbar.IsOpen));
        toolbar.toggleDonation.isOn = true;
        var donation = Panel<UIDonation>();
        (donation.txtName.text, donation.txtRaiseFund.text, donation.txtEndTime.text) = ("Pier fund", "500", "2027-06-30");
        (donation.txtDescription.text, donation.isEnableToggle.isOn) = ("Donation for new planks", true);
        Click(donation.btnSubmit);
        toolbar.toggleTicket.isOn = true;
        var ticket = Panel<UITicket>();
        (ticket.txtSpaceHeight.text, ticket.txtTicket.text, ticket.txtDescription.text, ticket.isEnableToggle.isOn) = ("20", "3", "Ticket terms of the pier", false);
        Click(ticket.btnSubmit);
        save.inputSpaceName.text = "Pier Hall";
        string[] Mine() => Get("/api/v1/game/editor/space/list?").AsArray().Select(r => r["spaceId"].ToString()).ToArray();
        var before = Mine();

        Click(save.btnConfirm);

        Assert.True(Frames.TickUntil(() => Mine().Length > before.Length, 20000));
        string spaceId = Mine().Except(before).Single(), me = $"?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&spaceId={spaceId}";
        try
        {
            var terms = Post("/api/v1/game/ticket/client/exist/ticket" + me, new JsonObject())["data"][0];
            Assert.Equal(("Ticket terms of the pier", "0"), (terms["description"].ToString(), terms["enable"].ToString()));
            var fund = Post("/api/v1/game/donate/client/query" + me, new JsonObject())["data"];
            Assert.Equal(("Donation for new planks", "1"), (fund["description"].ToString(), fund["enable"].ToString()));
        }
        finally { DeleteSpace((GameStart.CurrentUserId, GameStart.SessionId), spaceId); }
    }

    // A model of the 3D library placed in the world near the player (stored as a drop from the object library on the map
    // posts it) appears from the shipped 3DLibraryPrefab and is registered; my objects' list (UIMain's list button) saves
    // it again under its name.
    [Fact]
    public void APlaced3DLibraryObjectIsPlacedAndSavedUnderItsName()
    {
        using var session = new GameSession();
        session.EnterMap();
        using var http = new HttpClient();
        string Send(string path, HttpContent body) => http.PostAsync(Server + path, body).Result.Content.ReadAsStringAsync().Result;
        var me = new Dictionary<string, string> { ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId };
        var model = new MultipartFormDataContent();   // the library's upload: the model and its thumbnail
        foreach (var (key, value) in me) model.Add(new StringContent(value), $"\"{key}\"");
        model.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("o Lamp\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n")), "\"file\"", "\"lamp.obj\"");
        model.Add(new ByteArrayContent(new Texture2D(32, 24).EncodeToPNG()), "\"thumbnail\"", "\"lamp.png\"");
        string fileId = JsonNode.Parse(Send("/api/v1/game/editor/material", model))["data"]["id"].ToString();
        var here = Camera.main.GetComponent<CesiumForUnity.CesiumGlobeAnchor>().longitudeLatitudeHeight;
        var json = new JsonObject { ["singleObjectsData"] = new JsonArray(new JsonObject { ["fileID"] = fileId, ["displayName"] = "Harbour Lamp",
            ["fileName"] = "lamp.obj", ["fileSize"] = 40, ["objectType"] = "ThreeDLibrary", ["scale"] = 1.0 }) };
        string id = JsonNode.Parse(Send("/api/v1/game/editor/material/addInfo", new FormUrlEncodedContent(new Dictionary<string, string>(me)
            { ["materialId"] = fileId, ["json"] = json.ToJsonString(), ["coordinate"] = $"{here.x + 0.0003},{here.y},10" })))["data"]["id"].ToString();
        try
        {
            Assert.True(Frames.TickUntil(() => GameMgr.Ins.objsInWorldDict.TryGetValue(id, out var lamp) && lamp != null
                && LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(id), 20000));   // placed and registered
            Click(UIMgr.Ins.GetUI<UIMain>().GlobalObjectsListBtn);
            var list = Panel<UIMyObjectsInWorld>();
            ObjectItemInWorld Row() => list.content.GetComponentsInChildren<ObjectItemInWorld>().FirstOrDefault(r => r.globalID == id);
            for (int page = 0; page < 20 && !Frames.TickUntil(() => Row() != null, 3000); page++) Click(list.nextPageBtn);   // the newest may be on another page
            Click(Row().transform.Find("Buttons/SaveBtn").GetComponent<Button>());
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>() is UIAnimTip2D tip && tip.IsOpen && tip.tip == "Update GlobalObject Successfully !"));
            var stored = Get("/api/v1/game/editor/material/searchUserInfo?").AsArray().Single(r => r["id"].ToString() == id);
            Assert.Equal("Harbour Lamp", JsonNode.Parse(stored["json"].ToString())["singleObjectsData"][0]["displayName"].ToString());
        }
        finally
        {
            Send("/api/v1/game/editor/material/deleteInfo", new FormUrlEncodedContent(new Dictionary<string, string>(me) { ["id"] = id }));
            http.DeleteAsync($"{Server}/api/v1/game/editor/material?id={fileId}&userId={me["userId"]}&sessionId={me["sessionId"]}").Wait();
        }
    }

    // ---- the offline air battle (UIMain's games button: room Offline, "Air battle", the first flag) ----

    static Transform Player => PlayerRolesMaster.Ins.localPlayer;

    static EnemyCtrl[] OfflineBattle()
    {
        Click(Panel<UIMain>().btnPlayGames);
        var games = Panel<UIJoinOrCreateGame>();
        Click(games.gameRoomListContentObj.transform.Find("Offline").GetComponent<GameRoomItem>().btnSelectGameRoom);
        Click(games.gameListContentObj.GetComponentInChildren<GameItem>().btnSelectGame);
        Assert.True(Frames.TickUntil(() => games.nationFlagListContentObj.GetComponentsInChildren<NationalFlagItem>().Length > 0));
        Click(games.nationFlagListContentObj.GetComponentInChildren<NationalFlagItem>().btnSelectNationalFlag);
        Assert.True(Frames.TickUntil(() => BattleMgr.Ins.offlineBattleAliveEnemysDict.Count == 2, 30000));
        return BattleMgr.Ins.offlineBattleAliveEnemysDict.Values.Select(e => e.GetComponent<EnemyCtrl>()).ToArray();
    }

    // The pilot turns (A, D) and raises or lowers the nose (W, S) onto the enemy until the missiles lock on it, presses M
    // (they cool down 3 s) and aims again, until it falls.
    static void ShootDown(EnemyCtrl enemy)
    {
        for (int frame = 0; !enemy.isDeath && frame < 12000; frame++)
        {
            Vector3 to = enemy.transform.position - Player.position, fwd = Player.forward;
            float turn = Mathf.DeltaAngle(Mathf.Atan2(fwd.x, fwd.z) * Mathf.Rad2Deg, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
            float climb = Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg - (float)Math.Asin(fwd.y) * Mathf.Rad2Deg;
            var keys = new[] { turn > 1 ? KeyCode.D : turn < -1 ? KeyCode.A : KeyCode.None, climb > 1 ? KeyCode.W : climb < -1 ? KeyCode.S : KeyCode.None };
            if (Player.GetComponent<WarjetController>().missileLockedPlayer == enemy.transform) keys[0] = KeyCode.M;
            foreach (var k in keys) Input.Press(k);
            EngineLoop.Tick();
            foreach (var k in keys) Input.Release(k);
        }
        Assert.True(enemy.isDeath, "the missiles did not shoot down " + enemy.enemyData.id);
    }

    // The missile that downs a wave's last enemy takes the camera along; 3 s after it the camera follows the jet again
    // and the jet's controls come back, so the next wave is fought: its first enemy falls too.
    [Fact]
    public void AfterTheWavesLastEnemyTheCameraComesBackToTheJet()
    {
        using var session = new GameSession();
        session.EnterMap();
        foreach (var enemy in OfflineBattle()) ShootDown(enemy);

        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIWarjetController>() is UIWarjetController c && c.IsOpen, 10000));
        Assert.True(Camera.main.GetComponent<CamFollowPlayer>().enabled);
        Assert.False(Player.GetComponent<WarjetController>().isCamFollowWeapon);
        Click(Panel<UIContinueOrQuitOfflineBattle>().btnYes);
        Assert.True(Frames.TickUntil(() => BattleMgr.Ins.offlineBattleAliveEnemysDict.Count == 3, 30000));
        ShootDown(BattleMgr.Ins.offlineBattleAliveEnemysDict.Values.First().GetComponent<EnemyCtrl>());
    }

    // Shot down with lives left, the jet comes back 100 m over the ground after 6 s and is held there as the first one
    // (DriveWarjet moves it): it does not fall.
    [Fact]
    public void ARebornJetHoldsItsHeight()
    {
        using var session = new GameSession();
        session.EnterMap();
        var enemy = OfflineBattle()[0];
        var pgc = Player.GetComponent<PlayerGameController>();
        for (int shot = 0; shot < 100 && !pgc.isDeath; shot++)
        {
            enemy.ShootBullet();   // its gun's 0.3 s
            EngineLoop.RunUntil(() => pgc.isDeath, 18);
        }
        Assert.True(EngineLoop.RunUntil(() => pgc.isDeath, 600));
        Assert.True(EngineLoop.RunUntil(() => !pgc.isDeath, 900));
        float y = Player.position.y;
        EngineLoop.Run(180);
        Assert.Equal(2, pgc.currPlayerLivesCount);
        Assert.Equal(y, Player.position.y, 1);
    }

    // A second missile that lands on the falling wreck of a downed enemy jet credits no second kill.
    [Fact]
    public void AHitOnADownedJetCreditsNoSecondKill()
    {
        using var session = new GameSession();
        session.EnterMap();
        var enemy = OfflineBattle()[0];
        ShootDown(enemy);
        var pgc = Player.GetComponent<PlayerGameController>();
        int kills = pgc.killCount;
        enemy.TakeDamage(Player.gameObject, 100);
        Assert.Equal(kills, pgc.killCount);
        Assert.Equal(1, enemy.deathCount);
    }
}
