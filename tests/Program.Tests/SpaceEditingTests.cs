using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace SpaceEditing
{
    // Creating and editing spaces and placing 3D models, on the shipped Framework prefab's managers (UIMgr, AssetMgr whose
    // cache holds the prefabs built here, EventMgr, SceneMgr, AudioMgr, ToolMgr), with what the EditorSpace scene holds:
    // a main camera, and the scene's PlayerRolesMaster before any local player exists.
    public class SpaceEditingTests : IDisposable
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        readonly GameObject fw, prefabs = new GameObject("Prefabs"), cam = new GameObject("Main Camera");
        readonly List<GameObject> made = new();
        readonly string dir = Path.Combine(Path.GetTempPath(), "t-edit-" + Guid.NewGuid().ToString("N"));
        readonly string userId = GameStart.CurrentUserId, radioUrl = MathCalc.RadioURL, editName = LocalData.currEditSpaceName, spaceName = LocalData.currSpaceName;
        readonly List<string> defaultRadios = LocalData.defaultRadioUrlsList.ToList();
        readonly int templateCount = LocalData.templatesDataList.Count, createdId = LocalData.testCreatedSpaceID;
        readonly bool reEdit = LocalData.isReEditSpace, loadFinished = LocalData.isLoadObjFinished, radio = LocalData.isSupportRadioStation,
            otherInterac = LocalData.isOtherInterac, canCtrl = LocalData.isCanCtrlUser;
        readonly NewSpaceData reEditData = LocalData.currReEditNewSpaceData;
        readonly GameObject selected = LocalData.currSelectedObj;
        readonly GameObject[] roots = { LocalData.drawBoardsRoot, LocalData.picturesRoot, LocalData.spaceObjsRoot, LocalData.spaceLightRoot, LocalData.customImgRoot, LocalData.AIManagerRoot };
        readonly string floorMaps = LocalData.putFloorOnGridData.foorMapsName;
        LocalServer server;

        public SpaceEditingTests()
        {
            Directory.CreateDirectory(dir);
            GameStart.CurrentUserId = "t-edit";
            TestFramework.InitPackage();   // as Startup.InitPackage
            prefabs.SetActive(false);   // prefab assets never wake; Instantiate makes the live copies
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            fw = TestFramework.Load();
            var players = Make("PlayerRolesMaster");
            players.SetActive(false);   // its Awake opens the game's socket; only its (empty) localPlayer is read here
            typeof(Singleton<PlayerRolesMaster>).GetField("ins", All).SetValue(null, players.AddComponent<PlayerRolesMaster>());
        }

        public void Dispose()
        {
            foreach (var go in made.AsEnumerable().Reverse()) if (go != null) Object.DestroyImmediate(go);
            foreach (var go in new[] { fw, prefabs, cam }) Object.DestroyImmediate(go);
            server?.Dispose();
            GameStart.CurrentUserId = userId;
            MathCalc.RadioURL = radioUrl;
            LocalData.currEditSpaceName = editName;
            LocalData.currSpaceName = spaceName;
            LocalData.defaultRadioUrlsList = defaultRadios;
            LocalData.templatesDataList.RemoveRange(templateCount, LocalData.templatesDataList.Count - templateCount);
            LocalData.testCreatedSpaceID = createdId;
            LocalData.isReEditSpace = reEdit;
            LocalData.isLoadObjFinished = loadFinished;
            LocalData.isSupportRadioStation = radio;
            LocalData.isOtherInterac = otherInterac;
            LocalData.isCanCtrlUser = canCtrl;
            LocalData.currReEditNewSpaceData = reEditData;
            LocalData.currSelectedObj = selected;
            (LocalData.drawBoardsRoot, LocalData.picturesRoot, LocalData.spaceObjsRoot, LocalData.spaceLightRoot, LocalData.customImgRoot, LocalData.AIManagerRoot)
                = (roots[0], roots[1], roots[2], roots[3], roots[4], roots[5]);
            LocalData.putFloorOnGridData.foorMapsName = floorMaps;
            Constant.musicByteSourceQ.Clear();
            Directory.Delete(dir, true);
            if (Directory.Exists(ConstDef.DownloadTempFilePath + "/UserCahceData/t-edit")) Directory.Delete(ConstDef.DownloadTempFilePath + "/UserCahceData/t-edit", true);
        }

        GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            made.Add(go);
            return go;
        }

        // A prefab in AssetMgr's cache, as authored in the editor: T on the root; a panel (or a prefab given unset fields) has
        // its references filled.
        T Prefab<T>(string name, params string[] unset) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(prefabs.transform, false);
            go.AddComponent<RectTransform>();
            var root = go.AddComponent<T>();
            if (root is UIBase || unset.Length > 0) TestFramework.Fill(root, unset);
            AssetMgr.Ins.assetObjsDict[name] = go;
            return root;
        }

        T Open<T>(UIType type, params object[] args) where T : UIBase
        {
            UIMgr.Ins.Open2DUI(type, args);
            Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() != null, 3000));
            return UIMgr.Ins.GetUI<T>();
        }

        static D At<D>(string pos, string scale = "1,1,1", string euler = "0,0,0") where D : SpaceTemplateItemData, new()
            => new D { localPosition = pos, localScale = scale, localEulerAngle = euler };

        // The editor scene opened on a saved space (re-edit): EditorSpaceMgr loads the template prefab and rebuilds the saved content.
        EditorSpaceMgr EditSpace(TemplateData detail)
        {
            var template = Prefab<SpaceTemplate>("00003-Gallery");
            template.templateId = "3";
            template.templateName = "Gallery";
            LocalData.currEditSpaceName = "00003-Gallery";
            LocalData.isReEditSpace = true;
            LocalData.isLoadObjFinished = false;
            LocalData.currReEditNewSpaceData = new NewSpaceData { spaceId = "sp-9", name = "My gallery", scale = "1.5", detail = detail };
            var mgr = Make("EditorSpaceMgr").AddComponent<EditorSpaceMgr>();
            Assert.True(Frames.TickUntil(() => LocalData.isLoadObjFinished));
            return mgr;
        }

        [Fact]
        public void ReEditingASpaceBuildsItsSavedObjectsAtTheSavedPlaces()
        {
            var detail = new TemplateData
            {
                spaceColorHtml = "3366FF", isSupportTips = true,
                basePropCarts = new[] { new BasePropCart { name = "NoSuchProp", localPosition = "1,0,1" } },
                imgDatas = new[] { new ImgData { localPosition = "(1.5, 2, -3)", localScale = "2,2,1", localEulerAngle = "0,90,0", width = 4, height = 3, name = "poster", link = "https://img.example/p.png" } },
                videoDatas = new[] { new VideoData { localPosition = "4,0.5,1", localScale = "1,1,1", localEulerAngle = "bad", name = "intro" } },
                videoConferenceDatas = new[] { At<VideoConferenceData>("0,0,5") },
                radioStationDatas = new[] { At<RadioStationData>("-2,0,0") },
                drawBoardDatas = new[] { At<DrawBoardData>("0,1,-4", "3,3,3") },
            };

            var mgr = EditSpace(detail);

            var space = mgr.transform.GetChild(0);
            var template = space.GetComponent<SpaceTemplate>();
            Assert.Equal("00003-Gallery", space.name);
            Assert.Equal(Vector3.one * 1.5f, space.localScale);                 // the saved scale
            Assert.Equal("sp-9", template.spaceId);
            Assert.Same(detail, template.templateData);
            Assert.True(template.isSupportTips);
            Assert.Same(LocalData.picturesRoot, template.picturesRootObj);
            Assert.Same(space, LocalData.picturesRoot.transform.parent);

            var pictures = LocalData.picturesRoot.transform;
            var poster = pictures.Find("ImgAsset_poster");
            Assert.Equal(new Vector3(1.5f, 2, -3), poster.localPosition);     // "(x, y, z)" as Vector3.ToString writes it
            Assert.Equal(new Vector3(2, 2, 1), poster.localScale);
            Assert.Equal(90f, poster.localEulerAngles.y, 3);
            var video = pictures.Find("VideoAsset_intro");
            Assert.Equal(new Vector3(4, 0.5f, 1), video.localPosition);       // "x,y,z"
            Assert.Equal(Vector3.zero, video.localEulerAngles);               // unreadable: zero
            var objects = LocalData.spaceObjsRoot.transform;
            Assert.Equal(new[] { "VideoMeeting_zoom", "RadioStation" }, Enumerable.Range(0, objects.childCount).Select(i => objects.GetChild(i).name));   // the prop without a product entry is skipped
            Assert.Equal(new Vector3(0, 0, 5), objects.GetChild(0).localPosition);
            var board = LocalData.drawBoardsRoot.transform.GetChild(0);
            Assert.Equal(("DrawBoardsEditor", new Vector3(0, 1, -4), Vector3.one * 3), (board.name, board.localPosition, board.localScale));
        }

        // The editor's panel whose treasure fields the save reads; every field holds a number.
        UIEditorSpace EditorPanel()
        {
            Prefab<UIEditorSpace>("UIEditorSpace");
            var panel = Open<UIEditorSpace>(UIType.UIEditorSpace);
            foreach (var f in typeof(UIEditorSpace).GetFields().Where(f => f.FieldType == typeof(InputField)))
                ((InputField)f.GetValue(panel)).text = "7";
            return panel;
        }

        static ObjectCtrl Placed(GameObject go, ObjectType type, Vector3 localPosition, float scale = 1)
        {
            go.transform.localPosition = localPosition;
            go.transform.localScale = Vector3.one * scale;
            var ctrl = go.AddComponent<ObjectCtrl>();
            ctrl.objectType = type;
            ctrl.fileID = type + "-id";
            ctrl.spaceObjName = go.name;
            return ctrl;
        }

        (string Id, NewSpaceData Data)? ReSave(EditorSpaceMgr mgr)
        {
            (string, NewSpaceData)? saved = null;
            mgr.ReSaveSpaceData(LocalData.currReEditNewSpaceData, new ResumeData { fileID = "cv-1" }, (id, data) => saved = (id, data));
            Frames.TickUntil(() => saved != null, 5000);
            return saved;
        }

        [Fact]
        public void SavingAnEditedSpaceSnapshotsItsVisibleObjectsIntoTheTemplate()
        {
            var mgr = EditSpace(new TemplateData { spaceColorHtml = "3366FF" });
            var panel = EditorPanel();
            panel.repeateSpawnTime_Normal.text = "30";
            panel.chestRatio_Party.text = "2";
            LocalData.currSpaceName = "";
            var root = LocalData.spaceObjsRoot.transform;
            var wall = Make("ArtWall", root); wall.transform.localPosition = new Vector3(2, 0, 0);
            var frame = Make("Frame", wall.transform); frame.transform.localPosition = new Vector3(0.5f, 1, 0); frame.transform.localEulerAngles = new Vector3(0, 90, 0);
            Placed(Make("Sunset", frame.transform), ObjectType.Painting, Vector3.zero, 0.5f).describe = "warm";
            var chair = Placed(Make("Chair", root), ObjectType.Stuff, new Vector3(1, 0, 3), 2);
            (chair.fileName, chair.fileSize) = ("chair.fbx", 1234);
            Placed(Make("Lamp", root), ObjectType.ThreeDLibrary, new Vector3(0, 0, -1)).fileSize = 99;
            Placed(Make("Removed", root), ObjectType.Picture, Vector3.zero).gameObject.SetActive(false);

            var saved = ReSave(mgr);

            Assert.NotNull(saved);
            var (id, data) = saved.Value;
            var t = data.detail;
            Assert.Equal("sp-9", id);
            Assert.Same(t, LocalData.templatesDataList.Last());
            Assert.Equal(("3", "Gallery", "Gallery", "3366FF"), (t.templateID, t.templateName, t.spaceName, t.spaceColorHtml));   // no name typed: the template's
            var art = Assert.Single(t.art);
            Assert.Equal((ArtType.Painting, "Painting-id", "warm", 1f), (art.artType, art.artID, art.describe, art.scale));          // art scale is saved doubled
            Assert.Equal((2.5f, 1f, 0f), (art.posData.posX, art.posData.posY, art.posData.posZ));                                  // wall + frame
            Assert.Equal(90f, art.rotaData.rotaY, 3);
            Assert.Equal(new Vector3(0.5f, 1, 0), frame.transform.localPosition);                                                  // the frame is put back
            Assert.Same(wall.transform, frame.transform.parent);
            var stuff = Assert.Single(t.spaceObj);
            Assert.Equal(("Stuff", "chair.fbx", 1234UL, 2f, 3f), (stuff.objectType, stuff.fileName, stuff.fileSize, stuff.scale, stuff.posData.posZ));
            Assert.Equal("99", Assert.Single(t.threeDLibrary).fileSize);
            Assert.Empty(t.picture);                                                                                                // hidden: deleted in the editor
            Assert.Equal("cv-1", Assert.Single(t.resume).fileID);
            Assert.Equal((30, 7, 2), (t.normalSpaceConfig.repeateSpawnTime, t.partySpaceConfig.repeateSpawnTime, t.partySpaceConfig.chestRatio));
            Assert.Equal(createdId + 1, LocalData.testCreatedSpaceID);
        }

        [Theory]
        [InlineData(200, true)]
        [InlineData(404, false)]
        public void SavingASpaceWithItsRadioSamplesTheStationOrFallsBackToTheDefault(int status, bool sampled)
        {
            server = new LocalServer(path => path == "/live" ? (status, new string('a', 300_000)) : (404, ""));
            var mgr = EditSpace(new TemplateData());
            EditorPanel();
            LocalData.isSupportRadioStation = true;
            LocalData.defaultRadioUrlsList = new List<string> { "https://radio.example/default" };
            string station = $"http://127.0.0.1:{server.Port}/live";
            MathCalc.RadioURL = station;

            var t = ReSave(mgr).Value.Data.detail;

            Assert.Equal(sampled ? station : "https://radio.example/default", t.radioUrl);
            Assert.Equal(sampled ? 1 : 0, Constant.musicByteSourceQ.Count);
            if (sampled)
            {
                var sample = (byte[])Constant.musicByteSourceQ.Peek();
                Assert.InRange(sample.Length, 1, 128 * 1024);   // at most 128 reads of 1 KB
                Assert.All(sample, b => Assert.Equal((byte)'a', b));
            }
        }

        const string Obj = "o Chair\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n";

        string ModelFile(string name, string text)
        {
            string path = Path.Combine(dir, name);
            if (text != null) File.WriteAllText(path, text);
            return path;
        }

        [Theory]
        [InlineData(Obj, true)]
        [InlineData("", false)]
        public void ADownloaded3DLibraryModelIsHungUnderItsPlaceholder(string model, bool loads)
        {
            // The placeholder of a 3D library item in a space (named after it, with its frame icon); the download is loaded as MirrorPlayer does.
            var placeholder = Make("Lamp");
            var icon = Make("Icon", placeholder.transform);
            icon.AddComponent<SpriteRenderer>();
            var loader = new ThreeDLibraryLoader { threeDLibraryObj = placeholder };
            string error = null;
            TriLibCore.AssetLoader.LoadModelFromStream(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(model)), "lamp.obj", "obj", loader.OnLoad, null,
                loader.OnProgress, e => error = e.GetInnerException().Message, null, ToolMgr.Ins.GetAssetLoaderOptions(), null, false, null, false);

            Assert.True(Frames.TickUntil(() => error != null || placeholder.transform.childCount > 1, 3000));
            Assert.Equal(loads, error == null);
            Assert.Equal(!loads, icon.activeSelf);                       // the frame icon goes once the model is in
            if (!loads) return;
            var lamp = placeholder.transform.GetChild(1);
            made.Add(lamp.gameObject);
            Assert.Equal(("lamp", Vector3.zero, Vector3.one * 0.5f), (lamp.name, lamp.localPosition, lamp.localScale));
            var other = Make("Other");
            loader.OnProgress(new TriLibCore.AssetLoaderContext { RootGameObject = other }, 1f);   // a repeated "done": the model stays the one hung
            Assert.Null(other.transform.parent);
        }

        [Theory]
        [InlineData("chair.obj", Obj, "chair")]
        [InlineData("empty.obj", "", null)]
        [InlineData("missing.obj", null, null)]
        public void ModelCreatorGivesTheLoadedModelOrNullWhenTheFileCannotBeLoaded(string file, string text, string expected)
        {
            var task = Dorsalin.ModelCreator.Instance.OnCreateModelFromDisk_5(null, ModelFile(file, text), null);

            Assert.True(Frames.TickUntil(() => task.IsCompleted, 3000));
            if (task.Result != null) made.Add(task.Result);
            Assert.Equal(expected, task.Result?.name);
        }

        // The upload dialog as the library's "add model" item opens it, with a thumbnail picked.
        UploadModel3DPanel_Stuff_Furniture UploadPanel(Action<int, string> uploaded = null)
        {
            Prefab<UploadModel3DPanel_Stuff_Furniture>("UploadModel3DPanel_Stuff_Furniture", "dropdownModelTypes");
            var panel = Open<UploadModel3DPanel_Stuff_Furniture>(UIType.UploadModel3DPanel_Stuff_Furniture, FileType.Model3D_Stuff, uploaded ?? ((_, _) => { }));
            panel.thumbnailImage.texture = new Texture2D(8, 8);
            panel.fileNameInput.text = "Chair";
            return panel;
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
            var panel = UploadPanel();
            panel.toggleIsProduct.isOn = product;
            panel.ToggleDiscount.isOn = discount;
            (panel.filePathInput.text, panel.inpuProductPrice.text, panel.inpuProductName.text) = (file, price, productName);
            if (discountText != "") panel.inpuDiscount.text = discountText;

            EngineLoop.Tick();

            Assert.Equal(canUpload, panel.btnUpload.interactable);
            Assert.Equal(actualPrice, panel.actualPrice.text);
            if (discountText == "12") Assert.Equal("9", panel.inpuDiscount.text);
        }

        [Fact]
        public void UploadingAModelThatCannotBeLoadedShowsWhyAndKeepsNoThumbnail()
        {
            int? uploaded = null;
            var panel = UploadPanel((code, _) => uploaded = code);
            panel.filePathInput.text = ModelFile("gone.fbx", null);
            string cache = ConstDef.DownloadTempFilePath + "/UserCahceData/t-edit/Model3D_Stuff";

            EngineLoop.Post(panel.btnUpload.onClick.Invoke);   // the click, handled on the loop
            Assert.True(Frames.TickUntil(() => panel.UploadinFailedPanel.activeSelf, 5000));

            Assert.StartsWith("This model cannot be uploaded:", panel.errorDescription.text);
            Assert.False(panel.OperationPanel.activeSelf || panel.UploadingPanel.activeSelf || panel.UploadinSucessPanel.activeSelf);
            Assert.Empty(Directory.GetFiles(cache));   // the thumbnail written for this try is removed
            Assert.Null(uploaded);
        }

        [Fact]
        public void TheSelectedSpacesFloorGridFollowsItsSizeAndLaysFloorsOnItsCells()
        {
            var cell = Prefab<GridTemplate>("GridTemplate");
            (cell.selectorSquareObj = new GameObject("SelectorSquare")).transform.SetParent(cell.transform, false);
            var mgr = Make("PutFloorOnGridMgr").AddComponent<PutFloorOnGridMgr>();
            mgr.gridTemplatePrefab = cell.gameObject;
            var floor = Prefab<FloorCtrl>("Floor1");
            (floor.childObj = new GameObject("Mesh")).AddComponent<MeshRenderer>().transform.SetParent(floor.transform, false);
            AssetMgr.Ins.assetObjsDict["Wood"] = new Material(Shader.Find("Standard")) { name = "Wood" };
            LocalData.putFloorOnGridData.foorMapsName = "Wood";
            // A space whose floor has corners 12 apart, selected in the editor, its data panel open and the grid switched on.
            var space = Make("Gallery");
            space.tag = "Space";
            var floorRoot = Make("GridFloorRoot", space.transform).AddComponent<GridFloorRoot>();
            floorRoot.PlaneCornersList.AddRange(new[] { Make("A", floorRoot.transform).transform, Make("B", floorRoot.transform).transform });
            floorRoot.PlaneCornersList[1].localPosition = new Vector3(12, 0, 0);
            space.AddComponent<SpaceTemplate>().spaceId = "sp-9";
            LocalData.currSelectedObj = space;
            Prefab<UISetSpaceGoData>("UISetSpaceGoData", "currSelectedObj");
            Open<UISetSpaceGoData>(UIType.UISetSpaceGoData, space).spaceGoData.toggleSetGridFloor.isOn = true;

            Assert.True(Frames.TickUntil(() => mgr.currGridTempl_FloorContainer?.gridTemplatesDict.Count == 4));
            var container = mgr.spaceFloorContainerDict["sp-9"];
            Assert.Same(container, mgr.currGridTempl_FloorContainer);
            var cells = container.gridTemplatesDict;
            Assert.Equal(new[] { "2.5×2.5", "2.5×7.5", "7.5×2.5", "7.5×7.5" }, cells.Keys.OrderBy(k => k));   // whole 5 m cells only
            Assert.All(cells.Values, c => Assert.Same(container.gridTemplContainer, c.transform.parent));
            Assert.Equal(new Vector3(7.5f, 0, 2.5f), cells["7.5×2.5"].transform.localPosition);

            var corner = cells["7.5×7.5"].GetComponent<GridTemplate>();
            corner.CreateFloorMatAndModel(CreateFloorModelType.Press);
            Assert.True(Frames.TickUntil(() => corner.floorModelObj != null));
            corner.CreateFloorMatAndModel(CreateFloorModelType.Press);   // held over the same cell: no second floor
            Frames.TickUntil(() => false, 100);
            var laid = Assert.Single(container.floorModelsList);
            Assert.Same(container.gridFloorContainer, laid.transform.parent);
            Assert.Equal(("Wood", "7.5×7.5"), (laid.GetComponent<FloorCtrl>().mapsName, laid.GetComponent<FloorCtrl>().gridName));

            floorRoot.PlaneCornersList[1].localPosition = new Vector3(6, 0, 0);   // the space shrinks: cells past the edge go, with their floors
            Assert.True(Frames.TickUntil(() => container.gridTemplatesDict.Count == 1 && laid == null));
            Assert.Equal("2.5×2.5", container.gridTemplatesDict.Keys.Single());
            Assert.Empty(container.floorModelsList);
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
            var prefab = Prefab<UISetSpaceInfo>("UISetSpaceInfo", "uIArtPictContent", "uIArtVideoContent", "uIYoutubeVideoContent", "objectInfo",
                "spotLightInfo", "pointLightInfo", "eBookListContent", "PhotoBoothContent");
            string[] parts = { "ArtInfo", "ObjectInfo", "SpotLightInfo", "PointLightInfo", "AIRoleInfo" };
            prefab.objectPars = parts.Select(n => { var p = new GameObject(n); p.transform.SetParent(prefab.transform, false); return p; }).ToArray();

            var panel = Open<UISetSpaceInfo>(UIType.UISetSpaceInfo, type, Make("Selected"));   // as EditorSpaceMgr opens it on a click

            Assert.Equal(shown == null ? new string[0] : new[] { shown }, panel.objectPars.Where(p => p.activeSelf).Select(p => p.name));
            Assert.Same(panel.transform, panel.objectPars[0].transform.parent);
        }

        const string StuffList = """
            {"status":200,"message":"ok","timestamp":1,"data":[
             {"id":"m1","name":"Chair","fileName":"chair.fbx","fileType":"Model3D_Stuff","fileSize":10,"description":"oak"},
             {"id":"m2","name":"Sofa","fileName":"sofa.fbx","fileType":"Model3D_Furniture","fileSize":20},
             {"id":"m3","name":"Lamp","fileName":"lamp.fbx","fileType":"Model3D_Stuff","fileSize":30}]}
            """;

        // The object window opened on its Stuff tab: type tabs, the tab's scroll content (its first item adds a model), the page bar.
        (Transform List, ListHelper_CreateSpace PageBar) OpenStuffLibrary(Func<string> list)
        {
            server = new LocalServer(path => path switch
            {
                "/api/v1/game/editor/material" => (200, list()),
                "/api/v1/game/editor/material/download" => (200, "thumbnail"),
                _ => (404, "")
            });
            Prefab<ObjectItem>("ObjectItem", "player", "mirrorPlayer", "obj", "abPrefab").imgObjectIcon.gameObject.AddComponent<Button>();
            var module = Prefab<UIObjectModule>("UIObjectModule", "uIObjectPictContent", "eBookListContent", "baseMapsContent", "currThreeDLibraryContent");
            module.objectTypeToggles = new[] { "Pictures", "Stuff" }.Select(n => { var t = new GameObject(n).AddComponent<Toggle>(); t.transform.SetParent(module.transform, false); return t; }).ToArray();
            var content = new GameObject("Content");
            content.transform.SetParent(new GameObject("Viewport").transform, false);
            content.transform.parent.SetParent(new GameObject("StuffScroll").transform, false);
            content.transform.parent.parent.SetParent(module.transform, false);
            new GameObject("AddModel").transform.SetParent(content.transform, false);
            content.AddComponent<RectTransform>();
            content.AddComponent<ObjectContent>().objectType = ObjectType.Stuff;
            module.objectContentObjs = new[] { content };
            var helper = new GameObject("PageBar").AddComponent<ListHelper_CreateSpace>();
            helper.transform.SetParent(module.transform, false);
            TestFramework.Fill(helper);
            helper.refreshPanel.SetActive(false);

            var stuff = Open<UIObjectModule>(UIType.UIObjectModule).objectContentObjs[0].transform;
            return (stuff, stuff.parent.parent.parent.GetComponentInChildren<ListHelper_CreateSpace>());
        }

        [Fact]
        public void TheStuffLibraryListsTheUsersUploadedStuffModelsWithTheirThumbnails()
        {
            var (list, pageBar) = OpenStuffLibrary(() => StuffList);

            Assert.True(Frames.TickUntil(() => pageBar.textPageInfo.text == "1/1"));
            var items = list.GetComponentsInChildren<ObjectItem>();
            Assert.Equal(new[] { ("m1", "chair.fbx", "oak"), ("m3", "lamp.fbx", null) }, items.Select(i => (i.fileId, i.txtFileName.text, i.describe)));   // Stuff only
            Assert.All(items, i => Assert.Equal(ObjectType.Stuff, i.objectType));
            Assert.Equal("AddModel", list.GetChild(0).name);
            string cache = ConstDef.DownloadTempFilePath + "/UserCahceData/t-edit/Model3D_Stuff";
            Assert.Equal("thumbnail", File.ReadAllText(cache + "/chair.png"));   // kept for the next opening
            Assert.Equal(new[] { "id=m1&thumbnail=True", "id=m3&thumbnail=True" }, server.Requests.Skip(1).Select(r => r.Url[r.Url.IndexOf("id=")..]));
            Assert.False(pageBar.refreshPanel.activeSelf);
        }

        [Fact]
        public void AStuffLibraryThatFailsToLoadOffersARefreshThatLoadsItAgain()
        {
            string answer = """{"status":1004,"message":"session expired"}""";
            var (list, pageBar) = OpenStuffLibrary(() => answer);

            Assert.True(Frames.TickUntil(() => pageBar.refreshPanel.activeSelf));
            Assert.Empty(list.GetComponentsInChildren<ObjectItem>());
            Assert.False(pageBar.btnNextPage.interactable || pageBar.btnLastPage.interactable);

            answer = StuffList;
            pageBar.btnRefresh.onClick.Invoke();
            Assert.True(Frames.TickUntil(() => list.GetComponentsInChildren<ObjectItem>().Length == 2));
            Assert.False(pageBar.refreshPanel.activeSelf);
        }
    }
}
