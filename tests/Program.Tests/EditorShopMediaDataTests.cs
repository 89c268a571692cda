using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using MetaMask.Transports.Unity.UI;
using MetaMask.Unity;
using Mirror;
using MS;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace EditorShopMedia
{
    // The jobs that rest on the shipped data of the object library, the art lists, custom images, the wallet, the media
    // objects and a space's products, run as a person runs them: the start scene "Login" built by the start program's
    // builders, the seeded player signed in through the game-server stand-in (its settings exported, as .ci/run does),
    // the map and the editor as their builders make them; every panel is reached by its button, every object is the
    // program's own. The seeded space 020020 (Harbour Market, near the player's place) holds the products 40001-40012 as
    // pictures (40001 twice), the video 60003 and the e-book of the pages page-harbour-1 and page-harbour-2.
    public class EditorShopMediaDataTests : IDisposable
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public;
        static readonly string Server = Environment.GetEnvironmentVariable("PROGRAM_SERVER");
        static readonly string[] prefs = { NetData.playerNamePre, NetData.passwordPre, LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };
        readonly string[] savedPrefs = prefs.Select(key => PlayerPrefs.GetString(key)).ToArray();
        readonly string loginWindow = PlayerPrefs.GetString(LocalData.childLoginWinName, nameof(SelectLoginType));
        readonly Dictionary<FieldInfo, object> statics = typeof(LocalData).GetFields(Statics).Concat(typeof(GameStart).GetFields(Statics))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        readonly Dictionary<System.Collections.ICollection, object[]> collections = typeof(LocalData).GetFields(Statics).Select(f => f.GetValue(null))
            .OfType<System.Collections.ICollection>().Where(c => c is System.Collections.IList || c is System.Collections.IDictionary).Distinct()
            .ToDictionary(c => c, c => c is System.Collections.IDictionary d
                ? d.Keys.Cast<object>().Zip(d.Values.Cast<object>(), (k, v) => (object)new System.Collections.DictionaryEntry(k, v)).ToArray()
                : c.Cast<object>().ToArray());
        readonly Dictionary<string, SpaceProduct> products = new(Constant.productDict);
        readonly CalriNiaNFTCollection nfts = NetData.calriNiaNFTCollection;
        readonly (string, bool, bool) playerState = (MathCalc.currPlayerState, MathCalc.IsFlyMode, MathCalc.IsGameInitialized);
        readonly (SearchGeocodeUserInput, PlayerCoordinates, SendChatMessage) scene = (SearchGeocodeUserInput.Ins, PlayerCoordinates.Ins, SendChatMessage.Ins);
        readonly string picture = Path.Combine(Path.GetTempPath(), "market-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".png");
        readonly string text = "The harbour at noon " + Guid.NewGuid().ToString("N").Substring(0, 6) + ".";   // this run's upload among earlier ones
        readonly MirrorPlayer player;

        // Login → PlatformLogin with the seeded player → the map, hosted, with the local player dropped at its place.
        public EditorShopMediaDataTests()
        {
            Assert.False(string.IsNullOrEmpty(Server), "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
            File.WriteAllBytes(picture, new Texture2D(300, 200).EncodeToPNG());
            LocalData.allAroundSpacesDict.Clear();   // spaces an earlier map placed (gone with its scene) are placed anew
            LocalData.currAroundSpacesIdList.Clear();
            foreach (var key in new[] { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre })
                PlayerPrefs.SetString(key, "");   // no place kept from an earlier run: the player lands at the account's place
            Constant.productDict.Clear();   // as a fresh start holds none
            SceneManager.sceneLoaded += Build;
            SceneManager.LoadScene("Login");
            Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
            var login = UIMgr.Ins.GetUI<UILogin>().transform.Find(nameof(PlatformLogin)).GetComponent<PlatformLogin>();
            login.gameObject.SetActive(true);
            EngineLoop.Tick();
            login.inputUserName.text = "player@example.com";
            login.inputPassword.text = "player-pass";
            login.LoginBtn.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => NetworkServer.localConnection?.identity != null && !LocalData.isLoading, 30000));
            player = NetworkServer.localConnection.identity.GetComponent<MirrorPlayer>();
        }

        static void Build(Scene scene, LoadSceneMode mode) => Start.SceneBuilders.Build(scene.name);

        public void Dispose()
        {
            SceneManager.sceneLoaded -= Build;
            SceneManager.LoadScene("Startup");   // the scene's objects go; PlayerMapsMgr.OnDisable stops the host
            EngineLoop.Tick();
            if (NetworkServer.active || NetworkClient.active) NetworkManager.singleton.StopHost();
            NetworkClient.Shutdown();
            foreach (var manager in Object.FindObjectsOfType<NetworkManager>(true)) Object.DestroyImmediate(manager.gameObject);
            foreach (var o in new Object[] { Startup.Ins, Framework.Ins, GameStart.INSTANCE })
                if (o != null) Object.DestroyImmediate(((Component)o).gameObject);
            Startup.Ins = null;
            (SearchGeocodeUserInput.Ins, PlayerCoordinates.Ins, SendChatMessage.Ins) = scene;
            ChatAuthenticator.playerNamesAndSkinCodes.Clear();
            PlayersInScene.mine = null;
            MyNetworkServer.Ins = null;
            BattleMgr.Ins = null;
            Transport.active = null;
            foreach (var (f, v) in statics) f.SetValue(null, v);
            foreach (var (c, items) in collections)
            {
                if (c is System.Collections.IList list) { list.Clear(); foreach (var i in items) list.Add(i); }
                else if (c is System.Collections.IDictionary d) { d.Clear(); foreach (System.Collections.DictionaryEntry e in items) d.Add(e.Key, e.Value); }
            }
            (MathCalc.currPlayerState, MathCalc.IsFlyMode, MathCalc.IsGameInitialized) = playerState;
            Constant.productDict.Clear();
            foreach (var p in products) Constant.productDict.Add(p.Key, p.Value);
            NetData.calriNiaNFTCollection = nfts;
            for (int i = 0; i < prefs.Length; i++) PlayerPrefs.SetString(prefs[i], savedPrefs[i]);
            PlayerPrefs.SetString(LocalData.childLoginWinName, loginWindow);
            File.Delete(picture);
        }

        // ---- the stand-in ----

        static JToken Call(string path, bool get = false)
        {
            using var http = new HttpClient();
            string url = Server + path + (path.Contains('?') ? "&" : "?") + "userId=" + GameStart.CurrentUserId + "&buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
            return JObject.Parse((get ? http.GetAsync(url) : http.PostAsync(url, new StringContent("", Encoding.UTF8, "application/json"))).Result.Content.ReadAsStringAsync().Result)["data"];
        }

        // ---- what a person does ----

        static T Panel<T>(int ms = 10000) where T : UIBase
        {
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T ui && ui.IsOpen, ms), typeof(T).Name + " did not open");
            Frames.TickUntil(() => false, 50);   // its items have started
            return UIMgr.Ins.GetUI<T>();
        }

        static void Click(Component c)
        {
            c.GetComponent<Button>().onClick.Invoke();
            Frames.TickUntil(() => false, 20);
        }

        static string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip;

        static UIMain Main => UIMgr.Ins.GetUI<UIMain>();

        static Vector3 ScreenPoint(GameObject go) => Camera.main.WorldToScreenPoint(go.GetComponent<Collider>()?.bounds.center ?? go.transform.position);

        // Left clicks on a scene object: the mouse on it, pressed and let go (two: a double click). A person's separate clicks
        // are further apart than a double click (ToolMgr's 0.3 s), so 0.4 s of game time passes first.
        internal static void ClickInScene(GameObject go, int clicks = 1)
        {
            float start = Time.time;
            Frames.TickUntil(() => Time.time - start > 0.4f);
            Input.SetMouse(ScreenPoint(go));
            for (int i = 0; i < clicks; i++)
            {
                Input.Press(KeyCode.Mouse0);
                EngineLoop.Tick();
                Input.Release(KeyCode.Mouse0);
                EngineLoop.Tick();
            }
            Frames.TickUntil(() => false, 30);
        }

        // A list item dragged onto a scene object (null: the ground before the player) and let go there, as the EventSystem
        // sends it.
        static void Drag(GameObject item, GameObject onto, Func<bool> held)
        {
            var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.Execute<IBeginDragHandler>(item, e, (h, d) => h.OnBeginDrag((PointerEventData)d));
            for (int i = 0; i < 30 || !held() && i < 600; i++)
            {
                Input.SetMouse(onto != null ? ScreenPoint(onto) : new Vector3(Screen.width / 2f, Screen.height / 20f, 0));
                ExecuteEvents.Execute<IDragHandler>(item, e, (h, d) => h.OnDrag((PointerEventData)d));
                Frames.TickUntil(() => false, 15);
            }
            ExecuteEvents.Execute<IEndDragHandler>(item, e, (h, d) => h.OnEndDrag((PointerEventData)d));
        }

        // The map's mode button into edit mode, then its add-object button: the object library with the map's tabs.
        static UIObjectModule MapLibrary()
        {
            Click(Main.SwitchPlayModeBtn);
            Click(Main.AddGlobalObjectBtn);
            return Panel<UIObjectModule>();
        }

        // Edit mode's create button, the gallery template's card: the editor with the player in the space.
        internal static Transform Editor()
        {
            Click(Main.SwitchPlayModeBtn);
            Click(Main.btnCreateNewSpace);
            Click(Panel<UICreateNewSpace>().transform.Find("Templates/00003-Gallery/btnSelectTemplate"));
            Assert.True(Frames.TickUntil(() => SceneManager.GetActiveScene().name == "EditorSpace" && EditorSpaceMgr.Ins != null
                && EditorSpaceMgr.Ins.transform.childCount > 0 && PlayerRolesMaster.Ins.localPlayer != null, 20000), "the editor did not load the space");
            Panel<UIEditorSpace>();
            return EditorSpaceMgr.Ins.transform.GetChild(0);
        }

        // The market's panel among the spaces around the player, its enter button: the player inside, the space's
        // objects made.
        GameObject EnterMarket()
        {
            SpaceLikesAndViews Panel() => Object.FindObjectsOfType<SpaceLikesAndViews>().FirstOrDefault(p => p.spaceId == "020020");
            Assert.True(Frames.TickUntil(() => Panel() is SpaceLikesAndViews p && p.selfSpaceObj != null && p.selfSpaceObj.activeSelf, 20000), "the market was not placed");
            var market = Panel().selfSpaceObj;
            Assert.True(Frames.TickUntil(() => market.GetComponentsInChildren<ObjectCtrl>().Any(o => o.name == "EBookPrefab")
                && market.GetComponentsInChildren<MediaObjCtrl>().Any()), "the market's objects were not made");
            Click(Panel().btnEnterOrExitSpace);
            Assert.True(Frames.TickUntil(() => player.isEnterSpace && LocalData.currEnterSpaceObj == market));
            return market;
        }

        // ---- the object library ----

        // The library's AddPicture entry (the first item of the pictures tab) takes the file chosen in the dialog, opens
        // the description window; the picture goes up with its description and link and joins the library's pictures.
        [Fact]
        public void APictureFromTheLibrarysAddEntryIsUploadedWithItsDescriptionAndLink()
        {
            var pictures = MapLibrary().uIObjectPictContent;
            var add = pictures.transform.GetChild(0).GetComponent<ObjectItem>();
            Assert.Equal(ObjectType.AddPicture, add.objectType);
            FileDialogChoice.Set(picture);

            Click(add.imgObjectIcon);
            var window = Panel<UISetPictDescribeAndUrl>();
            window.inputDescribe.text = text;
            window.inputUrl.text = "https://www.youtube.com/watch?v=harbour";
            Click(window.btnUpload);

            Assert.True(Frames.TickUntil(() => Tip() == "Upload image completed!"));
            Assert.True(Frames.TickUntil(() => pictures.objectItemsList.Any(i => i.describe == text)));
            var item = pictures.objectItemsList.Single(i => i.describe == text);
            Assert.Equal("https://www.youtube.com/watch?v=harbour", item.url);
            var saved = Call("/api/v1/game/editor/material", get: true).Single(m => (string)m["id"] == item.fileId);
            Assert.Equal((text, "https://www.youtube.com/watch?v=harbour"), ((string)saved["description"], (string)saved["url"]));
        }

        // The AI agent entry, dragged into the edited space, places the OpenAIManager object and opens UIAIAgentInput for
        // it; an empty name is refused, the confirmed name and introduction become the agent's description, which the
        // space's save keeps as its AI role.
        [Fact]
        public void TheAIAgentEntryPlacesAnAgentWhoseInputKeepsItsSettings()
        {
            var space = Editor();
            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnAddObject);
            var library = Panel<UIObjectModule>();
            library.transform.Find("Toggles/toggleAIAgent").GetComponent<Toggle>().isOn = true;   // its tab
            Frames.TickUntil(() => false, 50);   // its items have started
            var entry = library.objectContentObjs.Single(c => c.GetComponent<ObjectContent>().objectType == ObjectType.AIManager)
                .GetComponentsInChildren<ObjectItem>().Single(i => i.objectType == ObjectType.AIManager);

            Drag(entry.gameObject, space.Find("Foundation").gameObject, () => LocalData.AIManagerRoot.transform.childCount > 0);

            var input = Panel<UIAIAgentInput>();
            var agent = LocalData.AIManagerRoot.GetComponentInChildren<ObjectCtrl>();
            Assert.Equal(("OpenAIManager", ObjectType.AIManager), (agent.name, agent.objectType));
            Assert.True(Frames.TickUntil(() => input.objectCtrlAIAgent == agent));
            input.inputAIAgentDesc.text = "the guide of the harbour gallery";
            Click(input.btnConfirm);
            Assert.True(Frames.TickUntil(() => Tip() == "The AI agent name you entered is empty, please re-enter it."));
            Assert.True(input.IsOpen);

            input.inputAIAgentName.text = "Marina";
            Click(input.btnConfirm);

            Assert.Equal("Marina.Your indroduction is the guide of the harbour gallery", agent.describe);
            Assert.True(Frames.TickUntil(() => !input.IsOpen));

            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnSave);   // the save dialog: a local photo as the thumbnail, a name
            var save = Panel<UISetExtraFunction>();
            save.togglesThumbnail[1].isOn = true;
            File.WriteAllBytes(picture, new Texture2D(1000, 800).EncodeToPNG());   // a thumbnail is 700 to 2560 a side
            FileDialogChoice.Set(picture);
            Click(save.btnLoadLocalPhoto);
            string name = "Agent Hall " + Guid.NewGuid().ToString("N").Substring(0, 6);
            save.inputSpaceName.text = name;
            save.inputSpaceName.onEndEdit.Invoke(name);
            Click(save.btnConfirm);
            JToken saved = null;
            Assert.True(Frames.TickUntil(() => (saved = Call("/api/v1/game/editor/space/list", get: true).LastOrDefault(r => (string)r["name"] == name)) != null));
            try
            {
                var detail = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)Call("/api/v1/game/editor/space?spaceId=" + saved["spaceId"], get: true)["detail"])));
                var role = Assert.Single(detail["SpaceAIRole"]);
                Assert.Equal(("OpenAIManager", "Marina.Your indroduction is the guide of the harbour gallery"), ((string)role["spaceObjName"], (string)role["aiAgentName"]));
            }
            finally { Call("/api/v1/game/editor/space/delete?spaceId=" + saved["spaceId"]); }
        }

        // ---- the art lists ----

        // A click on the template's art board opens the art lists, the first tab's page (Painting) alone shown; the YouTube
        // tab shows its own page alone, whose add entry opens the search. An empty link only tells the user so; a watch
        // link plays its stream and takes a thumbnail, and saving uploads it as a material carrying the link, which the
        // YouTube list then shows under the material's id.
        [Fact]
        public void AYoutubeLinkFromTheArtListsAddEntryIsSearchedAndSaved()
        {
            var space = Editor();
            ClickInScene(space.Find("ArtBoards/ArtBoard").gameObject);
            var info = Panel<UISetSpaceInfo>();
            string[] Shown() => info.artContents.Where(c => c.gameObject.activeSelf).Select(c => c.name).ToArray();
            Assert.Equal(new[] { "Painting" }, Shown());
            info.transform.Find("ArtInfo/Toggles/toggleYoutubeVideo").GetComponent<Toggle>().isOn = true;
            Assert.Equal(new[] { "YoutubeVideo" }, Shown());
            var add = info.uIYoutubeVideoContent.GetComponentsInChildren<ArtItem>().Single(i => i.artType == ArtType.AddYoutubeVideo);
            Click(add.imgArtIcon);
            var search = Panel<UISearchYoutubeVideoByUrl>();
            Click(search.btnSearch);
            Assert.True(Frames.TickUntil(() => Tip() == "The YouTube URL is empty. Please enter it and try again."));

            search.inputYoutubeUrl.text = "https://www.youtube.com/watch?v=harbour";
            Click(search.btnSearch);
            Assert.True(Frames.TickUntil(() => Tip() == "Successfully searched for YouTube video!"));
            Assert.True(Frames.TickUntil(() => search.imgTest.sprite != null));
            Click(search.btnSave);

            Assert.True(Frames.TickUntil(() => Tip() == "Upload youtube video completed!"));
            string id = (string)Call("/api/v1/game/editor/material", get: true).Last(m => (string)m["url"] == "https://www.youtube.com/watch?v=harbour")["id"];
            Assert.True(Frames.TickUntil(() => info.uIYoutubeVideoContent.GetComponentsInChildren<ArtItem>()
                .Any(i => i.artType == ArtType.YoutubeVideo && i.txtFileName.text == "https://www.youtube.com/watch?v=harbour" && i.fileId == id)));
        }

        // A video the art board's AddVideo entry refuses (over 60 MB) or the server refuses (the session has ended: "user
        // not login") is told of with its tip, and the wait hint the entry opened closes with it, not left to its own 10 s.
        [Theory]
        [InlineData(61L * 1024 * 1024, false, "Sorry, we cannot upload videos with file sizes exceeding 60mb. Please choose another video and try again.")]
        [InlineData(4096L, true, "Upload video failed!")]
        public void ARefusedVideoIsToldOfAndTheWaitHintCloses(long size, bool sessionEnded, string tip)
        {
            ClickInScene(Editor().Find("ArtBoards/ArtBoard").gameObject);
            var info = Panel<UISetSpaceInfo>();
            info.transform.Find("ArtInfo/Toggles/toggleVideo").GetComponent<Toggle>().isOn = true;
            string video = Path.Combine(Path.GetTempPath(), "market-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".mp4");
            using (var f = File.Create(video)) f.SetLength(size);
            try
            {
                if (sessionEnded) GameStart.SessionId = "ended";
                FileDialogChoice.Set(video);
                Click(info.uIArtVideoContent.GetComponentsInChildren<ArtItem>().Single(i => i.artType == ArtType.AddVideo).imgArtIcon);

                Assert.True(Frames.TickUntil(() => Tip() == tip));
                Assert.False(UIMgr.Ins.GetUI<UIOperateWaitHint>().IsOpen, "the wait hint stayed open");
            }
            finally { File.Delete(video); }
        }

        // A painting uploaded from the art board's AddPainting entry (the file chosen, the description window's upload) is
        // listed at once on the Painting page, with no other tab or reopening between.
        [Fact]
        public void APaintingUploadedFromTheArtBoardIsListedAtOnce()
        {
            ClickInScene(Editor().Find("ArtBoards/ArtBoard").gameObject);
            var paintings = Panel<UISetSpaceInfo>().uIArtPictContent;
            FileDialogChoice.Set(picture);
            Click(paintings.GetComponentsInChildren<ArtItem>().Single(i => i.artType == ArtType.AddPainting).imgArtIcon);
            var window = Panel<UISetPictDescribeAndUrl>();
            window.inputDescribe.text = text;
            Click(window.btnUpload);

            Assert.True(Frames.TickUntil(() => Tip() == "Upload image completed!"));
            Assert.True(Frames.TickUntil(() => paintings.GetComponentsInChildren<ArtItem>().Any(i => i.artType == ArtType.Painting && i.describe == text)));
        }

        // An e-book uploaded from the object library's AddEBook entry is listed, by its name, in the art board's e-book list,
        // once also after the panel opened again.
        [Fact]
        public void TheArtBoardListsAnUploadedEBook()
        {
            var space = Editor();
            Click(UIMgr.Ins.GetUI<UIEditorSpace>().btnAddObject);
            var library = Panel<UIObjectModule>();
            library.transform.Find("Toggles/toggleEBook").GetComponent<Toggle>().isOn = true;   // its tab
            Frames.TickUntil(() => false, 50);   // its items have started
            var books = library.eBookListContent.transform;
            Click(books.Find("AddEBook/imgObjectIcon"));
            var upload = Panel<UploadEBookPanel>();
            FileDialogChoice.Set(picture);
            Click(upload.selectImageBtn);
            upload.bookImageToggle.isOn = true;
            upload.textBookName.text = text;
            Click(upload.uploadBtn);
            Assert.True(Frames.TickUntil(() => books.GetComponentsInChildren<ObjectItem>().Any(i => i.txtFileName.text == text), 10000));
            Click(library.btnClose);

            ClickInScene(space.Find("ArtBoards/ArtBoard").gameObject);
            Panel<UISetSpaceInfo>().transform.Find("ArtInfo/Toggles/toggleEBook").GetComponent<Toggle>().isOn = true;   // its tab

            var list = Panel<UISetSpaceInfo>().eBookListContent;
            int Rows() => list.GetComponentsInChildren<ArtItem>(true).Count(i => i.artType == ArtType.ArtEBook && i.artName == text);
            Assert.True(Frames.TickUntil(() => Rows() == 1, 10000));
            Click(UIMgr.Ins.GetUI<UISetSpaceInfo>().btnClose);
            Assert.True(Frames.TickUntil(() => !UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf));
            ClickInScene(space.Find("ArtBoards/ArtBoard").gameObject);   // opened again: the list is made anew
            Panel<UISetSpaceInfo>();
            Frames.TickUntil(() => Rows() > 1, 3000);
            Assert.Equal(1, Rows());
        }

        // The media booth: the library's PhotoBooth1 entry dragged onto the map's ground, selected (the art lists and a copy
        // of the panel with the object's settings, whose save stores it in the world), selected again: two photos chosen on
        // its PhotoBooth tab's "Select Photo" are uploaded as its book, and its pages' meshes carry them when it is next selected.
        [Fact]
        public void ABoothGivenTwoPhotosCarriesThemOnItsMeshes()
        {
            var library = MapLibrary();
            library.transform.Find("Toggles/toggleStuff").GetComponent<Toggle>().isOn = true;   // its tab
            var entry = library.transform.Find("ScrollView/Viewport/Stuff/PhotoBooth1");
            Assert.True(Frames.TickUntil(() => entry.gameObject.activeInHierarchy));
            Transform booth = null;
            Drag(entry.gameObject, null, () => (booth = PlayerCoordinates.Ins.georeference.transform.Find("PhotoBooth1")) != null);
            Click(library.btnClose);
            Assert.True(Frames.TickUntil(() => !library.gameObject.activeSelf));   // faded out
            UISetSpaceInfo Select()   // a click on the booth; where the panel does not open, a person clicks again
            {
                for (int i = 0; i < 3 && !Frames.TickUntil(() => UIMgr.Ins.GetUI<UISetSpaceInfo>() is UISetSpaceInfo p && p.IsOpen, i == 0 ? 0 : 3000); i++)
                    ClickInScene(booth.gameObject);
                return Panel<UISetSpaceInfo>();
            }
            Select();
            var copy = Object.FindObjectsOfType<UISetSpaceInfo>().Single(p => p != UIMgr.Ins.GetUI<UISetSpaceInfo>());
            Click(copy.objectInfo.save_duplicate);
            Assert.True(Frames.TickUntil(() => !string.IsNullOrEmpty(booth.GetComponent<ObjectCtrl>().objInWorldId) && !UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf), "the booth was not saved");

            string second = Path.ChangeExtension(picture, ".2.png");
            try
            {
                var info = Select();
                info.transform.Find("ArtInfo/Toggles/togglePhotoBooth").GetComponent<Toggle>().isOn = true;
                Click(info.PhotoBoothContent.transform.Find("SelectPhoto/imgArtIcon"));
                var upload = Panel<UploadPhotoBooth>();
                File.WriteAllBytes(second, new Texture2D(20, 50).EncodeToPNG());
                FileDialogChoice.Set(picture, second);
                Click(upload.selectImageBtn);
                Click(upload.uploadBtn);
                Assert.True(Frames.TickUntil(() => info.PhotoBoothContent.GetComponentsInChildren<ArtItem>().Length == 3, 10000));   // the entry and the two pages
                Click(info.btnClose);
                Assert.True(Frames.TickUntil(() => !info.gameObject.activeSelf));
                Select();   // selected again: the art lists made anew

                var meshes = booth.GetComponentsInChildren<SkinnedMeshRenderer>();
                Assert.True(Frames.TickUntil(() => meshes.All(m => m.sharedMaterials.Length > 0)));
                Assert.Equal(new[] { (20, 50), (300, 200) }, meshes.Select(m => (m.sharedMaterials[0].mainTexture.width, m.sharedMaterials[0].mainTexture.height)).OrderBy(s => s));
            }
            finally   // the stored booth goes, as a person's delete takes it
            {
                using var http = new HttpClient();
                http.PostAsync(Server + "/api/v1/game/editor/material/deleteInfo", new FormUrlEncodedContent(new Dictionary<string, string>
                    { ["userId"] = GameStart.CurrentUserId, ["sessionId"] = GameStart.SessionId, ["id"] = booth.GetComponent<ObjectCtrl>().objInWorldId })).Wait();
                File.Delete(second);
            }
        }

        // ---- custom images (inside a space: UIMain's add-image button, UIAddCustomImg) ----

        // The custom images' first item is the AddPicture entry: the chosen picture goes up with its description (the
        // custom image upload) and a row of it joins the list.
        [Fact]
        public void ACustomImageAddedInASpaceIsUploadedAndListed()
        {
            EnterMarket();
            Click(Main.btnAddCustomImg);
            var list = Panel<UIAddCustomImg>().uICustomImgContent;
            var add = list.transform.GetChild(0).GetComponent<CustomImgItem>();
            Assert.Equal(ObjectType.AddPicture, add.objectType);
            FileDialogChoice.Set(picture);

            Click(add.customImgIcon);
            var window = Panel<UISetPictDescribeAndUrl>();
            window.inputDescribe.text = text;
            Click(window.btnUpload);

            Assert.True(Frames.TickUntil(() => Tip() == "Upload image completed!"));
            Assert.True(Frames.TickUntil(() => list.customImgItemsList.Any(i => i != null && i.descrip == text)));
            var row = list.customImgItemsList.Single(i => i != null && i.descrip == text);
            Assert.Equal(("Picture-" + row.fileId, ObjectType.CustomImg), (row.txtCustomImgName.text, row.objectType));
        }

        // ---- the wallet (the map scene's MetaMask objects; no wallet is ever connected here) ----

        // At the scene's start the NFT list asked OpenSea for the NFTs of the unconnected wallet (no address: refused) and
        // ended the session. The library's NFT entry asks the wallet to connect and shows its canvas; leaving the NFT tab
        // ends the pending session and hides the canvas; the list's OpenSea answer for an address becomes the collection.
        [Fact]
        public void TheNFTEntryAsksTheWalletWhichStaysUnconnected()
        {
            var wallet = MetaMaskUnity.Instance.Wallet;
            var canvas = Object.FindObjectOfType<MetaMaskUnityUIHandler>().GetComponent<Canvas>();
            Assert.NotNull(MetaMaskController.Ins);
            Assert.False(wallet.IsConnected || wallet.IsConnecting);
            var library = MapLibrary();
            library.transform.Find("Toggles/toggleNFTPictures").GetComponent<Toggle>().isOn = true;   // its tab
            Frames.TickUntil(() => false, 50);   // its items have started
            var entry = library.objectContentObjs.Single(c => c.GetComponent<ObjectContent>().objectType == ObjectType.ObjNFTPict).transform.GetChild(0).GetComponent<ObjectItem>();
            Assert.Equal(ObjectType.AddObjNFTPict, entry.objectType);

            Click(entry.imgObjectIcon);
            Assert.True(wallet.IsConnecting && canvas.enabled);

            Click(library.btnClose);
            Assert.True(Frames.TickUntil(() => !library.gameObject.activeSelf));   // faded out: its NFT tab is disabled
            Assert.False(wallet.IsConnecting || wallet.IsConnected || canvas.enabled);

            CalriNiaNFTCollection got = null;
            CalriNiaNFTList.Ins.StartCoroutine(CalriNiaNFTList.Ins.GetNFTContracts("https://api.opensea.io/api/v2/chain/matic/account/0xabc/nfts", c => got = c));
            Assert.True(Frames.TickUntil(() => got != null));
            Assert.Empty(got.nfts);
            Assert.Same(got, NetData.calriNiaNFTCollection);
        }

        // ---- the media viewer and e-books in a space ----

        // A double click on the space's video (the shipped ArtPrefab's MediaObj_Video, on layer 18) opens UIPlayMedia on
        // its video: the material of its MediaObjCtrl is the one shown, at the size of a square picture (the video
        // object's render texture is 1920 x 1920).
        [Fact]
        public void ADoubleClickOnTheVideoOfASpaceOpensTheViewer()
        {
            var market = EnterMarket();
            var video = market.GetComponentInChildren<MediaObjCtrl>();
            Assert.Equal(("MediaObj_Video", 18, ObjectType.Video), (video.name, video.gameObject.layer, video.GetComponentInParent<ObjectCtrl>().objectType));

            ClickInScene(video.gameObject, 2);

            var viewer = Panel<UIPlayMedia>();
            Assert.Same(video.material, LocalData.currSelectedVideoMat);
            Assert.Equal(new Vector2(760, 760), viewer.rawImgVideo.GetComponent<RectTransform>().sizeDelta);
        }

        // Walked up to the video (its double click moves the player there), a click on the play button of the video's info
        // panel (ObjUIInfo under UIContainer3D, made 5 s after the video) opens UIPlayMedia on the video's render texture.
        [Fact]
        public void ThePlayButtonOfTheVideosInfoPanelOpensTheViewer()
        {
            var market = EnterMarket();
            var video = market.GetComponentInChildren<MediaObjCtrl>();
            ClickInScene(video.gameObject, 2);
            Click(Panel<UIPlayMedia>().btnClose);
            Transform button = null;
            Assert.True(Frames.TickUntil(() => (button = Object.FindObjectsOfType<ObjUIInfo>().FirstOrDefault(i => i.targetObj == video.transform.parent.gameObject)
                ?.transform.Find("Container/ScreenPlayMedia")) != null && button.gameObject.activeInHierarchy, 10000));
            Frames.TickUntil(() => false, 3000);   // the player has walked there, the panel stands before the video

            ClickInScene(button.gameObject);

            var viewer = Panel<UIPlayMedia>();
            Assert.Same(video.videoPlayer.targetTexture, viewer.rawImgVideo.material.mainTexture);
        }

        // A click on the space's e-book opens UIEBookControl on its pages from /ebook/download; the right button turns to
        // the second and stays there.
        [Fact]
        public void AClickOnTheEBookOfASpaceOpensItsPages()
        {
            var market = EnterMarket();
            var book = market.GetComponentsInChildren<ObjectCtrl>().Single(o => o.name == "EBookPrefab");

            ClickInScene(book.gameObject);

            var viewer = Panel<UIEBookControl>();
            Assert.Equal(2, viewer.bookPages.Length);
            Assert.Equal("1", viewer.txtPageNumber.text);
            Click(viewer.btnRight);
            Click(viewer.btnRight);
            Assert.Equal(("2", viewer.bookPages[1]), (viewer.txtPageNumber.text, viewer.spritePPTImage.sprite));
        }

        // ---- a space's products ----

        // The host's products come with the library's pictures (ObjectContent → GetSpaceProductsData; UIMain loads them
        // only for a client). Inside the market the products button lists its objects that are on sale, once each, ten a
        // page; ticking a row puts one in the cart.
        [Fact]
        public void InsideASpaceItsProductsAreListedAndARowGoesToTheCart()
        {
            Assert.Empty(Constant.productDict);
            var library = MapLibrary();
            Assert.True(Frames.TickUntil(() => Constant.productDict.Count == 12));   // with the pictures' list
            Click(library.btnClose);
            EnterMarket();
            Assert.True(Main.btnBuyProduct.gameObject.activeInHierarchy);

            Click(Main.btnBuyProduct);
            var panel = Panel<UISpaceOfProduct>();
            List<ProductItem> Rows() { EngineLoop.Tick(); return panel.productPayListItemObj.GetComponentsInChildren<ProductItem>().ToList(); }
            Assert.Equal(("1/2", 10), (panel.txtPage.text, Rows().Count));
            Assert.Equal(("Harbour Print", "$12.50"), (Rows()[0].txtProductName.text, Rows()[0].txtProductPrice.text));
            Click(panel.btnNextPage);
            Assert.Equal(new[] { "Net Basket", "Stage Ticket Poster" }, Rows().Select(r => r.txtProductName.text));
            try
            {
                Rows()[0].toggleIsSelect.isOn = true;
                Assert.True(Frames.TickUntil(() => Tip() == "Successfully  to add to shopping cart."));
                var line = Call("/api/v1/shopping/cart/list").Single(l => (string)l["productUUID"] == "product-30011");
                Assert.Equal(("1", "1"), ((string)line["amount"], (string)line["bchecked"]));
            }
            finally { Call("/api/v1/shopping/cart/delete?productUUID=product-30011"); }
        }
    }
}
