using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Host mode as the program runs it: the player signed in and on the map (GameSession, GameplayTests.cs), the local player
// the host spawned from the shipped prefab, the panels and cars of the shipped prefab data.
public class HostModeTests : IDisposable
{
    readonly GameSession session = new GameSession();
    readonly MirrorPlayer player;

    public HostModeTests()
    {
        try { session.EnterMap(); }
        catch { session.Dispose(); throw; }
        player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
    }

    public void Dispose() => session.Dispose();

    static T Panel<T>() where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T p && p.IsOpen), typeof(T).Name + " is not open");
        return UIMgr.Ins.GetUI<T>();
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    // W or S held (Left Shift too: the game's faster walk) for the seconds given, as the start program's `hold` keeps them.
    static void Walk(KeyCode key, float seconds)
    {
        Input.Press(KeyCode.LeftShift);
        Input.Press(key);
        EngineLoop.Run((int)(seconds * 60));
        Input.Release(key);
        Input.Release(KeyCode.LeftShift);
        EngineLoop.Run(30);
    }

    // A car delivered (UIMain's car button, Sports Car, confirm) away from the seeded gallery, which stands 12 m over the
    // start place, is set down on the ground a few metres from the walker, out of the vehicle changer's reach (3 m);
    // walked up to, CarMgr shows "Press V to enter the vehicle." over it (a 3D tip: UIMain stays), V gets the walker in, and
    // W drives it.
    [Fact]
    public void WalkingUpToADeliveredCarOffersItAndVEntersIt()
    {
        GameSession.Key(KeyCode.G);
        Assert.True(Frames.TickUntil(() => player.currPlayerState == "Run" && player.isCanCtrlUser));
        Walk(KeyCode.W, 20);
        Click(Panel<UIMain>().btnCar);
        var select = Panel<UISelectCar>();
        select.carsToggles.First(t => t.name == "Car_Sports Car").isOn = true;
        Click(select.btnConfirm);
        Assert.True(Frames.TickUntil(() => CarMgr.Ins.transform.Find("Sports Car") is Transform c && !c.GetComponent<SetBornPos>().isStartSetPos, 20000));
        Transform car = CarMgr.Ins.transform.Find("Sports Car");
        EngineLoop.Run(60);
        Assert.Null(UIMgr.Ins.GetUI<UIStaticTip3D>());   // out of reach where it was set down

        Walk(car.position.z < player.transform.position.z ? KeyCode.S : KeyCode.W, 2);
        var tip = Panel<UIStaticTip3D>();
        Assert.Equal("Press V to enter the vehicle.", tip.textTip.text);
        Assert.True(UIMgr.Ins.GetUI<UIMain>().IsOpen);
        GameSession.Key(KeyCode.V);

        Assert.False(player.currentRunPlayer.activeSelf);
        Assert.True(Frames.TickUntil(() => !tip.IsOpen));
        Vector3 parked = car.position;
        Input.Press(KeyCode.W);   // the walker in it drives it: 5 m/s² along its forward
        EngineLoop.Run(60);
        Input.Release(KeyCode.W);
        Assert.InRange(Vector3.Dot(car.position - parked, car.forward), 2.5f, 2.8f);
    }

    // `quit` (Application.Quit) stops the host: MyNetworkManager.OnServerDisconnect frees the player's name and
    // MyNetworkServer tells the space server that the signed-in player left.
    [Fact]
    public void QuittingStopsTheHostFreesTheNameAndReportsTheLeave()
    {
        string[] places = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };   // PlayerCoordinates saves the place on quit
        string[] saved = places.Select(key => PlayerPrefs.GetString(key)).ToArray();
        var log = new List<string>();
        Application.LogCallback listen = (message, stack, type) => log.Add(message);
        Application.logMessageReceived += listen;
        try
        {
            Application.Quit();
            Assert.False(NetworkServer.active || NetworkClient.active);
            Assert.Empty(ChatAuthenticator.playerNamesAndSkinCodes);
            Assert.Contains($"(Server) PlayerLeftSpace:https://www.game-space.example/api/v1/game/editor/space/left?userId=10001&sessionId={GameStart.SessionId}", log);
            Assert.True(Frames.TickUntil(() => log.Contains("(Server) Player left space success!")));
        }
        finally
        {
            Application.logMessageReceived -= listen;
            typeof(Application).GetProperty("QuitRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            Application.isPlaying = true;
            for (int i = 0; i < places.Length; i++) PlayerPrefs.SetString(places[i], saved[i]);
        }
    }
}
