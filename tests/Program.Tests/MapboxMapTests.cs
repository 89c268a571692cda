using System;
using System.Collections.Generic;
using System.Linq;
using Mapbox.Unity.Map;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game as the WebGL player runs it (PROGRAM_PLATFORM=WebGLPlayer): the Login scene's CalriniaMetaMaskManager turns
// the Mapbox map on, the seeded account signs in and the login loads "PlayerMapsMapBox" (its builder), whose AbstractMap
// lays out its tiles round the player's place and builds the water of the game-server stand-in's vector tiles.
public class MapboxMapTests : IDisposable
{
    readonly string platform = Environment.GetEnvironmentVariable("PROGRAM_PLATFORM");
    readonly GameSession session;
    readonly UIMgr ui;
    readonly Transform player;
    readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

    public MapboxMapTests()
    {
        Environment.SetEnvironmentVariable("PROGRAM_PLATFORM", "WebGLPlayer");
        session = new GameSession();
        try
        {
            session.EnterMap();
            EngineLoop.Run(60);   // the landing's last turn of the camera ends
        }
        catch { Dispose(); throw; }
        Assert.Equal("PlayerMapsMapBox", SceneManager.GetActiveScene().name);
        ui = UIMgr.Ins;
        player = PlayerRolesMaster.Ins.localPlayer;
    }

    public void Dispose()
    {
        Hold();
        session.Dispose();
        Environment.SetEnvironmentVariable("PROGRAM_PLATFORM", platform);
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    T Panel<T>(int ms = 10000) where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => ui.GetUI<T>() is T p && p.IsOpen, ms), typeof(T).Name + " is not open");
        return ui.GetUI<T>();
    }

    // Holds these keys from the next frame on and lets the others go.
    void Hold(params KeyCode[] keys)
    {
        foreach (var k in held.Except(keys).ToList()) { Input.Release(k); held.Remove(k); }
        foreach (var k in keys) if (held.Add(k)) Input.Press(k);
    }

    // The walker (under water LocalData.currPlayer) runs (Left Shift) with W/S and A/D, as the camera faces, until at the
    // spot or done().
    void WalkTo(Func<Vector3> to, Func<bool> done, int frames = 12000, Transform walker = null)
    {
        for (int frame = 0; frame < frames && !done(); frame++)
        {
            Vector3 d = to() - (walker ?? player).position, f = Camera.main.transform.forward, r = Camera.main.transform.right;
            float ahead = d.x * f.x + d.z * f.z, right = d.x * r.x + d.z * r.z;
            var keys = new List<KeyCode> { KeyCode.LeftShift };
            if (Math.Abs(ahead) > 0.3f) keys.Add(ahead > 0 ? KeyCode.W : KeyCode.S);
            if (Math.Abs(right) > 0.3f) keys.Add(right > 0 ? KeyCode.D : KeyCode.A);
            Hold(keys.ToArray());
            EngineLoop.Tick();
        }
        Hold();
        EngineLoop.Run(3);
    }

    // North of the player's place the stand-in's tiles hold a harbour basin: walking north onto it, the player touches the
    // water the map built (the vector tile's "water" polygon, carrying WaterMesh: layer 4, tag "Water") and
    // UIEnterWaterArea opens; its confirm loads "UnderWater", and UILeaveWaterArea (Tab) brings the player back to the
    // Mapbox map.
    [Fact]
    public void WalkingOntoTheMapsWaterOffersTheUnderwaterArea()
    {
        Click(ui.GetUI<UIMain>().btnRun);   // on foot
        Assert.True(Frames.TickUntil(() => AbstractMap.Instance.MapVisualizer.State == ModuleState.Finished));
        var water = AbstractMap.Instance.GetComponentsInChildren<WaterMesh>().Single().gameObject;
        Assert.Equal(("Water", 4), (water.tag, water.layer));
        Assert.False(ui.GetUI<UIEnterWaterArea>() is UIEnterWaterArea p && p.IsOpen);
        WalkTo(() => player.position + Vector3.forward * 10f, () => ui.GetUI<UIEnterWaterArea>() is UIEnterWaterArea p && p.IsOpen, 3000);
        var lake = water.GetComponent<Collider>().bounds;
        lake.Expand(2f);   // the player's body reaches it
        Assert.True(lake.Contains(new Vector3(player.position.x, lake.center.y, player.position.z)));

        NetData.tipTreasureBoxData = new TipTreasureBoxData();
        Click(Panel<UIEnterWaterArea>().btnConfirm);
        EngineLoop.Tick();
        Assert.Equal(("UnderWater", "WATER"), (SceneManager.GetActiveScene().name, LocalData.currSceneName));
        Assert.True(Frames.TickUntil(() => NetData.tipTreasureBoxData.data.scenePoint.scene == "WATER"));   // UnderWaterMgr asks for the sea's chest
        GameSession.Key(KeyCode.Tab);
        Click(Panel<UILeaveWaterArea>().btnConfirm);
        EngineLoop.Tick();
        Assert.Equal(("PlayerMapsMapBox", "GROUND"), (SceneManager.GetActiveScene().name, LocalData.currSceneName));
    }

    // The walker runs north into the water, takes UIEnterWaterArea's confirm and waits for the sea's chest set down.
    Transform EnterTheWater()
    {
        Click(ui.GetUI<UIMain>().btnRun);
        WalkTo(() => player.position + Vector3.forward * 10f, () => ui.GetUI<UIEnterWaterArea>() is UIEnterWaterArea p && p.IsOpen, 3000);
        Click(Panel<UIEnterWaterArea>().btnConfirm);
        Assert.True(Frames.TickUntil(() => NetData.serverTreasureBoxObj != null && !NetData.serverTreasureBoxObj.GetComponent<SetBornPos>().isStartSetPos, 20000));
        return NetData.serverTreasureBoxObj.transform;
    }

    // Under water PlayerRolesMaster sets the area up once the walker's skin is loaded: the stand-in's chest (its scenePoint
    // x 40, y -30, the sea's x and z) set down on the sea floor, the loading screen closed, UIMain shown (over UIEditorSpace,
    // which its start opens outside the map scenes) with the tip how to leave.
    [Fact]
    public void EnteringTheWaterPlacesItsChestAndClosesTheLoadingScreen()
    {
        EnterTheWater();
        EngineLoop.Run(60);   // past the 0.5 s fade of a panel that loses the focus
        Assert.Equal(new Vector3(40f, 0f, -30f), NetData.serverTreasureBoxObj.transform.position);
        Assert.False(ui.GetUI<UILoading>().IsOpen);
        Assert.True(ui.GetUI<UIMain>().IsOpen && ui.GetUI<UIMain>().gameObject.activeInHierarchy);
        Assert.Equal("Press the Tab key to leave the water area.", Panel<UIStaticTip2D>().textTip.text);
    }

    // UISelectTool's key opens the sea's chest where it stands on the sea floor (top 0), the camera that flies to it above it.
    [Fact]
    public void AChestStaysOnTheFloorWhenItsKeyIsUsed()
    {
        var box = EnterTheWater();
        TreasureMgr.Ins.AddPlayerKeysNumber();
        Assert.True(Frames.TickUntil(() => ui.GetUI<UIMain>().txtKeysNum.text is string k && k != "" && k != "0"));
        WalkTo(() => box.position, () => ui.GetUI<UISelectTool>() is UISelectTool p && p.IsOpen, 12000, LocalData.currPlayer.transform);
        Click(Panel<UISelectTool>().btnKey);
        bool Above() => box.position.y > -0.01f && Camera.main.transform.position.y > 0f;
        Assert.True(Frames.TickUntil(() => !Above() || ui.GetUI<UIStaticTip2D>().textTip.text.StartsWith("Congratulations"), 30000));
        Assert.True(Above());
    }

    // The hinted chest (the shipped TreasureBoxItem) is placed through the scene's own map: TipTreasureBox projects the
    // hint's place with AbstractMap's centre and scale, in New York 200 units from the player, and its probe sets it on the
    // map's ground (a tile), with its five coins round it. Walked up to with a key (one the stand-in counts), UISelectTool's
    // key opens it: the stand-in gives its treasure (3 gold bars) to the bag, which UIMain's bag button lists, and
    // UIJoinTreaHuntGame offers the next hunt, for which the stand-in hides a new chest. The tip that tells the find
    // (UIStaticTip2D, a pop-up) leaves UIMain and its distance hint shown.
    [Fact]
    public void AChestOpenedWithAKeyGivesTheServersTreasureAndOffersTheNextHunt()
    {
        Click(ui.GetUI<UIMain>().btnRun);   // on foot
        LocalData.currLocationAddress = "New York America";
        TreasureMgr.Ins.AddPlayerKeysNumber();   // the wise man's key
        NetData.tipTreasureBoxData = new TipTreasureBoxData();
        TreasureMgr.Ins.GetTreasureInfo();
        Assert.True(Frames.TickUntil(() => ui.GetUI<UIMain>().txtKeysNum.text is string k && k != "" && k != "0"));
        Assert.True(Frames.TickUntil(() => NetData.tipTreasureBoxData.data.summaryId?.StartsWith("hunt-") == true));
        string summaryId = NetData.tipTreasureBoxData.data.summaryId;

        TreasureMgr.Ins.SetTreasureModelsByTip(NetData.tipTreasureBoxData.data);   // PlayerMapsMgr.StartCreateTreasBox's call
        Assert.True(Frames.TickUntil(() => NetData.serverTreasureBoxObj != null));
        var box = NetData.serverTreasureBoxObj;
        Assert.True(Frames.TickUntil(() => !box.GetComponent<SetBornPos>().isStartSetPos, 20000));
        Assert.InRange(Vector3.Distance(Flat(box.transform.position), Flat(player.position)), 190f, 210f);
        var tile = AbstractMap.Instance.GetComponentsInChildren<Mapbox.Unity.MeshGeneration.Data.UnityTile>()
            .Single(t => t.GetComponent<Collider>().bounds.Contains(box.transform.position - Vector3.up * 0.5f)).GetComponent<Collider>();
        Assert.Equal(tile.bounds.max.y, box.transform.position.y, 3);   // on the map's tile
        Assert.True(Frames.TickUntil(() => TreasureMgr.Ins.coinsParObj.GetComponentsInChildren<CoinItem>().Length == 5));

        WalkTo(() => box.transform.position, () => ui.GetUI<UISelectTool>() is UISelectTool p && p.IsOpen);
        Click(Panel<UISelectTool>().btnKey);
        Assert.True(Frames.TickUntil(() => NetData.treasure.treasureName == "gold", 20000));
        Assert.Equal((3, 1), (NetData.treasure.treasureNumber, NetData.treasure.type));
        Assert.Equal("Congratulations on finding 3 gold bars!", Panel<UIStaticTip2D>().textTip.text);
        EngineLoop.Run(60);   // past the 0.5 s fade of a panel that loses the focus
        Assert.True(ui.GetUI<UIMain>().treasDistHintObj.activeInHierarchy);
        Assert.True(Frames.TickUntil(() => ui.GetUI<UIJoinTreaHuntGame>() is UIJoinTreaHuntGame join && join.IsOpen, 40000));
        Assert.Null(NetData.serverTreasureBoxObj);
        NetData.tipTreasureBoxData = new TipTreasureBoxData();
        TreasureMgr.Ins.GetTreasureInfo();
        Assert.True(Frames.TickUntil(() => NetData.tipTreasureBoxData.data.summaryId?.StartsWith("hunt-") == true));
        Assert.NotEqual(summaryId, NetData.tipTreasureBoxData.data.summaryId);

        Click(ui.GetUI<UIMain>().TreasureListBtn);
        var bag = Panel<TreasureListPanel>();
        Assert.True(Frames.TickUntil(() => bag.TreasureListContainer.GetComponentsInChildren<TreasureListItem>().Any(i => i.treatureIcon.sprite == bag.gold_Sprite)));
    }

    // After the login the player hovers 100 m over the map's start place, in no space: the seeded gallery there, placed on
    // the map's ground, shows its panel and stays past GameMgr's 5 s distance checks. The panel's Enter button puts the
    // player in it on foot (its trigger enters the space), Exit takes it out.
    [Fact]
    public void ASpacesEnterButtonPutsThePlayerInItAndExitTakesItOut()
    {
        GameObject gallery = null;
        Assert.True(Frames.TickUntil(() => LocalData.allAroundSpacesDict.TryGetValue("020001", out gallery) && gallery != null
            && gallery.GetComponent<SpaceTemplate>().spaceLikesAndViews != null, 20000));
        EngineLoop.Run(660);   // two checks
        Assert.True(gallery != null);
        var mirror = player.GetComponent<MirrorPlayer>();
        var panel = gallery.GetComponent<SpaceTemplate>().spaceLikesAndViews;
        Assert.False(mirror.isEnterSpace);
        Assert.Equal(Vector3.one, panel.rectTf.localScale);
        Assert.InRange(player.position.y - gallery.transform.position.y, 95f, 105f);

        Click(panel.btnEnterOrExitSpace);
        EngineLoop.Run(3);
        Assert.True(mirror.isEnterSpace && mirror.currentRunPlayer.activeSelf);
        Assert.Same(gallery, LocalData.currEnterSpaceObj);
        Click(panel.btnEnterOrExitSpace);
        EngineLoop.Run(3);
        Assert.False(mirror.isEnterSpace);
    }

    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
}
