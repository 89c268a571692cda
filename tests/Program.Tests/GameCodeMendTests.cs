using System;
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

// Jobs that slips in the game's code stopped (issue 35), run as the program joins them: the start scene, the login, the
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
    static string SaveSpace((string Id, string Session) user, JsonObject detail, JsonObject fields)
    {
        fields["userId"] = user.Id;
        fields["sessionId"] = user.Session;
        (fields["templateId"], fields["name"]) = ("00003", detail["spaceName"].ToString());
        fields["detail"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(detail.ToJsonString()));
        fields["thumbnail"] = Convert.ToBase64String(new Texture2D(1000, 800).EncodeToPNG());
        return Post("/api/v1/game/editor/space/save", fields)["data"].ToString();
    }

    static void DeleteSpace((string Id, string Session) user, string spaceId) =>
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
}
