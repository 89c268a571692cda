using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using Battlehub.RTHandles;
using CesiumForUnity;
using MS;
using Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace SpaceEditing
{
    // The space jobs on the shipped prefab data, the EditorSpace scene as the start program builds it and the game-server
    // stand-in (its settings exported before the test process starts, as .ci/run does), signed in as the seeded player.
    // The map scene around UICreateNewSpace and UIMySpaces holds what their items read: the main camera on the globe,
    // TreasureMgr, MyNetworkManager and the open UIMain.
    public class SpaceEditingTests : IDisposable
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public;
        static readonly string Server = Environment.GetEnvironmentVariable("PROGRAM_SERVER");
        readonly GameObject fw;
        readonly GameStart gameStart;
        readonly string dir = Path.Combine(Path.GetTempPath(), "t-space-" + Guid.NewGuid().ToString("N"));
        readonly Dictionary<FieldInfo, object> localData = typeof(LocalData).GetFields(Statics).Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        // ... and the lists and dictionaries among them as they held (the map's spaces around the player are kept in them).
        readonly Dictionary<System.Collections.ICollection, object[]> collections = typeof(LocalData).GetFields(Statics).Select(f => f.GetValue(null))
            .OfType<System.Collections.ICollection>().Where(c => c is System.Collections.IList || c is System.Collections.IDictionary).Distinct()
            .ToDictionary(c => c, c => c is System.Collections.IDictionary d
                ? d.Keys.Cast<object>().Zip(d.Values.Cast<object>(), (k, v) => (object)new System.Collections.DictionaryEntry(k, v)).ToArray()
                : c.Cast<object>().ToArray());
        readonly (string, string, string) user = (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username);
        readonly int templates = LocalData.templatesDataList.Count;
        readonly Action<Scene, LoadSceneMode> build = (scene, mode) => { if (scene.name == "EditorSpace") SceneBuilders.Build(scene.name); };

        public SpaceEditingTests()
        {
            Assert.False(string.IsNullOrEmpty(Server), "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
            Directory.CreateDirectory(dir);
            if (GameStart.INSTANCE == null) gameStart = new GameObject("GameStart").AddComponent<GameStart>();   // as the Login scene holds it
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };   // the start scene's camera: AudioMgr takes its listener
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            fw = TestFramework.Load();
            var login = Json(Post("/calrinia/game/login", new StringContent("{\"email\":\"player@example.com\",\"password\":\"player-pass\"}", Encoding.UTF8, "application/json")))["data"];
            (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username) = (login["id"].ToString(), login["sessionId"].ToString(), login["username"].ToString());
            SceneManager.sceneLoaded += build;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= build;
            if (Mirror.NetworkServer.active && Mirror.NetworkManager.singleton != null)   // the map's host, without its player (no game server here)
            {
                if (Mirror.NetworkClient.localPlayer != null) Object.DestroyImmediate(Mirror.NetworkClient.localPlayer.gameObject);
                Mirror.NetworkManager.singleton.StopHost();
                Mirror.NetworkClient.Shutdown();
                Mirror.Transport.active = null;
            }
            foreach (var manager in Object.FindObjectsOfType<Mirror.NetworkManager>(true)) Object.DestroyImmediate(manager.gameObject);   // kept across scenes
            SceneManager.LoadScene("Startup");   // the scene's objects go
            EngineLoop.Tick();
            foreach (var o in new Object[] { fw, gameStart })
                if (o != null) Object.DestroyImmediate(o is Component c ? c.gameObject : o);
            if (gameStart is not null) GameStart.INSTANCE = null;   // destroyed above: no longer "!= null"
            foreach (var (f, v) in localData) f.SetValue(null, v);
            foreach (var (c, items) in collections)
            {
                if (c is System.Collections.IList list) { list.Clear(); foreach (var i in items) list.Add(i); }
                else if (c is System.Collections.IDictionary d) { d.Clear(); foreach (System.Collections.DictionaryEntry e in items) d.Add(e.Key, e.Value); }
            }
            LocalData.templatesDataList.RemoveRange(templates, LocalData.templatesDataList.Count - templates);
            (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username) = user;
            if (RuntimeSceneComponent.Ins != null) RuntimeSceneComponent.Ins.Selection.activeGameObject = null;
            Directory.Delete(dir, true);
        }

        // ---- the stand-in, as the program's calls reach it ----

        static string Query(string path) => path + (path.Contains('?') ? "&" : "?") + "userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;

        static string Post(string path, HttpContent content) { using var http = new HttpClient(); return http.PostAsync(Server + path, content).Result.Content.ReadAsStringAsync().Result; }

        static JsonNode Json(string text) => JsonNode.Parse(text);

        static JsonNode Get(string path) { using var http = new HttpClient(); return Json(http.GetStringAsync(Server + Query(path)).Result); }

        // A space as the stand-in keeps it, with its detail (TemplateData) decoded.
        static (JsonNode Row, JsonNode Detail) Space(string spaceId)
        {
            var row = Get("/api/v1/game/editor/space?spaceId=" + spaceId)["data"];
            return (row, row == null ? null : Json(Encoding.UTF8.GetString(Convert.FromBase64String(row["detail"].ToString()))));
        }

        static byte[] Download(string materialId, bool thumbnail)
        {
            using var http = new HttpClient();
            return http.GetByteArrayAsync(Server + Query($"/api/v1/game/editor/material/download?id={materialId}&thumbnail={thumbnail}")).Result;
        }

        // ---- what a person does ----

        static T Panel<T>(int ms = 5000) where T : UIBase
        {
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() != null && UIMgr.Ins.GetUI<T>().IsOpen, ms), typeof(T).Name + " did not open");
            Frames.TickUntil(() => false, 50);   // its items have started
            return UIMgr.Ins.GetUI<T>();
        }

        // A click, handled on the player loop (async handlers go on there), then a few frames.
        static void Click(Component c)
        {
            EngineLoop.Post(() => c.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }));
            Frames.TickUntil(() => false, 20);
        }

        static void Toggle(Component c) => c.GetComponent<Toggle>().isOn = true;

        // The object library's tab of that name chosen: its page.
        static Transform Tab(string name)
        {
            var library = Panel<UIObjectModule>();
            Toggle(library.transform.Find("Toggles/toggle" + name));
            Frames.TickUntil(() => false, 50);   // its items have started
            return library.transform.Find("ScrollView/Viewport/" + name);
        }

        static void Type(Component c, string text)
        {
            var input = c.GetComponent<InputField>();
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        static Vector3 ScreenPoint(GameObject go) => Camera.main.WorldToScreenPoint(go.GetComponent<Collider>()?.bounds.center ?? go.transform.position);

        // Drags a list item onto a scene object and lets it go there, as the EventSystem sends it (the item's parent handles it);
        // held: what the person waits to see under the mouse before letting go (the dragged object, once its asset has loaded).
        static void Drag(GameObject item, GameObject onto, Func<bool> held = null)
        {
            var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.Execute<IBeginDragHandler>(item, e, (h, d) => h.OnBeginDrag((PointerEventData)d));
            for (int i = 0; i < 30 || held != null && !held() && i < 600; i++)
            {
                Input.SetMouse(ScreenPoint(onto));
                ExecuteEvents.Execute<IDragHandler>(item, e, (h, d) => h.OnDrag((PointerEventData)d));
                Frames.TickUntil(() => false, 15);
            }
            ExecuteEvents.Execute<IEndDragHandler>(item, e, (h, d) => h.OnEndDrag((PointerEventData)d));
        }

        // The list's system model "Chair", once the user's models have come from /editor/material (the list's items then
        // show the page's models: the item is the one holding the system model).
        static ObjectItem SystemChair(Transform stuff)
        {
            ObjectItem Find() => stuff.GetComponentsInChildren<ObjectItem>().FirstOrDefault(i => i.objectType == ObjectType.Stuff && i.hasModelCache == 0 && i.objectName == "Chair");
            Assert.True(Frames.TickUntil(() => Find() != null));
            Frames.TickUntil(() => false, 200);   // the list settled
            return Find() ?? throw new Xunit.Sdk.XunitException("the system model Chair left the list");
        }

        static bool ChairHeld() => LocalData.spaceObjsRoot.transform.Find("Chair") != null;

        // A left click on a scene object: the mouse on it, pressed for a frame and let go.
        static void ClickInScene(GameObject go)
        {
            float start = Time.time;
            Frames.TickUntil(() => Time.time - start > 0.4f);   // further from the last click than a double click
            Input.SetMouse(ScreenPoint(go));
            Input.Press(KeyCode.Mouse0);
            Frames.TickUntil(() => false, 30);
            Input.Release(KeyCode.Mouse0);
            Frames.TickUntil(() => false, 30);
        }

        // The objects of the map scene that the create and re-edit buttons read before they load the editor.
        static void MapScene()
        {
            SceneManager.LoadScene("PlayerMaps");
            EngineLoop.Tick();
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<CesiumGlobeAnchor>();
            new GameObject("TreasureMgr").AddComponent<TreasureMgr>();
            new GameObject("PlayerRolesMaster").AddComponent<PlayerRolesMaster>();
            new GameObject("PutFloorOnGridMgr").AddComponent<PutFloorOnGridMgr>();   // the deploy's save reads it for a space with a grid floor
            if (Mirror.NetworkManager.singleton == null) new GameObject("NetworkManager").AddComponent<MyNetworkManager>();
            UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");   // shown while the map loaded, as entering the map leaves it
            UIMgr.Ins.Open2DUI(UIType.UIMain);
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIMain>() != null && UIMgr.Ins.GetUI<UILoading>() != null));
        }

        // UIMain's create button → UICreateNewSpace → the template's card: the editor scene loads the template.
        static EditorSpaceMgr CreateSpace(string template)
        {
            MapScene();
            UIMgr.Ins.Open2DUI(UIType.UICreateNewSpace);
            Click(Panel<UICreateNewSpace>().transform.Find("Templates/" + template + "/btnSelectTemplate"));
            return EditorReady();
        }

        // The editor scene once its template stands and the player is in it (the toolbar opens).
        static EditorSpaceMgr EditorReady()
        {
            Assert.True(Frames.TickUntil(() => SceneManager.GetActiveScene().name == "EditorSpace" && EditorSpaceMgr.Ins != null
                && EditorSpaceMgr.Ins.transform.childCount > 0 && PlayerRolesMaster.Ins.localPlayer != null, 15000), "the editor did not load the space");
            Panel<UIEditorSpace>();
            return EditorSpaceMgr.Ins;
        }

        static Transform Template(EditorSpaceMgr mgr) => mgr.transform.GetChild(0);

        // My spaces on the map: the row of an undeployed space of mine.
        static CreatedSpaceItem MySpace(string id)
        {
            MapScene();
            UIMgr.Ins.Open2DUI(UIType.UIMySpaces);
            var mine = Panel<UIMySpaces>().myUndeployedContent;
            Assert.True(Frames.TickUntil(() => mine.createdSpaceItemsDict.ContainsKey(id)));
            return mine.createdSpaceItemsDict[id].GetComponent<CreatedSpaceItem>();
        }

        // My spaces → the saved space's re-edit button: the editor rebuilds what the save wrote.
        static EditorSpaceMgr ReEdit(string id)
        {
            Click(MySpace(id).btnReEdit);
            return EditorReady();
        }

        // The save dialog from the toolbar: a local photo as the thumbnail, the name typed, confirmed.
        string SaveNewSpace(string name)
        {
            Click(Panel<UIEditorSpace>().btnSave);
            var dialog = Panel<UISetExtraFunction>();
            Toggle(dialog.togglesThumbnail[1]);
            FileDialogChoice.Set(Picture("thumb.png", 1000, 800));
            Click(dialog.btnLoadLocalPhoto);
            Frames.TickUntil(() => false, 100);
            Type(dialog.inputSpaceName, name);
            Click(dialog.btnConfirm);
            return Saved(name);
        }

        // The id of the user's space of that name, once the save and the edit that names it have reached the stand-in.
        static string Saved(string name)
        {
            string id = null;
            Assert.True(Frames.TickUntil(() => (id = Get("/api/v1/game/editor/space/list")["data"].AsArray().LastOrDefault(s => s["name"].ToString() == name)?["spaceId"]?.ToString()) != null, 10000));
            return id;
        }

        string Picture(string name, int width, int height)
        {
            var texture = new Texture2D(width, height);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, texture.EncodeToPNG());
            return path;
        }

        string FileOf(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        const string Obj = "o Chair\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n";

        // ---- the jobs ----

        [Fact]
        public void ASpaceCreatedFromATemplateOpensInTheEditor()
        {
            var mgr = CreateSpace("00003-Gallery");

            var space = Template(mgr);
            var template = space.GetComponent<SpaceTemplate>();
            Assert.Equal(("00003-Gallery", "00003", "Gallery"), (space.name, template.templateId, template.templateName));
            Assert.Equal(new[] { "DrawBoardsRoot", "PicturesRoot", "ObjectsRoot", "SpaceLightRoot", "CustomImgRoot", "AIManagerRoot" },
                new[] { template.drawBoardsRootObj, template.picturesRootObj, template.spaceObjsRootObj, template.spaceLightRootObj, template.customImgRootObj, template.AIManagerRootObj }.Select(r => r.name));
            var player = PlayerRolesMaster.Ins.localPlayer;
            Assert.True(EngineLoop.RunUntil(() => player.position == template.playerEnterPointTf.position, 120));   // dropped onto the entrance, with the camera behind
            Assert.True(LocalData.isCanCtrlUser && !LocalData.isLoading);
            Assert.Null(LocalData.currReEditNewSpaceData);
        }

        [Fact]
        public void AnObjectFromTheLibraryIsDraggedInSelectedByAClickAndDeleted()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var stuff = Tab("Stuff");
            var item = SystemChair(stuff);

            Drag(item.imgObjectIcon.transform.parent.gameObject, Template(mgr).Find("Foundation").gameObject, ChairHeld);
            var chair = LocalData.spaceObjsRoot.transform.Find("Chair");
            Assert.NotNull(chair);
            Assert.Equal((ObjectType.Stuff, "Chair"), (chair.GetComponent<ObjectCtrl>().objectType, chair.GetComponent<ObjectCtrl>().spaceObjName));
            Assert.Equal(0.1f, chair.position.y, 3);   // set on the foundation's top

            ClickInScene(chair.gameObject);
            var info = Panel<UISetSpaceInfo>();
            Assert.Same(chair.gameObject, LocalData.currSelectedObj);
            Assert.Equal(new[] { "ObjectInfo" }, info.objectPars.Where(p => p.activeSelf).Select(p => p.name));

            Click(info.objectInfo.btnDelete);
            Assert.True(Frames.TickUntil(() => chair == null));
            Assert.False(info.IsOpen);
            Assert.Null(LocalData.currSelectedObj);
        }

        // A space holding a chair of objectType Chair (the code's swing), re-edited: the chair's panel shows the editor's
        // Delete alone (not the map's Save and Delete) and no scale controls.
        [Fact]
        public void AChairsPanelInTheEditorShowsOnlyItsDeleteAndNoScale()
        {
            var chair = new JsonObject { ["fileID"] = "", ["fileName"] = "", ["fileSize"] = 0, ["objectType"] = "Chair", ["spaceObjID"] = "", ["spaceObjName"] = "Chair", ["scale"] = 1.0,
                ["posData"] = new JsonObject { ["posX"] = 0.0, ["posY"] = 0.1, ["posZ"] = -0.3 }, ["rotaData"] = new JsonObject { ["rotaX"] = 0.0, ["rotaY"] = 0.0, ["rotaZ"] = 0.0 } };
            ReEdit(GameCodeMendTests.SaveSpace((GameStart.CurrentUserId, GameStart.SessionId), new JsonObject { ["ownerName"] = "Player One", ["templateID"] = "00003",
                ["templateName"] = "Gallery", ["spaceName"] = "Swing Room", ["spaceBaseMaterialName"] = "Sand (Beach)", ["spaceObj"] = new JsonArray(chair) }, new JsonObject()));
            Assert.True(Frames.TickUntil(() => LocalData.isLoadObjFinished && LocalData.spaceObjsRoot.transform.Find("Chair") != null));
            ClickInScene(LocalData.spaceObjsRoot.transform.Find("Chair").gameObject);
            var info = Panel<UISetSpaceInfo>().objectInfo;
            Assert.Equal(new[] { "btnDelete" }, new Component[] { info.btnDelete, info.save_duplicate, info.btnDelete_duplicate, info.btnResetScale, info.sliderScale, info.inputFieldScale }
                .Where(c => c.gameObject.activeInHierarchy).Select(c => c.name));
        }

        [Fact]
        public void ATextBoardClickedTakesTheTypedText()
        {
            var mgr = CreateSpace("00003-Gallery");
            var board = Template(mgr).Find("TextBoard");

            ClickInScene(board.gameObject);
            var panel = Panel<UISetObjTextContent>();
            Assert.Equal("Object Text", panel.txtTitle.text);
            Type(panel.inputTextContent, "Welcome to the harbour");
            Click(panel.btnConfirm);

            Assert.True(Frames.TickUntil(() => board.Find("ArtRoot/TextPrefab") != null));
            var text = board.Find("ArtRoot/TextPrefab");
            Assert.Equal("Welcome to the harbour", text.GetComponentInChildren<MText.Modular3DText>().Text);
            Assert.Equal((ObjectType.Text, "Welcome to the harbour"), (text.GetComponent<ObjectCtrl>().objectType, text.GetComponent<ObjectCtrl>().describe));
        }

        [Fact]
        public void ANewSpaceIsSavedWithItsThumbnailThenNamed()
        {
            CreateSpace("00003-Gallery");
            string name = "Gallery " + Guid.NewGuid().ToString("N").Substring(0, 6);

            string id = SaveNewSpace(name);

            var (row, detail) = Space(id);
            Assert.Equal(("3", "1", "Player One"), (row["templateId"].ToString(), row["status"].ToString(), detail["ownerName"].ToString()));
            Assert.Equal(("00003", "Gallery"), (detail["templateID"].ToString(), detail["templateName"].ToString()));
            var thumbnail = new Texture2D(1, 1);
            Assert.True(thumbnail.LoadImage(Convert.FromBase64String(row["thumbnail"].ToString())));
            Assert.Equal((1000, 800), (thumbnail.width, thumbnail.height));   // the chosen photo
            Assert.True(File.Exists(ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/Player One/SpaceIcon_" + id + ".png"));
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.IsOpen == true));
        }

        [Fact]
        public void ASavedSpaceComesBackInTheEditorAndSurvivesAReSave()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var stuff = Tab("Stuff");
            Drag(SystemChair(stuff).gameObject, Template(mgr).Find("Foundation").gameObject, ChairHeld);
            var placed = LocalData.spaceObjsRoot.transform.Find("Chair").localPosition;
            string name = "Chair room " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string id = SaveNewSpace(name);

            mgr = ReEdit(id);
            Assert.True(LocalData.isReEditSpace);
            Assert.True(Frames.TickUntil(() => LocalData.isLoadObjFinished && LocalData.spaceObjsRoot.transform.Find("Chair") != null));
            var chair = LocalData.spaceObjsRoot.transform.Find("Chair");
            Assert.Equal(placed, chair.localPosition);
            Assert.Equal((ObjectType.Stuff, "Chair"), (chair.GetComponent<ObjectCtrl>().objectType, chair.GetComponent<ObjectCtrl>().spaceObjName));

            chair.localPosition += new Vector3(1, 0, 0);   // moved, then saved again
            Click(Panel<UIEditorSpace>().btnSave);
            var dialog = Panel<UISetExtraFunction>();
            Assert.Equal(name, dialog.inputSpaceName.text);
            Click(dialog.btnConfirm);

            Assert.True(Frames.TickUntil(() => Space(id).Detail["spaceObj"].AsArray().Any(o => (float)o["posData"]["posX"] == placed.x + 1), 10000));
            var saved = Space(id).Detail["spaceObj"].AsArray().Single();
            Assert.Equal(("Stuff", "Chair"), (saved["objectType"].ToString(), saved["spaceObjName"].ToString()));
        }

        [Fact]
        public void ASpotLightFromTheLibraryKeepsItsValuesThroughTheSaveAndTheReEdit()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var entry = Tab("Furniture").Find("SpotLight");   // the library's light entry, shown with the page's models
            Assert.True(Frames.TickUntil(() => entry?.gameObject.activeInHierarchy == true));
            Frames.TickUntil(() => false, 200);   // the list settled
            Drag(entry.gameObject, Template(mgr).Find("Foundation").gameObject, () => LocalData.spaceLightRoot.transform.Find("SpotLight") != null);
            ClickInScene(LocalData.spaceLightRoot.transform.Find("SpotLight").gameObject);
            var info = Panel<UISetSpaceInfo>();
            Assert.Equal(new[] { "SpotLightInfo" }, info.objectPars.Where(p => p.activeSelf).Select(p => p.name));
            Type(info.spotLightInfo.inputFieldIntensity, "3");   // the range shown and kept as it is
            Click(info.btnClose);

            string id = SaveNewSpace("Light room " + Guid.NewGuid().ToString("N").Substring(0, 6));
            var saved = Space(id).Detail["SpaceLight"].AsArray().Single();
            Assert.Equal(("SpotLight", 10f, 3f), (saved["spaceLightName"].ToString(), (float)saved["lightRange"], (float)saved["intensity"]));

            ReEdit(id);
            Assert.True(Frames.TickUntil(() => LocalData.isLoadObjFinished && LocalData.spaceLightRoot.transform.Find("SpotLight") != null));
            var light = LocalData.spaceLightRoot.transform.Find("SpotLight").GetComponent<ObjectCtrl>().spaceLight;
            ClickInScene(light.gameObject);
            Assert.Equal(("3", 3f, 10f), (Panel<UISetSpaceInfo>().spotLightInfo.inputFieldIntensity.text, light.intensity, light.range));
        }

        [Fact]
        public void AReEditedSpaceWithAPageOffersItsUrlToCopy()
        {
            MapScene();
            UIMgr.Ins.Open2DUI(UIType.UIMySpaces);
            Toggle(Panel<UIMySpaces>().transform.Find("Toggles/toggleMyDeployed"));
            var deployed = Panel<UIMySpaces>().myDeployedContent;
            Assert.True(Frames.TickUntil(() => deployed.createdSpaceItemsDict.ContainsKey("020001")));
            Click(deployed.createdSpaceItemsDict["020001"].GetComponent<CreatedSpaceItem>().btnReEdit);
            EditorReady();
            var toolbar = Panel<UIEditorSpace>();
            Assert.True(toolbar.btnSpaceUrl.gameObject.activeSelf);   // shown for a space with a page

            Click(toolbar.btnSpaceUrl);
            var url = Panel<UISpaceUrl>();
            Assert.Equal("https://www.calrinia.example/space/harbour-gallery", url.txtSpaceUrl.text);
            Click(url.btnCopy);
            Assert.Equal(url.txtSpaceUrl.text, GUIUtility.systemCopyBuffer);
            Assert.False(url.IsOpen);
        }

        [Fact]
        public void MySpacesListsCopiesAndDeletesTheUsersSpaces()
        {
            CreateSpace("00003-Gallery");
            string name = "Copied hall " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string id = SaveNewSpace(name);
            MapScene();
            UIMgr.Ins.Open2DUI(UIType.UIMySpaces);
            var panel = Panel<UIMySpaces>();
            var mine = panel.myUndeployedContent;
            Assert.True(Frames.TickUntil(() => mine.createdSpaceItemsDict.ContainsKey(id)));
            Toggle(panel.transform.Find("Toggles/toggleMyDeployed"));
            Assert.True(Frames.TickUntil(() => panel.myDeployedContent.createdSpaceItemsDict.ContainsKey("020001")));
            Assert.False(mine.createdSpaceItemsDict.ContainsKey("020001"));   // deployed (status 2) spaces are listed apart
            Toggle(panel.transform.Find("Toggles/toggleAllDeployed"));
            Assert.True(Frames.TickUntil(() => panel.createdSpaceContents.Single(c => c.createdSpaceStateType == CreatedSpaceStateType.AllDeployed).createdSpaceItemsDict.ContainsKey("020001")));
            Toggle(panel.transform.Find("Toggles/toggleMyUndeployed"));
            Assert.Equal(name, mine.createdSpaceItemsDict[id].GetComponent<CreatedSpaceItem>().txtCreatedSpaceName.text);

            Click(mine.createdSpaceItemsDict[id].GetComponent<CreatedSpaceItem>().btnCopySpace);
            var copy = Panel<UICopySpace>();
            Assert.Equal(name, copy.inputSpaceName.text);
            Type(copy.inputSpaceName, name + " copy");
            Click(copy.btnCopy);
            string copyId = null;
            Assert.True(Frames.TickUntil(() => (copyId = mine.createdSpaceItemsDict.Keys.FirstOrDefault(k => k != id && Space(k).Row["name"].ToString() == name + " copy")) != null, 10000));
            Assert.Equal("00003", Space(copyId).Detail["templateID"].ToString());

            Click(mine.createdSpaceItemsDict[copyId].GetComponent<CreatedSpaceItem>().btnDelete);
            Assert.True(Frames.TickUntil(() => !mine.createdSpaceItemsDict.ContainsKey(copyId)));
            Assert.Equal(6005, (int)Get("/api/v1/game/editor/space?spaceId=" + copyId)["status"]);
            Assert.NotNull(Space(id).Row);
        }

        // My spaces shows the chosen tab's page alone, the first tab's at the start; the player's objects in the world (a
        // chair stored as the game saves a placed one, addInfo) are listed on theirs.
        [Fact]
        public void MySpacesShowsTheChosenTabsPageAndItsRows()
        {
            var form = new Dictionary<string, string> { ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId, ["materialId"] = "00000",
                ["json"] = "{\"singleObjectsData\":[{\"fileID\":\"00000\",\"displayName\":\"Chair\",\"objectType\":\"Stuff\",\"scale\":1}]}", ["coordinate"] = "139.7,35.7,10" };
            string id = Json(Post("/api/v1/game/editor/material/addInfo", new FormUrlEncodedContent(form)))["data"]["id"].ToString();
            try
            {
                MapScene();
                Click(Panel<UIMain>().btnSpaces);
                var panel = Panel<UIMySpaces>();
                string Shown() => string.Join(",", panel.myUndeployedContent.transform.parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
                Assert.Equal("MyUndeployed", Shown());

                Toggle(panel.transform.Find("Toggles/toggleMyObjects"));
                Assert.Equal("MyObjects", Shown());
                GameObject row = null;   // 12 a page: the chair comes after the objects that other tests stored, so the pages are turned
                var objects = panel.myObejctsContent;
                Assert.True(Frames.TickUntil(() =>
                {
                    if (objects.objectItemInWorldsDict.TryGetValue(id, out row) && row.activeSelf) return true;
                    if (objects.nextPageBtn.interactable) Click(objects.nextPageBtn);
                    return false;
                }, 30000));
                Assert.Equal("Chair", row.transform.Find("Name").GetComponent<Text>().text);
            }
            finally { Post("/api/v1/game/editor/material/deleteInfo", new FormUrlEncodedContent(new Dictionary<string, string>(form) { ["id"] = id })); }
        }

        [Fact]
        public void ACopyLeavesItsOriginalsName()
        {
            var draft = MySpace("020010");
            Click(draft.btnCopySpace);
            var copy = Panel<UICopySpace>();
            Type(copy.inputSpaceName, "Draft copy");
            Click(copy.btnCopy);
            Assert.True(Frames.TickUntil(() => !copy.IsOpen, 10000));

            Click(draft.btnReEdit);   // the original, edited after its copy
            EditorReady();
            Click(Panel<UIEditorSpace>().btnSave);
            Assert.Equal("Harbour Draft", Panel<UISetExtraFunction>().inputSpaceName.text);
            Assert.Equal("020010", LocalData.currReEditNewSpaceData.spaceId);
        }

        // A book uploaded and dragged into a new space, saved; re-edited, moved and saved again: the book stays in the space.
        [Fact]
        public void AReSavedSpaceKeepsItsEBook()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var item = UploadBook(null);
            Transform Book() => LocalData.picturesRoot.transform.Find("EBookPrefab");
            Drag(item.gameObject, Template(mgr).Find("Foundation").gameObject, () => Book() != null);
            string id = SaveNewSpace("Book room " + Guid.NewGuid().ToString("N").Substring(0, 6));

            ReEdit(id);
            Assert.True(Frames.TickUntil(() => Book() != null));
            float x = (Book().localPosition += Vector3.right).x;
            Click(Panel<UIEditorSpace>().btnSave);
            Click(Panel<UISetExtraFunction>().btnConfirm);

            Assert.True(Frames.TickUntil(() => Space(id).Detail["eBookData"].AsArray().Any(b => (float)b["posData"]["posX"] == x), 10000));
            Assert.Equal(item.fileId, Space(id).Detail["eBookData"][0]["fileID"].ToString());
        }

        // The object library's e-book tab: a book of one page uploaded from its AddEBook entry (with that title, where one is
        // given); its item in the list.
        ObjectItem UploadBook(string title)
        {
            var books = Tab("EBook");
            Click(books.Find("AddEBook/imgObjectIcon"));
            var upload = Panel<UploadEBookPanel>();
            FileDialogChoice.Set(Picture("page.png", 30, 40));
            Click(upload.selectImageBtn);
            Toggle(upload.bookImageToggle);
            if (title != null) upload.textBookName.text = title;
            Click(upload.uploadBtn);
            ObjectItem item = null;
            Assert.True(Frames.TickUntil(() => (item = books.GetComponentsInChildren<ObjectItem>().FirstOrDefault(i => i.objectType == ObjectType.EBook && (title == null || i.txtFileName.text == title))) != null));
            return item;
        }

        // The object library's Furniture_Home 3D tab chosen: its first row (the stand-in's lamp).
        static ThreeDLibraryItem LampRow()
        {
            var library = Panel<UIObjectModule>();
            int tab = Array.FindIndex(library.threeDLibraryContentObjs, c => c.GetComponent<ThreeDLibraryContent>().threeDLibraryType == ThreeDLibraryType.Furniture_Home);
            Toggle(library.threeDLibraryToggles[tab]);
            ThreeDLibraryItem row = null;
            Assert.True(Frames.TickUntil(() => (row = library.threeDLibraryContentObjs[tab].GetComponentInChildren<ThreeDLibraryItem>()) != null));
            return row;
        }

        // The library's 3D tab of a category lists the platform's models of that kind (the stand-in's lamp, with its name and
        // thumbnail); its row dragged onto the floor places the model, downloaded and loaded, and the space's save keeps it.
        [Fact]
        public void AModelOfTheThreeDLibraryIsListedDraggedIntoASpaceAndSaved()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var row = LampRow();
            Assert.Equal(("Lamp.glb", 32), (row.txtThreeDLibraryName.text, row.imgThreeDLibraryIcon.sprite.texture.width));

            Drag(row.gameObject, Template(mgr).Find("Foundation").gameObject, () => LocalData.spaceObjsRoot.transform.Find("Lamp.glb/Lamp/Lamp/Shade") != null);
            string id = SaveNewSpace("Lamp room " + Guid.NewGuid().ToString("N").Substring(0, 6));

            var saved = Space(id).Detail["threeDLibrary"].AsArray().Single();
            Assert.Equal(("60101", "Lamp.glb"), (saved["fileID"].ToString(), saved["spaceObjName"].ToString()));

            ReEdit(id);   // moved and saved again: the model keeps its file
            Transform lamp = null;
            Assert.True(Frames.TickUntil(() => (lamp = LocalData.spaceObjsRoot.transform.Find("Lamp.glb")) != null));
            float x = (lamp.localPosition += Vector3.right).x;
            Click(Panel<UIEditorSpace>().btnSave);
            Click(Panel<UISetExtraFunction>().btnConfirm);
            Assert.True(Frames.TickUntil(() => (float)(saved = Space(id).Detail["threeDLibrary"][0])["posData"]["posX"] == x, 10000));
            Assert.Equal(("60101", "Lamp.glb"), (saved["fileID"].ToString(), saved["fileName"].ToString()));
        }

        [Fact]
        public void AnObjectKeepsItsRotationAndScaleWhenItIsSelectedAgain()
        {
            var mgr = CreateSpace("00003-Gallery");
            var foundation = Template(mgr).Find("Foundation").gameObject;
            Click(Panel<UIEditorSpace>().btnAddObject);
            Drag(SystemChair(Tab("Stuff")).gameObject, foundation, ChairHeld);
            var row = LampRow();
            Drag(row.gameObject, foundation, () => LocalData.spaceObjsRoot.transform.Find("Lamp.glb/Lamp/Lamp/Shade") != null);
            var lamp = LocalData.spaceObjsRoot.transform.Find("Lamp.glb");

            ClickInScene(lamp.gameObject);
            var panel = Panel<UISetSpaceInfo>().objectInfo;
            Type(panel.inputFieldPosX, "2");   // beside the chair
            Type(panel.inputFieldRotate, "180");
            Type(panel.inputFieldScale, "2");
            ClickInScene(LocalData.spaceObjsRoot.transform.Find("Chair").gameObject);
            ClickInScene(lamp.gameObject);

            Assert.Same(lamp.gameObject, LocalData.currSelectedObj);
            Assert.Equal((180f, 2f), ((float)Math.Round(lamp.localEulerAngles.y, 2), lamp.localScale.x));
        }

        [Fact]
        public void AReEditedTextIsOnItsBoard()
        {
            var mgr = CreateSpace("00003-Gallery");
            var board = Template(mgr).Find("TextBoard");
            ClickInScene(board.gameObject);
            var panel = Panel<UISetObjTextContent>();
            Type(panel.inputTextContent, "Ferries at noon");
            Click(panel.btnConfirm);
            Assert.True(Frames.TickUntil(() => board.Find("ArtRoot/TextPrefab") != null));
            string id = SaveNewSpace("Text room " + Guid.NewGuid().ToString("N").Substring(0, 6));

            board = Template(ReEdit(id)).Find("TextBoard");

            Assert.True(Frames.TickUntil(() => board.Find("ArtRoot/TextPrefab") != null));
            ClickInScene(board.gameObject);
            Assert.Equal("Ferries at noon", Panel<UISetObjTextContent>().inputTextContent.text);
        }

        // A painting hung on the art board comes back on the re-edit under the space's DrawBoardsRoot, in front of the
        // board; touching it, the board hides with its add marker, and a click there selects the painting.
        [Fact]
        public void AReEditedPaintingHidesItsArtBoard()
        {
            var board = Template(CreateSpace("00003-Gallery")).Find("ArtBoards/ArtBoard");
            ClickInScene(board.gameObject);
            var paintings = Panel<UISetSpaceInfo>().uIArtPictContent;
            Assert.True(Frames.TickUntil(() => paintings.GetComponentsInChildren<ArtItem>().Any(i => i.artType == ArtType.Painting)));
            Click(paintings.GetComponentsInChildren<ArtItem>().First(i => i.artType == ArtType.Painting).imgArtIcon);
            Assert.True(Frames.TickUntil(() => board.Find("ArtRoot/ArtPrefab") != null));
            Assert.True(board.gameObject.activeInHierarchy);   // a painting under the board's own ArtRoot hides only the marker
            string id = SaveNewSpace("Art room " + Guid.NewGuid().ToString("N").Substring(0, 6));

            var space = Template(ReEdit(id));
            board = space.Find("ArtBoards/ArtBoard");
            Transform painting = null;
            Assert.True(Frames.TickUntil(() => (painting = space.Find("DrawBoardsRoot/ArtPrefab")) != null && !board.gameObject.activeSelf));
            ClickInScene(painting.Find("MediaObj_Video").gameObject);
            Assert.Same(painting.gameObject, LocalData.currSelectedObj);
        }

        // An e-book hung on a gallery's board, saved: the re-edit brings the book back once, in front of the hidden board,
        // and the re-save writes it once, as art and as e-book, as the first save.
        [Fact]
        public void AReEditedBoardEBookIsSavedOnce()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            string title = "Pier Walk " + Guid.NewGuid().ToString("N").Substring(0, 6);
            UploadBook(title);
            Click(Panel<UIObjectModule>().btnClose);
            var board = Template(mgr).Find("ArtBoards/ArtBoard");
            ClickInScene(board.gameObject);
            Toggle(Panel<UISetSpaceInfo>().transform.Find("ArtInfo/Toggles/toggleEBook"));
            var list = Panel<UISetSpaceInfo>().eBookListContent;
            ArtItem row = null;
            Assert.True(Frames.TickUntil(() => (row = list.GetComponentsInChildren<ArtItem>().FirstOrDefault(i => i.artType == ArtType.ArtEBook && i.artName == title)) != null, 10000));
            Click(row.imgArtIcon);
            Assert.True(Frames.TickUntil(() => board.Find("ArtRoot/EBookPrefab") != null));
            string id = SaveNewSpace("Book room " + Guid.NewGuid().ToString("N").Substring(0, 6));
            var first = Space(id).Detail["art"][0];

            var space = Template(ReEdit(id));
            board = space.Find("ArtBoards/ArtBoard");
            Assert.True(Frames.TickUntil(() => space.Find("DrawBoardsRoot/EBookPrefab") != null && !board.gameObject.activeSelf));
            Assert.Null(space.Find("DrawBoardsRoot/ArtPrefab"));
            Click(Panel<UIEditorSpace>().btnSave);
            string name = "Book room again " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(Panel<UISetExtraFunction>().inputSpaceName, name);
            Click(Panel<UISetExtraFunction>().btnConfirm);
            Assert.Equal(id, Saved(name));
            var detail = Space(id).Detail;
            var art = Assert.Single(detail["art"].AsArray());
            Assert.Equal((first["artID"].ToString(), title, 11), (art["artID"].ToString(), art["artName"].ToString(), (int)art["artType"]));
            Assert.Single(detail["eBookData"].AsArray());
        }

        // ---- on the map: deploying and visiting ----

        // The map as the deploy and the visit read it: MapScene's objects, the globe (PlayerCoordinates, left asleep: only
        // its georeference is read), the 3D panel that holds the drag's load effect, a ground where the globe's tiles would
        // be, and the local player. The player object is built here as these paths need it, not as the map's player prefab
        // holds it: a networked MirrorPlayer (asleep: its flying and driving are not part of these jobs; the contacts reach
        // it all the same) with a body for the space's trigger, the host's player through MyNetworkManager.
        static MirrorPlayer MapWithPlayer()
        {
            MapScene();
            var globe = new GameObject("CesiumGeoreference").AddComponent<CesiumGeoreference>();
            var coordinates = new GameObject("PlayerCoordinates");
            coordinates.SetActive(false);
            PlayerCoordinates.Ins = coordinates.AddComponent<PlayerCoordinates>();
            PlayerCoordinates.Ins.georeference = globe;
            UIMgr.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            (ground.transform.position, ground.size) = (new Vector3(0, -5, 20), new Vector3(60, 1, 60));

            var go = new GameObject("MirrorPlayer");
            go.SetActive(false);
            go.AddComponent<Mirror.NetworkIdentity>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<CapsuleCollider>();
            var player = go.AddComponent<MirrorPlayer>();
            player.enabled = false;
            go.SetActive(true);
            var net = Mirror.NetworkManager.singleton;   // the map's MyNetworkManager, the first one made (later ones go)
            net.autoCreatePlayer = false;
            net.StartHost();
            Mirror.NetworkServer.AddPlayerForConnection(Mirror.NetworkServer.localConnection, go);
            PlayerRolesMaster.Ins.localPlayer = go.transform;
            Assert.True(player.isLocalPlayer);
            return player;
        }

        static SpaceTemplate PlacedSpace(string spaceId)
        {
            SpaceTemplate space = null;
            Assert.True(Frames.TickUntil(() => (space = Object.FindObjectsOfType<SpaceTemplate>().FirstOrDefault(s => s.spaceId == spaceId)) != null
                && space.spaceLikesAndViews != null, 10000), spaceId + " was not placed");
            return space;
        }

        [Fact]
        public void AnUndeployedSpaceDraggedOntoTheMapIsDeployedWhereItLanded()
        {
            CreateSpace("00003-Gallery");
            string id = SaveNewSpace("Pier " + Guid.NewGuid().ToString("N").Substring(0, 6));
            MapWithPlayer();
            UIMgr.Ins.Open2DUI(UIType.UIMySpaces);
            var mine = Panel<UIMySpaces>().myUndeployedContent;
            Assert.True(Frames.TickUntil(() => mine.createdSpaceItemsDict.ContainsKey(id)));

            Drag(mine.createdSpaceItemsDict[id], GameObject.Find("Ground"));
            var space = PlacedSpace(id);
            Assert.Equal(-4.5f, space.transform.position.y, 3);   // on the ground's top
            Assert.NotNull(space.GetComponent<Battlehub.RTCommon.ExposeToEditor>());   // a click selects it

            UIMgr.Ins.Open2DUI(UIType.UISetSpaceGoData, space.gameObject);   // as PlayerMapsMgr opens it for the selected space
            var panel = Panel<UISetSpaceGoData>().spaceGoData;
            Type(panel.inputFieldRotate, "90");
            Click(panel.btnSave);

            Assert.True(Frames.TickUntil(() => Space(id).Row["status"].ToString() == "2", 10000));
            var row = Space(id).Row;
            var place = space.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
            Assert.True((bool)row["spaceDeploy"]);
            Assert.Equal(90, double.Parse(row["rotaY"].ToString()), 3);
            Assert.Equal(place.x, double.Parse(row["posX"].ToString()), 6);
            Assert.Equal(place.y, double.Parse(row["posY"].ToString()), 6);
        }

        // The seeded Harbour Gallery (the player's own) as the 5 s search for the spaces around places it, walked into.
        static (MirrorPlayer, SpaceTemplate) WalkIntoHarbourGallery()
        {
            var player = MapWithPlayer();
            // The map's origin follows its camera (CesiumOriginShift), which stands with the player: here 100 m south of the
            // gallery, looking north at it (a space out of the camera's view is hidden).
            PlayerCoordinates.Ins.georeference.SetOriginEarthCenteredEarthFixed(
                CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new Unity.Mathematics.double3(121.5645, 25.0330, 12)));
            // The search's answer, as it reaches the player.
            typeof(MirrorPlayer).GetMethod("GetPlayerAroundSpacesDataCallBack", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(player, new object[] { new AroundSpacesId { data = { "020001" } } });
            var space = PlacedSpace("020001");
            int views = int.Parse(Space("020001").Row["views"].ToString());
            player.transform.position = space.playerEnterPointTf.position;   // walked in: the space's trigger
            Assert.True(Frames.TickUntil(() => space.spaceLikesAndViews.isEnterSpace && int.Parse(Space("020001").Row["views"].ToString()) == views + 1));
            Assert.Same(space.gameObject, LocalData.currEnterSpaceObj);
            return (player, space);
        }

        [Fact]
        public void AVisitorEntersASpaceLikesItCommentsReadsItsResumeAndLeaves()
        {
            var (player, space) = WalkIntoHarbourGallery();
            var bar = space.spaceLikesAndViews;
            int likes = int.Parse(Space("020001").Row["likes"].ToString());

            bool liked = (bool)Get("/api/v1/game/editor/space/like/check?spaceId=020001")["data"];   // the button likes or takes the like back
            int after = liked ? likes - 1 : likes + 1;
            Click(bar.btnLikeOrNoLike);
            Assert.True(Frames.TickUntil(() => int.Parse(Space("020001").Row["likes"].ToString()) == after && bar.txtLikesNum.text == after.ToString()));
            Assert.NotEqual(liked, (bool)Get("/api/v1/game/editor/space/like/check?spaceId=020001")["data"]);

            Click(bar.btnSpaceMessageBoard);
            var board = Panel<UISpaceMessageBoard>();
            Type(board.inputFieldSpaceMessage, "Lovely harbour pictures");
            Click(board.btnSendMessage);
            MessageBoardItem item = null;
            Assert.True(Frames.TickUntil(() => (item = board.firstLevelMessBoardContentTf.GetComponentsInChildren<MessageBoardItem>().FirstOrDefault(i => i.txtMessage.text == "Lovely harbour pictures")) != null));
            Click(item.btnLike);
            Assert.True(Frames.TickUntil(() => item.txtLikeCount.text == "1"));
            Click(item.btnDelete);
            Assert.True(Frames.TickUntil(() => item == null));
            Click(board.btnCloseMessageBoardWin);

            Click(bar.btnSpaceResume);
            var resume = Panel<UISpaceResume>();
            string saved = Path.Combine(dir, "harbour-cv.pdf");
            FileDialogChoice.Set(saved);
            Click(resume.btnDownloadSpaceResume);
            Assert.True(Frames.TickUntil(() => File.Exists(saved)));
            Assert.Equal(Download("60002", false), File.ReadAllBytes(saved));

            player.transform.position = space.playerExitPointTf.position + new Vector3(0, 0, -30);   // walked out
            Assert.True(Frames.TickUntil(() => !bar.isEnterSpace && !LocalData.isEnterSpace));
        }

        [Fact]
        public void TheOwnersCustomImagesInTheirSpaceAreSavedBackWhereTheyHang()
        {
            var (_, space) = WalkIntoHarbourGallery();
            ObjectCtrl image = null;
            Assert.True(Frames.TickUntil(() => (image = space.customImgRootObj.GetComponentsInChildren<ObjectCtrl>().FirstOrDefault(o => o.objectType == ObjectType.CustomImg)) != null));
            var hanging = Space("020001").Detail["customImg"].AsArray().Single()["posData"];   // rebuilt where the space's data hangs it
            Assert.Equal(("60001", new Vector3((float)hanging["posX"], (float)hanging["posY"], (float)hanging["posZ"])), (image.fileID, image.transform.localPosition));
            float x = image.transform.localPosition.x + 1;
            image.transform.localPosition += Vector3.right;   // moved by the owner

            UIMgr.Ins.Open2DUI(UIType.UISaveCustomImg);   // as UIMain's button opens it in the owner's space
            Click(Panel<UISaveCustomImg>().btnConform);

            Assert.True(Frames.TickUntil(() => Space("020001").Detail["customImg"].AsArray().Any(c => (float)c["posData"]["posX"] == x), 10000));
            var saved = Space("020001").Detail;
            var hung = saved["customImg"].AsArray().Single();   // the images in the space now, not added to those it loaded with
            Assert.Equal(("60001", "Hung by the owner.", 90.0), (hung["customImgID"].ToString(), hung["describe"].ToString(), Math.Round((double)hung["rotaData"]["rotaY"], 3)));
            Assert.Single(saved["picture"].AsArray());   // the rest of the space's data kept
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.IsOpen == true));
        }

        // ---- uploads with a chosen file ----

        UploadModel3DPanel_Stuff_Furniture ModelPanel()
        {
            CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var stuff = Tab("Stuff");
            Click(stuff.Find("AddModel/imgObjectIcon"));
            return Panel<UploadModel3DPanel_Stuff_Furniture>();
        }

        [Fact]
        public void AModelChosenWithTheDialogIsTestLoadedUploadedAndListed()
        {
            var panel = ModelPanel();
            FileDialogChoice.Set(Picture("chair.png", 64, 48));
            Click(panel.thumbnailBtn);
            string model = FileOf("chair.obj", Obj);
            FileDialogChoice.Set(model);
            Click(panel.filePathBtn);
            Frames.TickUntil(() => false, 50);
            Assert.Equal("chair", panel.fileNameInput.text);   // named after the file
            Assert.True(panel.btnUpload.interactable);

            Click(panel.btnUpload);
            Assert.True(Frames.TickUntil(() => panel.UploadinSucessPanel.activeSelf, 10000));
            var uploaded = Get("/api/v1/game/editor/material")["data"].AsArray().Last(m => m["fileType"].ToString() == "Model3D_Stuff");
            Assert.Equal(("chair", ".obj"), (uploaded["name"].ToString(), Path.GetExtension(uploaded["fileName"].ToString())));
            Assert.Equal(File.ReadAllBytes(model), Download(uploaded["id"].ToString(), false));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Download(uploaded["id"].ToString(), true).Take(4));

            Click(panel.successOkBtn);   // the library refreshes with the new model
            var stuff = UIMgr.Ins.GetUI<UIObjectModule>().objectContentObjs.Single(c => c.GetComponent<ObjectContent>().objectType == ObjectType.Stuff);
            Assert.True(Frames.TickUntil(() => stuff.GetComponentsInChildren<ObjectItem>().Any(i => i.fileId == uploaded["id"].ToString())));
        }

        [Theory]
        [InlineData(false, false, "/models/chair.fbx", "", "", "", true, "")]
        [InlineData(false, false, "", "", "", "", false, "")]                          // no model file picked
        [InlineData(true, false, "/models/chair.fbx", "200", "", "", false, "")]       // a product needs its name
        [InlineData(true, true, "/models/chair.fbx", "200", "Chair", "8.5", true, "170")]
        [InlineData(true, true, "/models/chair.fbx", "200", "Chair", "12", true, "180")]   // out of (0, 10): back to 9
        [InlineData(true, true, "/models/chair.fbx", "abc", "Chair", "8.5", true, "")]
        public void TheUploadButtonWaitsForWhatTheUploadNeedsAndTheDiscountSetsThePrice(bool product, bool discount, string file, string price,
            string productName, string discountText, bool canUpload, string actualPrice)
        {
            var panel = ModelPanel();
            panel.thumbnailImage.texture = new Texture2D(8, 8);
            panel.fileNameInput.text = "Chair";
            panel.toggleIsProduct.isOn = product;
            panel.ToggleDiscount.isOn = discount;
            (panel.filePathInput.text, panel.inpuProductPrice.text, panel.inpuProductName.text) = (file, price, productName);
            if (discountText != "") panel.inpuDiscount.text = discountText;

            EngineLoop.Tick();

            Assert.Equal(canUpload, panel.btnUpload.interactable);
            Assert.Equal(actualPrice, panel.actualPrice.text);
            if (discountText == "12") Assert.Equal("9", panel.inpuDiscount.text);
        }

        [Theory]
        [InlineData("gone.fbx", null)]
        [InlineData("empty.obj", "")]
        public void AModelThatCannotBeLoadedIsNotUploadedAndLeavesNoThumbnail(string file, string text)
        {
            var panel = ModelPanel();
            int before = Get("/api/v1/game/editor/material")["data"].AsArray().Count;
            panel.thumbnailImage.texture = new Texture2D(8, 8);
            panel.fileNameInput.text = "Chair";
            panel.filePathInput.text = text == null ? Path.Combine(dir, file) : FileOf(file, text);
            string cache = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Model3D_Stuff";
            var cached = Directory.GetFiles(cache);
            EngineLoop.Tick();

            Click(panel.btnUpload);
            Assert.True(Frames.TickUntil(() => panel.UploadinFailedPanel.activeSelf, 10000));

            Assert.False(panel.OperationPanel.activeSelf || panel.UploadingPanel.activeSelf || panel.UploadinSucessPanel.activeSelf);
            Assert.Equal(cached, Directory.GetFiles(cache));   // the thumbnail written for this try is removed
            Assert.Equal(before, Get("/api/v1/game/editor/material")["data"].AsArray().Count);
        }

        [Fact]
        public void AnAssetBundleOfEveryPlatformIsUploadedUnderOneName()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var bundles = Tab("AssetBundle");
            Click(bundles.Find("AddAssetBundle/imgObjectIcon"));
            var panel = Panel<UploadABPanel>();
            FileDialogChoice.Set(Picture("hall.png", 64, 48));
            Click(panel.thumbnailBtn);
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(panel.fileNameInput, "Hall " + tag);
            var files = new Dictionary<string, string>();
            foreach (var (platform, button) in new[] { ("windows", panel.windows_FilePathBtn), ("macos", panel.macos_FilePathBtn), ("android", panel.android_FilePathBtn),
                                                       ("ios", panel.ios_FilePathBtn), ("webgl", panel.webgl_FilePathBtn) })
            {
                FileDialogChoice.Set(files[platform] = FileOf(platform + "_hall" + tag + ".ab", "UnityFS " + platform));
                Click(button);
                EngineLoop.Tick();
            }
            Frames.TickUntil(() => false, 50);
            Assert.True(panel.btnUpload.interactable);

            Click(panel.btnUpload);
            Assert.True(Frames.TickUntil(() => panel.UploadinSucessPanel.activeSelf, 15000));
            var uploaded = Get("/api/v1/game/editor/material")["data"].AsArray().Where(m => m["name"].ToString() == "Hall " + tag).ToList();
            Assert.Equal(files.Values.Select(Path.GetFileName), uploaded.Select(m => m["fileName"].ToString()));
            Assert.All(uploaded, m => Assert.Equal("AssetBundle", m["fileType"].ToString()));
            Assert.Equal(File.ReadAllBytes(files["android"]), Download(uploaded[2]["id"].ToString(), false));
        }

        // A book of two pages: the dialog (multi-select) answers with both, each is uploaded, the object keeps both uuids.
        [Fact]
        public void ABookOfTwoPagesChosenWithTheDialogIsUploadedForTheSelectedObject()
        {
            var mgr = CreateSpace("00003-Gallery");
            var book = new GameObject("EBookPrefab");   // the selected e-book object in the space
            book.transform.SetParent(LocalData.picturesRoot.transform, false);
            LocalData.currSelectedObj = book.AddComponent<ObjectCtrl>().gameObject;
            Click(Panel<UIEditorSpace>().btnAddObject);
            var books = Tab("EBook");
            Click(books.Find("AddEBook/imgObjectIcon"));
            var panel = Panel<UploadEBookPanel>();
            FileDialogChoice.Set(Picture("page1.png", 30, 40), Picture("page2.png", 30, 40));
            Click(panel.selectImageBtn);
            Toggle(panel.bookImageToggle);
            string name = "Guide " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(panel.textBookName, name);

            Click(panel.uploadBtn);

            Assert.True(Frames.TickUntil(() => books.GetComponentsInChildren<ObjectItem>().Any(i => i.txtFileName.text == name), 10000));
            string[] uuids = book.GetComponent<ObjectCtrl>().allUrl.Split('|');   // the pages' uuids, kept on the object
            var pages = Post(Query("/api/v1/game/ebook/ebookInfo?guid=" + book.GetComponent<ObjectCtrl>().objInWorldId), null);   // the book of the object
            Assert.Equal(2, uuids.Length);
            Assert.All(uuids, uuid => Assert.Contains(uuid, pages));
            Assert.Contains(name, pages);
        }

        [Fact]
        public void APhotoChosenForAPhotoBoothIsUploadedAsItsPage()
        {
            CreateSpace("00003-Gallery");
            UIMgr.Ins.Open2DUI(UIType.UploadPhotoBooth, "photo");   // as the photo booth's "Select Photo" item opens it
            var panel = Panel<UploadPhotoBooth>();
            string photo = Picture("booth.png", 30, 40);
            FileDialogChoice.Set(photo);
            Click(panel.selectImageBtn);
            string name = "Booth " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(panel.textBookName, name);

            Click(panel.uploadBtn);

            JsonNode page = null;
            Assert.True(Frames.TickUntil(() => (page = Json(Post(Query("/api/v1/game/ebook/userEBookInfo"), null))["data"].AsArray()
                .FirstOrDefault(b => b["name"].ToString() == name)) != null, 10000));
            Assert.Equal((new FileInfo(photo).Length, "booth.png"), ((long)page["fileSize"], page["fileName"].ToString()));
            Assert.False(panel.IsOpen);
        }

        [Fact]
        public void AResumeSpacesPdfIsUploadedAndSavedWithTheSpace()
        {
            CreateSpace("00004-MyResume");
            Click(Panel<UIEditorSpace>().btnSave);
            var dialog = Panel<UISetExtraFunction>();
            Assert.True(dialog.spaceResumeObj.activeSelf);   // only the resume template offers it
            string pdf = FileOf("cv.pdf", "%PDF-1.1\n%%EOF\n");
            FileDialogChoice.Set(pdf);
            Click(dialog.btnLoadLocalResume);
            Frames.TickUntil(() => false, 100);
            Toggle(dialog.togglesThumbnail[1]);
            FileDialogChoice.Set(Picture("resume.png", 800, 1200));
            Click(dialog.btnLoadLocalPhoto);
            Frames.TickUntil(() => false, 100);
            string name = "Resume " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(dialog.inputSpaceName, name);

            Click(dialog.btnConfirm);

            var resume = Space(Saved(name)).Detail["resume"].AsArray().Single();
            Assert.Equal("cv", resume["fileName"].ToString());
            Assert.Equal(File.ReadAllBytes(pdf), Download(resume["fileID"].ToString(), false));
        }

        [Fact]
        public void AThumbnailOutsideTheAllowedSizeIsRefused()
        {
            CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnSave);
            var dialog = Panel<UISetExtraFunction>();
            Toggle(dialog.togglesThumbnail[1]);
            FileDialogChoice.Set(Picture("small.png", 640, 480));
            Click(dialog.btnLoadLocalPhoto);
            Frames.TickUntil(() => false, 100);
            Type(dialog.inputSpaceName, "Too small");

            Click(dialog.btnConfirm);
            Frames.TickUntil(() => false, 300);

            Assert.Null(LocalData.spaceThumbTexture2D);
            Assert.True(dialog.IsOpen);   // nothing saved: a thumbnail is needed first
            Assert.DoesNotContain(Get("/api/v1/game/editor/space/list")["data"].AsArray(), s => s["name"].ToString() == "Too small");
        }
        // ---- the rules the save and the editor rest on ----

        static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        // An object as a drop leaves it in the space: its controller says what it is.
        static ObjectCtrl Placed(GameObject go, ObjectType type, string fileId, float scale = 1)
        {
            go.transform.localScale = Vector3.one * scale;
            var ctrl = go.AddComponent<ObjectCtrl>();
            ctrl.SetSpaceObjInfo("", fileId, go.name, "", "", "", type, "");
            return ctrl;
        }

        [Fact]
        public void TheSaveTakesTheVisibleObjectsAtTheirPlacesAndTheTreasureSettings()
        {
            CreateSpace("00003-Gallery");
            var toolbar = Panel<UIEditorSpace>();
            toolbar.repeateSpawnTime_Normal.text = "30";
            toolbar.chestRatio_Party.text = "2";
            var root = LocalData.spaceObjsRoot.transform;
            var frame = Child("Frame", Child("ArtWall", root, new Vector3(2, 0, 0)).transform, new Vector3(0.5f, 1, 0));
            frame.transform.localEulerAngles = new Vector3(0, 90, 0);
            Placed(Child("Sunset", frame.transform, Vector3.zero), ObjectType.Painting, "p-1", 0.5f).describe = "warm";
            var chair = Placed(Child("Chair", root, new Vector3(1, 0, 3)), ObjectType.Stuff, "s-1", 2);
            (chair.fileName, chair.fileSize) = ("chair.fbx", 1234);
            Placed(Child("Removed", LocalData.picturesRoot.transform, Vector3.zero), ObjectType.Picture, "r-1").gameObject.SetActive(false);   // deleted

            var detail = Space(SaveNewSpace("Rules " + Guid.NewGuid().ToString("N").Substring(0, 6))).Detail;

            var art = detail["art"].AsArray().Single();
            Assert.Equal(("p-1", "warm", 1f), (art["artID"].ToString(), art["describe"].ToString(), (float)art["scale"]));   // art scale is saved doubled
            Assert.Equal((2.5f, 1f, 0f), ((float)art["posData"]["posX"], (float)art["posData"]["posY"], (float)art["posData"]["posZ"]));   // wall + frame
            Assert.Equal(90f, (float)art["rotaData"]["rotaY"], 3);
            Assert.Equal(new Vector3(0.5f, 1, 0), frame.transform.localPosition);   // the frame is put back
            var stuff = detail["spaceObj"].AsArray().Single();
            Assert.Equal(("chair.fbx", 1234, 2f, 3f), (stuff["fileName"].ToString(), (int)stuff["fileSize"], (float)stuff["scale"], (float)stuff["posData"]["posZ"]));
            Assert.Empty(detail["picture"].AsArray());
            Assert.Equal((30, 2, 2), ((int)detail["normalSpaceConfig"]["repeateSpawnTime"], (int)detail["partySpaceConfig"]["repeateSpawnTime"], (int)detail["partySpaceConfig"]["chestRatio"]));
        }

        [Theory]
        [InlineData(200, true)]
        [InlineData(404, false)]
        public void SavingASpaceWithItsRadioSamplesTheStationOrFallsBackToTheDefault(int status, bool sampled)
        {
            string radio = MathCalc.RadioURL;
            CreateSpace("00003-Gallery");
            using (var station = new LocalServer(path => path == "/live" ? (status, new string('a', 300_000)) : (404, "")))
            {
                LocalData.isSupportRadioStation = true;
                LocalData.defaultRadioUrlsList = new List<string> { "https://radio.example/default" };
                string url = MathCalc.RadioURL = $"http://127.0.0.1:{station.Port}/live";
                Constant.musicByteSourceQ.Clear();

                var detail = Space(SaveNewSpace("Radio " + Guid.NewGuid().ToString("N").Substring(0, 6))).Detail;

                Assert.Equal(sampled ? url : "https://radio.example/default", detail["radioUrl"].ToString());
                Assert.Equal(sampled ? 1 : 0, Constant.musicByteSourceQ.Count);
                if (sampled)
                {
                    var sample = (byte[])Constant.musicByteSourceQ.Peek();
                    Assert.InRange(sample.Length, 1, 128 * 1024);   // at most 128 reads of 1 KB
                    Assert.All(sample, b => Assert.Equal((byte)'a', b));
                }
            }
            MathCalc.RadioURL = radio;
            Constant.musicByteSourceQ.Clear();
        }

        [Theory]
        [InlineData(ObjectType.Painting, "ArtInfo")]
        [InlineData(ObjectType.YoutubeVideo, "ArtInfo")]
        [InlineData(ObjectType.ThreeDLibrary, "ObjectInfo")]
        [InlineData(ObjectType.ZoomVideoMeeting, "ObjectInfo")]
        [InlineData(ObjectType.PointLight, "PointLightInfo")]
        [InlineData(ObjectType.AIManager, "AIRoleInfo")]
        [InlineData(ObjectType.Text, null)]   // edited in the text panel instead
        public void TheSettingsPanelShowsThePartForTheSelectedObjectsType(ObjectType type, string shown)
        {
            UIMgr.Ins.Open2DUI(UIType.UISetSpaceInfo, type, new GameObject("Selected"));   // as EditorSpaceMgr opens it on a click

            var panel = Panel<UISetSpaceInfo>();
            Assert.Equal(shown == null ? new string[0] : new[] { shown }, panel.objectPars.Where(p => p.activeSelf).Select(p => p.name));
        }

        [Theory]
        [InlineData(Obj, true)]
        [InlineData("", false)]
        public void ADownloaded3DLibraryModelIsHungUnderItsPlaceholder(string model, bool loads)
        {
            // The placeholder of a 3D library item in a space (named after it, with its frame icon); the download is loaded as MirrorPlayer does.
            var placeholder = new GameObject("Lamp");
            var icon = Child("Icon", placeholder.transform, Vector3.zero);
            icon.AddComponent<SpriteRenderer>();
            var loader = new ThreeDLibraryLoader { threeDLibraryObj = placeholder };
            string error = null;
            TriLibCore.AssetLoader.LoadModelFromStream(new MemoryStream(Encoding.ASCII.GetBytes(model)), "lamp.obj", "obj", loader.OnLoad, null,
                loader.OnProgress, e => error = e.GetInnerException().Message, null, ToolMgr.Ins.GetAssetLoaderOptions(), null, false, null, false);

            Assert.True(Frames.TickUntil(() => error != null || placeholder.transform.childCount > 1, 3000));
            Assert.Equal(loads, error == null);
            Assert.Equal(!loads, icon.activeSelf);                       // the frame icon goes once the model is in
            if (!loads) return;
            var lamp = placeholder.transform.GetChild(1);
            Assert.Equal(("lamp", Vector3.zero, Vector3.one * 0.5f), (lamp.name, lamp.localPosition, lamp.localScale));
            var other = new GameObject("Other");
            loader.OnProgress(new TriLibCore.AssetLoaderContext { RootGameObject = other }, 1f);   // a repeated "done": the model stays the one hung
            Assert.Null(other.transform.parent);
        }

        // The model cache counts a model's size once: the same model added again (a 3D library row dragged out a second
        // time, or a library prefab added again) leaves the room it had, so the next model evicts nothing.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AModelAddedAgainIsCountedOnceInTheCache(bool libraryPrefab)
        {
            var pool = new ModelPrefabsCachePool(150);
            var lamp = new Model3DPrefabData { id = "60101", size = 60, creationTime = DateTime.Now, prefab = new GameObject("Lamp.glb") };
            Action<Model3DPrefabData> add = libraryPrefab ? pool.Add3DLibraryPrefab : pool.AddModelPrefab;
            add(lamp);
            add(lamp);
            pool.AddModelPrefab(new Model3DPrefabData { id = "60102", size = 40, creationTime = DateTime.Now, prefab = new GameObject("Boat.glb") });

            Assert.True(pool.Contains("60101"), "the lamp was evicted");
            Assert.True(pool.Contains("60102"));
        }

        [Theory]
        [InlineData("chair.obj", Obj, "chair")]
        [InlineData("empty.obj", "", null)]
        [InlineData("missing.obj", null, null)]
        public void ModelCreatorGivesTheLoadedModelOrNullWhenTheFileCannotBeLoaded(string file, string text, string expected)
        {
            var task = Dorsalin.ModelCreator.Instance.OnCreateModelFromDisk_5(null, text == null ? Path.Combine(dir, file) : FileOf(file, text), null);

            Assert.True(Frames.TickUntil(() => task.IsCompleted, 3000));
            Assert.Equal(expected, task.Result?.name);
            if (task.Result != null) Object.DestroyImmediate(task.Result);
        }

        // A visitor replies to one comment and, with its replies still open, deletes another, top-level comment of theirs:
        // the deleted one goes and the first comment keeps its reply.
        [Fact]
        public void DeletingATopLevelCommentLeavesTheRepliesOfAnother()
        {
            var (_, space) = WalkIntoHarbourGallery();
            Click(space.spaceLikesAndViews.btnSpaceMessageBoard);
            var board = Panel<UISpaceMessageBoard>();
            string run = Guid.NewGuid().ToString("N")[..6];   // the board keeps the comments of earlier runs
            MessageBoardItem Post(string text)
            {
                text += " " + run;
                Type(board.inputFieldSpaceMessage, text);
                Click(board.btnSendMessage);
                MessageBoardItem item = null;
                Assert.True(Frames.TickUntil(() => (item = board.GetComponentsInChildren<MessageBoardItem>().FirstOrDefault(i => i.txtMessage.text == text)) != null));
                return item;
            }
            var other = Post("Second thoughts");
            var first = Post("Which harbour is this?");
            Click(first.btnReply);
            Post("The old one");
            Assert.True(Frames.TickUntil(() => first.repliesCount == 1));

            Click(other.btnDelete);
            Assert.True(Frames.TickUntil(() => other == null));
            Assert.Equal(1, first.repliesCount);
        }

        // A treasure setting left empty keeps its default: the save and the re-save of the space still reach the server.
        [Fact]
        public void ASpaceWithAnEmptyTreasureFieldIsSavedAndReSaved()
        {
            CreateSpace("00003-Gallery");
            Panel<UIEditorSpace>().repeateSpawnTime_Normal.text = "";
            string id = SaveNewSpace("Empty field " + Guid.NewGuid().ToString("N").Substring(0, 6));
            Assert.Equal(2, (int)Space(id).Detail["normalSpaceConfig"]["repeateSpawnTime"]);

            ReEdit(id);
            var toolbar = Panel<UIEditorSpace>();
            toolbar.repeateSpawnTime_Normal.text = "";
            toolbar.chestRatio_Party.text = "3";
            Click(toolbar.btnSave);
            Click(Panel<UISetExtraFunction>().btnConfirm);
            Assert.True(Frames.TickUntil(() => (int)Space(id).Detail["partySpaceConfig"]["chestRatio"] == 3, 10000), "the re-save was lost");
            Assert.Equal(2, (int)Space(id).Detail["normalSpaceConfig"]["repeateSpawnTime"]);
        }

        // A comment with "&", "#" and "=" in it is stored as typed: the board opened again reads it back whole.
        [Fact]
        public void ACommentWithQueryCharactersIsStoredAsTyped()
        {
            var (_, space) = WalkIntoHarbourGallery();
            var bar = space.spaceLikesAndViews;
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6), text = tag + " fish & chips #1 = 2";
            Click(bar.btnSpaceMessageBoard);
            var board = Panel<UISpaceMessageBoard>();
            Type(board.inputFieldSpaceMessage, text);
            Click(board.btnSendMessage);
            Assert.True(Frames.TickUntil(() => board.firstLevelMessBoardContentTf.GetComponentsInChildren<MessageBoardItem>().Any(i => i.txtMessage.text == text)));
            Click(board.btnCloseMessageBoardWin);
            Assert.True(Frames.TickUntil(() => !board.gameObject.activeSelf));

            Click(bar.btnSpaceMessageBoard);
            board = Panel<UISpaceMessageBoard>();
            MessageBoardItem item = null;
            Assert.True(Frames.TickUntil(() => (item = board.firstLevelMessBoardContentTf.GetComponentsInChildren<MessageBoardItem>().FirstOrDefault(i => i.txtMessage.text.StartsWith(tag))) != null, 10000));
            Assert.Equal(text, item.txtMessage.text);
            Click(item.btnDelete);
            Assert.True(Frames.TickUntil(() => item == null));
        }

        // A media booth (art lists and object settings) selected again reuses the settings' copy of the panel beside the art
        // lists: one copy, however often it is selected.
        [Fact]
        public void AMediaBoothSelectedAgainKeepsOneCopyOfItsSettingsPanel()
        {
            var mgr = CreateSpace("00003-Gallery");
            Click(Panel<UIEditorSpace>().btnAddObject);
            var stuff = Tab("Stuff");
            ObjectItem entry = null;
            Assert.True(Frames.TickUntil(() => (entry = stuff.GetComponentsInChildren<ObjectItem>().FirstOrDefault(i => i.objectName == "PhotoBooth1")) != null));
            Drag(entry.imgObjectIcon.transform.parent.gameObject, Template(mgr).Find("Foundation").gameObject, () => LocalData.spaceObjsRoot.transform.Find("PhotoBooth1") != null);
            Click(Panel<UIObjectModule>().btnClose);
            var booth = LocalData.spaceObjsRoot.transform.Find("PhotoBooth1").gameObject;
            var layer = UIMgr.Ins.GetLayerRoot(UILayer.Main2D);

            for (int i = 0; i < 3; i++)
            {
                ClickInScene(booth);
                var info = Panel<UISetSpaceInfo>();
                Assert.True(Frames.TickUntil(() => layer.GetComponentsInChildren<UISetSpaceInfo>(true).Any(p => p != info && p.gameObject.activeSelf)), "no settings copy beside the art lists");
                Click(info.btnClose);
                Assert.True(Frames.TickUntil(() => !info.IsOpen));
                ClickInScene(Template(mgr).Find("Foundation").gameObject);   // the selection cleared
            }

            Assert.Single(layer.GetComponentsInChildren<UISetSpaceInfo>(true).Where(p => p != UIMgr.Ins.GetUI<UISetSpaceInfo>()));
        }

        // ---- the user's cached files (FileHelper) ----

        // A file renamed to the extension it has, or a folder to the name it has, is kept with what it holds.
        [Fact]
        public void AFileRenamedToItsOwnExtensionIsKept()
        {
            string file = Path.Combine(dir, "chair.glb");
            File.WriteAllText(file, "model");
            Assert.Equal(file, FileHelper.RenameFileExtension(file, ".glb"));
            Assert.Equal("model", File.ReadAllText(file));
        }

        [Fact]
        public void AFolderRenamedToItsOwnNameKeepsItsFiles()
        {
            string folder = Path.Combine(dir, "models");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "chair.glb"), "model");
            Assert.True(FileHelper.ReSetDirectoryName(folder, "models"));
            Assert.Equal("model", File.ReadAllText(Path.Combine(folder, "chair.glb")));
        }

        // A copy from a file that is not there fails and names no copy.
        [Fact]
        public void ACopyOfAMissingFileFails()
        {
            Assert.False(FileHelper.CopyFileWithFile(Path.Combine(dir, "chair.glb"), dir, out string copy));
            Assert.Equal("", copy);
        }

        // A folder whose subfolder cannot be read (its name in Latin-1, as an old archive unpacks it) has no size: the
        // count fails instead of giving the other files' total as the folder's.
        [Fact]
        public void AFolderWithAnUnreadableSubfolderHasNoSize()
        {
            string folder = Path.Combine(dir, "models");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "chair.glb"), "model");
            byte[] sub = Encoding.UTF8.GetBytes(folder + "/caf").Concat(new byte[] { 0xE9, 0 }).ToArray();   // "café"
            Assert.Equal(0, mkdir(sub, Convert.ToUInt32("755", 8)));
            try
            {
                bool cancel = false;
                Assert.Equal(0UL, FileHelper.GetDirectorySize(folder, ref cancel, out bool result));
                Assert.False(result);
            }
            finally { rmdir(sub); }
        }

        [System.Runtime.InteropServices.DllImport("libc")] static extern int mkdir(byte[] path, uint mode);
        [System.Runtime.InteropServices.DllImport("libc")] static extern int rmdir(byte[] path);
    }
}
