using System;
using System.Linq;
using MS;
using Newtonsoft.Json.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The main menu UIMain as a login opens it (the shipped prefab data), its buttons and panels, against the game-server
// stand-in (see LoginScene in AccountTests.cs).
public class MainMenuTests : IDisposable
{
    readonly LoginScene login = new LoginScene();

    public void Dispose() => login.Dispose();

    UIMain SignIn(string email = "player@example.com", string password = "player-pass")
    {
        login.PlatformLogin(email, password);
        return login.Menu();
    }

    static UIBase Open(UIType type) => Object.FindObjectsOfType<UIBase>().FirstOrDefault(p => p.Type == type && p.IsOpen);

    // The menu's buttons open their panels (dancing needs the map's player, chat the map's UIChat, the shopping cart the
    // shop's country list).
    [Theory]
    [InlineData("btnSearchSpace", UIType.UISearchSpace)]
    [InlineData("btnSpaces", UIType.UIMySpaces)]
    [InlineData("GlobalObjectsListBtn", UIType.UIMyObjectsInWorld)]
    [InlineData("btnSettings", UIType.UISettings)]
    [InlineData("btnPlayGames", UIType.UIJoinOrCreateGame)]
    [InlineData("btnSelectVehicle", UIType.UISelectVehicle)]
    [InlineData("btnHome", UIType.UIQuitGame)]
    public void MenuButtonOpensItsPanel(string button, UIType panel)
    {
        var menu = SignIn();
        LoginScene.Click(menu.transform.Find(button));

        Assert.True(Frames.TickUntil(() => Open(panel) != null));
    }

    // UIMain's grade poll shows the stand-in's grade: its name and its icon.
    [Fact]
    public void GradePollShowsTheGrade()
    {
        var grade = SignIn().btnGrade.GetComponent<PlayerGrade>();

        Assert.True(Frames.TickUntil(() => grade.txtGradeName.text != ""));
        Assert.Equal(GameStart.grade, grade.txtGradeName.text);
        Assert.Equal(GameStart.grade, grade.imgGradeIcon.sprite.name);
    }

    // Settings: the player's music list from the stand-in; a track chosen is downloaded, played and kept.
    [Fact]
    public void SettingsPlayAndKeepAChosenTrack()
    {
        LoginScene.Click(SignIn().btnSettings);
        Assert.True(Frames.TickUntil(() => Open(UIType.UISettings) is UISettings s && s.bGMItemsList.Count > 0));
        var item = UIMgr.Ins.GetUI<UISettings>().bGMItemsList[0];
        Assert.NotEqual("", item.txtMusicName.text);

        LoginScene.Click(item.togglePlay);

        Assert.True(Frames.TickUntil(() => AudioMgr.Ins.sourceBGM.clip != null && AudioMgr.Ins.sourceBGM.isPlaying));
        Assert.Equal(item.musicId + "_" + item.musicExtensions, PlayerPrefs.GetString(LocalData.currCustomBGMInfoPre));
    }

    // Home opens the quit dialog (as UIPlayGame does, with the game's name); cancelling leaves the menu.
    [Fact]
    public void HomeOpensTheQuitDialog()
    {
        var menu = SignIn();
        LoginScene.Click(menu.btnHome);
        Assert.True(Frames.TickUntil(() => Open(UIType.UIQuitGame) != null));
        var quit = UIMgr.Ins.GetUI<UIQuitGame>();
        Assert.Equal("Are you sure you want to stop <color=cyan></color> game?", quit.txtContent.text);

        LoginScene.Click(quit.btnCancel);

        Assert.False(quit.IsOpen);
        Assert.True(menu.IsOpen);
    }

    // After the first loading has closed, a later one that runs past MaxLoadingTime (config.txt) tells of the network
    // and closes.
    [Fact]
    public void LoadingTimesOut()
    {
        UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
        Assert.True(Frames.TickUntil(() => Open(UIType.UILoading) != null));
        UIMgr.Ins.Close(UIType.UILoading);
        EngineLoop.Run(60);
        UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
        EngineLoop.Run(2);
        var loading = UIMgr.Ins.GetUI<UILoading>();
        Assert.True(loading.IsOpen);

        EngineLoop.Run(590, 0.1f);
        Assert.True(loading.IsOpen);
        EngineLoop.Run(20, 0.1f);

        Assert.False(loading.IsOpen);
        // The tip's asset loads over frames.
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip?.StartsWith("Due to unstable network") == true));
    }

    // An admin in edit mode opens UISaveEditMap: tiles removed with a right double click (CesiumBoxExcluder) are saved
    // to /api/v1/game/tile when the panel's save is clicked, and closing leaves the removing mode.
    [Fact]
    public void EditMapSavesTheRemovedTiles()
    {
        var menu = SignIn("admin@example.com", "admin-pass");
        LoginScene.Click(menu.SwitchPlayModeBtn);
        Assert.True(menu.btnEditMap.gameObject.activeSelf);
        LoginScene.Click(menu.btnEditMap);
        Assert.True(Frames.TickUntil(() => Open(UIType.UISaveEditMap) != null));
        Assert.True(ConstDef.IsDestroyMode);

        // The map scene's objects: the camera, the tileset with its excluder and a tile, the player's coordinates.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        new GameObject("Cesium3DTileset").AddComponent<CesiumBoxExcluder>();
        var tile = new GameObject("https://tile.googleapis.com/v1/3dtiles/datasets/CgA/files/UlRPVEYu.glb?session=s1");
        var mesh = new GameObject("mesh");
        mesh.transform.SetParent(tile.transform);
        mesh.transform.position = new Vector3(0, 0, 10);
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<BoxCollider>();
        var coordinates = new GameObject("PlayerCoordinates");
        coordinates.SetActive(false);
        PlayerCoordinates.Ins = coordinates.AddComponent<PlayerCoordinates>();   // as its Start sets it
        PlayerCoordinates.Ins.CurrentCoordinates = new double3(2.5, 48.5, 100);
        Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 2f));
        for (int i = 0; i < 2; i++)
        {
            Input.Press(KeyCode.Mouse1);
            EngineLoop.Tick();
            Input.Release(KeyCode.Mouse1);
            EngineLoop.Tick();
        }
        Assert.False(mesh.GetComponent<MeshRenderer>().enabled);

        using var server = new LocalServer("{\"status\":200,\"message\":\"success\"}");
        LoginScene.Click(UIMgr.Ins.GetUI<UISaveEditMap>().btnSave);

        Assert.True(Frames.TickUntil(() => !UIMgr.Ins.GetUI<UISaveEditMap>().IsOpen));
        var (method, url, body) = server.Requests.Single();
        Assert.Equal("POST", method);
        Assert.StartsWith("/api/v1/game/tile?userId=10002&sessionId=", url);
        Assert.Equal(new JObject { ["tileName"] = "CgA/files/UlRPVEYu.glb", ["lng"] = "2.5", ["lat"] = "48.5" }.ToString(), JObject.Parse(body)["entities"].Single().ToString());
        Assert.Empty(MathCalc.TempRemovedTiles);
        Assert.False(ConstDef.IsDestroyMode);
        PlayerCoordinates.Ins = null;
    }
}
