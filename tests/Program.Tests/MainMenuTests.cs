using System;
using System.Linq;
using MS;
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

    // A loading that Init makes a first one (entering a space or a room: the player loading) only restarts its timer
    // when it runs past MaxLoadingTime; once it has closed, a later loading that runs past it tells of the network and
    // closes.
    [Fact]
    public void ALoadingAfterAFirstOneThatTimedOutTimesOut()
    {
        SignIn();
        Assert.True(Frames.TickUntil(() => !(UIMgr.Ins.GetUI<UILoading>() is UILoading l && l.IsOpen) && !LocalData.isLoading, 60000));
        var player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        player.CmdSetLoadingBool(true);
        UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
        var loading = UIMgr.Ins.GetUI<UILoading>();
        loading.Init();
        EngineLoop.Run(700, 0.1f);
        Assert.True(loading.IsOpen);
        UIMgr.Ins.Close(UIType.UILoading);
        EngineLoop.Run(60);

        UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
        EngineLoop.Run(610, 0.1f);

        Assert.False(loading.IsOpen);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip?.StartsWith("Due to unstable network") == true));
    }
}
