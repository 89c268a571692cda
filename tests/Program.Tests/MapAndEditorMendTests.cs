using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CesiumForUnity;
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

// Jobs of the world map and the space editor that stopped on slips in the game's code, run in the map as the
// seeded player enters it (WorldMapTests.Map: the start scene, the platform login, the map scene the start program
// builds, against the stand-in). A job that goes into the editor comes back to the map as the player does.
public class MapAndEditorMendTests : IClassFixture<WorldMapTests.Map>, IDisposable
{
    static readonly string Server = Environment.GetEnvironmentVariable("PROGRAM_SERVER");
    readonly WorldMapTests.Map map;
    readonly Action<Scene, LoadSceneMode> build = (scene, mode) => { if (scene.name == "EditorSpace") SceneBuilders.Build(scene.name); };
    readonly string dir = Path.Combine(Path.GetTempPath(), "t-mend-" + Guid.NewGuid().ToString("N"));

    public MapAndEditorMendTests(WorldMapTests.Map map)
    {
        this.map = map;
        Directory.CreateDirectory(dir);
        SceneManager.sceneLoaded += build;
    }

    public void Dispose()
    {
        SceneManager.sceneLoaded -= build;
        Directory.Delete(dir, true);
    }

    static void Click(Component c)
    {
        EngineLoop.Post(() => c.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }));
        Frames.TickUntil(() => false, 20);
    }

    // A click between two frames, as the start program's text screen makes it (what it starts runs on the next frames).
    static void ClickBetweenFrames(Component c)
    {
        c.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        Frames.TickUntil(() => false, 20);
    }

    static T Panel<T>() where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T p && p.IsOpen), typeof(T).Name + " did not open");
        Frames.TickUntil(() => false, 50);   // its items have started
        return UIMgr.Ins.GetUI<T>();
    }

    // Free to move, and the landing's last steps (IEReControlPlayer: 5 s) are over.
    static void Settle()
    {
        Assert.True(Frames.TickUntil(() => WorldMapTests.Map.Ready, 30000));
        float until = Time.time + 5;
        Frames.TickUntil(() => Time.time >= until);
    }

    static double3 CameraPlace => UnityEngine.Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;

    static bool HintOpen => UIMgr.Ins.GetUI<UIOperateWaitHint>() is UIOperateWaitHint hint && hint.IsOpen;

    // UIMain's create button, the Gallery template: the editor with the new space; its leave button, confirmed: the map again.
    static void InTheEditor(Action job)
    {
        Settle();
        Click(UIMgr.Ins.GetUI<UIMain>().btnCreateNewSpace);
        ClickBetweenFrames(Panel<UICreateNewSpace>().transform.Find("Templates/00003-Gallery/btnSelectTemplate"));
        Assert.True(Frames.TickUntil(() => SceneManager.GetActiveScene().name == "EditorSpace" && EditorSpaceMgr.Ins != null
            && PlayerRolesMaster.Ins.localPlayer != null && UIMgr.Ins.GetUI<UIEditorSpace>() is UIEditorSpace p && p.IsOpen, 20000));
        try { job(); }
        finally
        {
            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnLeaveEditedSpace);
            ClickBetweenFrames(Panel<UILeaveEditedSpace>().btnConfirm);
            Assert.True(Frames.TickUntil(() => SceneManager.GetActiveScene().name == "PlayerMaps" && WorldMapTests.Map.Player != null, 20000));
            Settle();
        }
    }

    // The drone button: up to the overlook, and a second click back behind the player. Each switch shows the wait hint
    // without a text (opened with no arguments).
    [Fact]
    public void TheDroneOverlookGoesUpAndComesBack()
    {
        Settle();
        var main = UIMgr.Ins.GetUI<UIMain>();
        var cam = UnityEngine.Camera.main;

        Click(main.btnDroneOverlook);
        Assert.True(Frames.TickUntil(() => cam.GetComponent<CamDroneOverlook>().enabled && main.btnDroneOverlook.interactable && !HintOpen));
        Click(main.btnDroneOverlook);
        Assert.True(HintOpen);

        Assert.True(Frames.TickUntil(() => cam.GetComponent<DroneCamera>().enabled && main.btnDroneOverlook.interactable && !HintOpen));
        Assert.False(cam.GetComponent<CamDroneOverlook>().enabled);
    }

    // The 3 s report on the game's socket carries where the player's camera is on the globe: "latitude,longitude".
    [Fact]
    public void TheCoordinateReportCarriesThePlayersPlace()
    {
        Settle();
        using var other = new ClientWebSocket();
        other.ConnectAsync(new Uri(Server.Replace("http", "ws") + "/"), CancellationToken.None).Wait(5000);
        var buffer = new byte[8192];
        Task<WebSocketReceiveResult> next = null;
        CommandMessage report = null;
        Assert.True(Frames.TickUntil(() =>
        {
            next ??= other.ReceiveAsync(buffer, CancellationToken.None);
            if (!next.IsCompleted) return false;
            var message = JsonUtility.FromJson<CommandMessage>(Encoding.UTF8.GetString(buffer, 0, next.Result.Count));
            next = null;
            if (message.cmd == PlayerCMD.RequestCoordinate && message.id == map.UserId) report = message;
            return report != null;
        }, 15000));

        double[] latLng = report.val.Split(',').Select(double.Parse).ToArray();
        Assert.Equal(CameraPlace.y, latLng[0], 3);
        Assert.Equal(CameraPlace.x, latLng[1], 3);
    }

    // A photo booth stored near the player is placed, then saved and deleted from my objects' list (UIMain's list button).
    [Fact]
    public void APlacedPhotoBoothIsSavedAndDeletedFromMyObjects()
    {
        Settle();
        var json = JsonConvert.SerializeObject(new SingleObjectTemplateDataInWorldMap
        {
            singleObjectsData = { new SingleObjectInWorld { fileID = "00000", displayName = "PhotoBooth1", fileName = "", objectType = "PhotoBooth", scale = 1 } },
        });
        string id;
        using (var http = new HttpClient())   // as the game stores an object it placed (addInfo)
            id = JObject.Parse(http.PostAsync(Server + "/api/v1/game/editor/material/addInfo", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["userId"] = map.UserId, ["sessionId"] = map.SessionId, ["materialId"] = "00000", ["json"] = json,
                ["coordinate"] = $"{CameraPlace.x + 0.0003},{CameraPlace.y},10",
            })).Result.Content.ReadAsStringAsync().Result)["data"]["id"].ToString();
        GameObject booth = null;
        Assert.True(Frames.TickUntil(() => GameMgr.Ins.objsInWorldDict.TryGetValue(id, out booth) && booth != null
            && LocalData.GlobalObjectInWorldManagerCom.SrvPlayerNearbyGlobalsWithID.ContainsKey(id), 20000));   // placed and registered

        Click(UIMgr.Ins.GetUI<UIMain>().GlobalObjectsListBtn);
        try
        {
            var panel = Panel<UIMyObjectsInWorld>();
            ObjectItemInWorld Row() => panel.content.GetComponentsInChildren<ObjectItemInWorld>().FirstOrDefault(r => r.globalID == id);
            for (int page = 0; page < 20 && !Frames.TickUntil(() => Row() != null, 3000); page++) Click(panel.nextPageBtn);   // the newest may be on another page
            Click(Row().transform.Find("Buttons/SaveBtn"));
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>() is UIAnimTip2D tip && tip.IsOpen && tip.tip == "Update GlobalObject Successfully !"));

            Assert.True(Frames.TickUntil(() => Row() != null));
            using (var http = new HttpClient())   // saved under its name
            {
                var rows = JObject.Parse(http.GetStringAsync(Server + $"/api/v1/game/editor/material/searchUserInfo?userId={map.UserId}&sessionId={map.SessionId}").Result)["data"];
                Assert.Equal("PhotoBooth1", JObject.Parse(rows.Single(r => r["id"].ToString() == id)["json"].ToString())["singleObjectsData"][0]["displayName"].ToString());
            }
            Click(Row().transform.Find("Buttons/DeleteBtn"));

            Assert.True(Frames.TickUntil(() => booth == null && !GameMgr.Ins.objsInWorldDict.ContainsKey(id)));
            using (var http = new HttpClient())
                Assert.DoesNotContain(id, http.GetStringAsync(Server + $"/api/v1/game/editor/material/searchUserInfo?userId={map.UserId}&sessionId={map.SessionId}").Result);
        }
        finally { UIMgr.Ins.Close(UIType.UIMyObjectsInWorld); }   // the main panel again for the next job
    }

    // An e-book uploaded from the object module's AddEBook entry, with nothing selected in the space: its item is added.
    [Fact]
    public void AnEBookUploadedWithNothingSelectedIsListed()
    {
        string name = "Guide " + Guid.NewGuid().ToString("N").Substring(0, 6);
        InTheEditor(() =>
        {
            Assert.Null(LocalData.currSelectedObj);
            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnAddObject);
            var library = Panel<UIObjectModule>();
            library.transform.Find("Toggles/toggleEBook").GetComponent<Toggle>().isOn = true;   // its tab
            Frames.TickUntil(() => false, 50);   // its items have started
            var books = library.eBookListContent.transform;
            Assert.True(Frames.TickUntil(() => books.Find("AddEBook/imgObjectIcon") != null));
            Click(books.Find("AddEBook/imgObjectIcon"));
            var upload = Panel<UploadEBookPanel>();
            string page = Path.Combine(dir, "page1.png");
            File.WriteAllBytes(page, new Texture2D(30, 40).EncodeToPNG());
            FileDialogChoice.Set(page);
            Click(upload.selectImageBtn);
            upload.bookImageToggle.isOn = true;
            upload.textBookName.text = name;

            Click(upload.uploadBtn);

            Assert.True(Frames.TickUntil(() => books.GetComponentsInChildren<ObjectItem>().Any(i => i.txtFileName.text == name), 10000));
            Assert.False(HintOpen);
        });
    }

    // The object library's Chair row (the system model) dragged twice onto the space's floor: both chairs stay.
    [Fact]
    public void TwoChairsDraggedFromOneRowBothStay()
    {
        InTheEditor(() =>
        {
            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnAddObject);
            var library = Panel<UIObjectModule>();
            library.transform.Find("Toggles/toggleStuff").GetComponent<Toggle>().isOn = true;   // its tab
            Frames.TickUntil(() => false, 50);   // its items have started
            var stuff = library.objectContentObjs.Single(c => c.GetComponent<ObjectContent>().objectType == ObjectType.Stuff);
            ObjectItem Row() => stuff.GetComponentsInChildren<ObjectItem>().FirstOrDefault(i => i.hasModelCache == 0 && i.objectName == "Chair");
            Assert.True(Frames.TickUntil(() => Row() != null));
            Frames.TickUntil(() => false, 200);   // the list settled: the row that holds the system model once the user's models came
            var row = Row();
            Input.SetMouse(UnityEngine.Camera.main.WorldToScreenPoint(EditorSpaceMgr.Ins.GetComponentInChildren<SpaceTemplate>().foundationObj.transform.position));
            int Chairs() => LocalData.spaceObjsRoot.transform.Cast<Transform>().Count(t => t.name == "Chair");
            for (int n = 1; n <= 2; n++)
            {
                var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
                row.OnBeginDrag(e);
                Assert.True(Frames.TickUntil(() => Chairs() == n), $"chair {n} was not held");
                row.OnDrag(e);
                row.OnEndDrag(e);
            }

            Frames.TickUntil(() => false, 200);
            Assert.Equal(2, Chairs());
            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnAddObject);   // the library closed again by its button
        });
    }

    // A gallery of the player's with a painting stood in its middle, saved and deployed near the player: the map places it
    // with the painting, which touches the art board there (the map's boards, scaled to nothing, stand at the space's
    // middle). The board's enter passes over a placed "ArtPrefab", and so does its stay: the board is not switched off.
    [Fact]
    public void ADeployedSpacesPaintingLeavesItsArtBoardOn()
    {
        Settle();
        var art = new JObject
        {
            ["artID"] = "60001", ["artName"] = "Harbour at dawn", ["artType"] = "Painting", ["scale"] = 2,
            ["posData"] = new JObject { ["posX"] = 0, ["posY"] = 0.4, ["posZ"] = 0 }, ["rotaData"] = new JObject { ["rotaY"] = 90 },
        };
        var detail = new JObject { ["templateID"] = "00003", ["templateName"] = "Gallery", ["spaceName"] = "Board room", ["art"] = new JArray(art) };
        string id = Post("space/save", ("templateId", "3"), ("name", "Board room"), ("detail", Convert.ToBase64String(Encoding.UTF8.GetBytes(detail.ToString()))));
        Post("space/edit", ("spaceId", id), ("status", "2"), ("posX", CameraPlace.x.ToString()), ("posY", (CameraPlace.y + 0.0015).ToString()), ("posZ", "12"));   // ahead, in view
        try
        {
            SpaceTemplate space = null;
            Assert.True(Frames.TickUntil(() => (space = UnityEngine.Object.FindObjectsOfType<SpaceTemplate>().FirstOrDefault(s => s.spaceId == id)) != null
                && space.transform.Find("DrawBoardsRoot/ArtPrefab") != null, 20000));
            float until = Time.time + 2;
            Frames.TickUntil(() => Time.time >= until);
            Assert.True(space.transform.Find("ArtBoards/ArtBoard").gameObject.activeSelf);
        }
        finally { Post("space/delete", ("spaceId", id)); }
    }

    // The stand-in's editor route as the game posts to it (a form with the user's session); the answer's data.
    string Post(string route, params (string, string)[] fields)
    {
        using var http = new HttpClient();
        var form = fields.ToDictionary(f => f.Item1, f => f.Item2);
        (form["userId"], form["sessionId"]) = (map.UserId, map.SessionId);
        return JObject.Parse(http.PostAsync(Server + "/api/v1/game/editor/" + route, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result)["data"]?.ToString();
    }

    // Back in the map from the editor, GameMgr's 5 s check finds only living detection cubes: the spaces the map's unload
    // destroyed took theirs out of its lists, whichever of the two went first.
    [Fact]
    public void BackFromTheEditorGameMgrKeepsNoDestroyedCube()
    {
        Assert.True(Frames.TickUntil(() => GameMgr.Ins.deployedCamViewDetectCubesList.Count > 0, 20000));   // the space near the player

        InTheEditor(() => { });

        float until = Time.time + 6;   // one more of GameMgr's checks
        Frames.TickUntil(() => Time.time >= until);
        Assert.All(GameMgr.Ins.deployedCamViewDetectCubesList.Concat(GameMgr.Ins.undeployedCamViewDetectCubesList), cube => Assert.True(cube != null));
    }
}
