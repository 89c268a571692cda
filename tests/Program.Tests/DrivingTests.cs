using System;
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The player's car as the program reaches it: signed in and on the map (GameSession, GameplayTests.cs), the local player
// the host spawned from the shipped prefab, UICarController and the car body of the shipped prefab data; and a car that
// UISelectCar delivers (the shipped Sports Car, NWH's vehicle).
public class DrivingTests : IDisposable
{
    readonly GameSession session = new GameSession();
    readonly MirrorPlayer player;

    public DrivingTests()
    {
        try { session.EnterMap(); }
        catch { session.Dispose(); throw; }
        player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
    }

    public void Dispose() => session.Dispose();

    static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key);
        EngineLoop.Run((int)(seconds * 60));
        Input.Release(key);
        EngineLoop.Run(1);
    }

    // The key held until done (at most 10 s of game time).
    static void HoldUntil(KeyCode key, Func<bool> done)
    {
        Input.Press(key);
        try { Assert.True(EngineLoop.RunUntil(done, 600)); }
        finally { Input.Release(key); EngineLoop.Run(1); }
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    UICarController DriveCar()
    {
        Assert.True(Frames.TickUntil(() => !player.isRotateAroundPlayer && player.isCanCtrlUser, 30000));
        GameSession.Key(KeyCode.Y);

        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UICarController>() is UICarController p && p.IsOpen));
        Assert.Equal("DriveCar", player.playerCurrState);
        Assert.True(Frames.TickUntil(() => player.rCCP_CarController != null && player.currentDriveCar.transform.Find("VisionAVTR") != null));
        // Once the camera's circle ends, the car falls from the flight's height onto the ground, where its wheels stand it.
        Assert.True(Frames.TickUntil(() => player.rCCP_CarController.canControl && Mathf.Abs(player.transform.position.y - Ground()) < 0.01f));
        return UIMgr.Ins.GetUI<UICarController>();
    }

    static float Ground() => GameObject.Find("Tile").GetComponent<Collider>().bounds.max.y;   // as streamed in at the place's height

    // Y: SwitchToDriveCar's CmdPlayDriveCarAnim sends RpcPlayDriveCarAnim, which reaches the host's own client through the
    // local connection's queue in a later update; its NullReferenceException (the car controller is not made yet) stays
    // in the message handler, so the switch finishes: UICarController opens, CmdCreateCar's RPC builds the car with its
    // controller, and the panel's keys reach that controller (2: hovering; 1: on its wheels, which hold it on the ground).
    // There W held 3 s drives it 5 m/s² along its forward, the panel showing its speed; D turns it; Space stops it.
    [Fact]
    public void YMakesThePlayersCarWhichTheHeldKeysDrive()
    {
        var panel = DriveCar();
        GameSession.Key(KeyCode.Alpha2);
        Assert.True(player.hoverThrusters.enabled);
        Assert.False(player.rCCP_CarController.canControl || player.GetComponent<PlayerVehicleController>().isRunState);
        Assert.True(panel.IsOpen);

        GameSession.Key(KeyCode.Alpha1);   // on its wheels, gravity on
        Assert.True(player.rCCP_CarController.canControl && player.rigidbody.useGravity);
        EngineLoop.Run(360);
        Transform car = player.transform;
        Assert.Equal(Ground(), car.position.y, 1);   // the wheels stand it there
        Assert.Equal("<color=cyan>0</color> KMH", panel.txtSpeed.text);

        Vector3 start = car.position;
        Hold(KeyCode.W, 3);
        Assert.Equal("<color=cyan>54</color> KMH", panel.txtSpeed.text);
        Assert.InRange(car.position.z - start.z, 22.5f, 23f);   // ½·5·3² m straight ahead (north), on the ground
        Assert.Equal(start.x, car.position.x);
        Assert.Equal(Ground(), car.position.y, 1);

        Hold(KeyCode.D, 1);
        Assert.InRange(car.eulerAngles.y, 25f, 40f);   // to the right, as the tyres' grip lets it at 50 km/h

        Hold(KeyCode.Space, 2);
        start = car.position;
        EngineLoop.Run(60);
        Assert.Equal(("<color=cyan>0</color> KMH", start), (panel.txtSpeed.text, car.position));
    }

    // H: the helicopter, whose drive animation turns the body's collider off; G: walking, with no CharacterController. Left
    // behind, the helicopter gives the collider back: the walker comes down onto the ground (or onto the gallery's floor
    // over it, when that is shown by then) and stays there.
    [Fact]
    public void AWalkerLeavingTheHelicopterStandsOnTheGround()
    {
        Assert.True(Frames.TickUntil(() => !player.isRotateAroundPlayer && player.isCanCtrlUser, 30000));
        GameSession.Key(KeyCode.H);
        Assert.True(Frames.TickUntil(() => player.playerCurrState == "DriveHelicopter"));
        GameSession.Key(KeyCode.G);
        EngineLoop.Run(600);
        float y = player.transform.position.y;
        EngineLoop.Run(120);
        Assert.Equal(y, player.transform.position.y, 1);
        Assert.True(y > Ground() - 0.1f);
    }

    // 2 hovers the car: its thrusters lift it 1 m over the ground, and W held 3 s pushes it ahead there, the panel showing
    // its speed.
    [Fact]
    public void AHoveringCarIsHeldOverTheGroundAndMovesAheadOnW()
    {
        var panel = DriveCar();
        Transform car = player.transform;
        GameSession.Key(KeyCode.Alpha2);
        EngineLoop.Run(180);
        Assert.Equal(Ground() + 1f, car.position.y, 1);

        Vector3 start = car.position;
        Hold(KeyCode.W, 3);
        Assert.Equal("<color=cyan>54</color> KMH", panel.txtSpeed.text);
        Assert.InRange(car.position.z - start.z, 35f, 40f);   // straight ahead (north)
        Assert.Equal(Ground() + 1f, car.position.y, 1);
    }

    // A car left while it hovers (2, then G: walking) and taken again (Y) comes back hovering, its body freed from the
    // switch's freeze as on its wheels: W held 2 s pushes it ahead.
    [Fact]
    public void ACarLeftWhileHoveringMovesAgainOnW()
    {
        DriveCar();
        GameSession.Key(KeyCode.Alpha2);
        EngineLoop.Run(180);
        GameSession.Key(KeyCode.G);
        Assert.True(Frames.TickUntil(() => player.currPlayerState == "Run" && player.isCanCtrlUser));
        GameSession.Key(KeyCode.Y);
        Assert.True(Frames.TickUntil(() => player.hoverThrusters.enabled && player.currentDriveCar.GetComponent<DriveCar>().bodyObj != null));

        Vector3 start = player.transform.position;
        Hold(KeyCode.W, 2);
        Assert.True(player.transform.position.z - start.z > 10f);   // straight ahead (north)
        Assert.NotEqual("<color=cyan>0</color> KMH", UIMgr.Ins.GetUI<UICarController>().txtSpeed.text);
    }

    // A delivered car (UIMain's car button, Sports Car, confirm) walked up to: V gets the walker in, and the view is the
    // car's own camera (its CameraChanger's), which goes along as W drives the car.
    [Fact]
    public void ADeliveredCarsViewGoesAlongAsItIsDriven()
    {
        // The account's place is in its Harbour Gallery (020001), whose floor is 3 m above the ground: the player's search for
        // the spaces around (every 5 s, the hovering drone's too) brings it in, shown while in view. Once it is there the
        // walker (G) comes down into the view of it, onto that floor, where the car is called.
        GameObject gallery = null;
        Assert.True(Frames.TickUntil(() => LocalData.allAroundSpacesDict.TryGetValue("020001", out gallery) && gallery != null, 30000));
        GameSession.Key(KeyCode.G);
        float floor = gallery.transform.Find("Foundation").GetComponent<Collider>().bounds.max.y;
        Assert.True(EngineLoop.RunUntil(() => player.currPlayerState == "Run" && player.isCanCtrlUser && gallery.activeInHierarchy
            && Mathf.Abs(player.transform.position.y - floor) < 0.01f, 600));
        // The walker steps back to 1 m behind the gallery's middle: from there the car, set down 2 m aside and 3 m ahead or behind
        // the walker, is not over the picture standing 5 m ahead of the middle, whose frame would hold it off its wheels.
        HoldUntil(KeyCode.S, () => player.transform.position.z < gallery.transform.position.z - 1f);
        Click(UIMgr.Ins.GetUI<UIMain>().btnCar);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UISelectCar>() is UISelectCar p && p.IsOpen, 30000));
        var select = UIMgr.Ins.GetUI<UISelectCar>();
        select.carsToggles.First(t => t.name == "Car_Sports Car").isOn = true;
        Click(select.btnConfirm);
        Transform car = null;
        Assert.True(Frames.TickUntil(() => (car = CarMgr.Ins.transform.Find("Sports Car")) != null && !car.GetComponent<SetBornPos>().isStartSetPos, 30000));
        Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(car.position.y - floor) < 0.01f, 600));   // down on its wheels
        var changer = NWH.Common.SceneManagement.CharacterVehicleChanger.Instance;
        HoldUntil(car.position.z < player.transform.position.z ? KeyCode.S : KeyCode.W, () => changer.nearVehicle);
        GameSession.Key(KeyCode.V);
        Assert.True(changer.insideVehicle);

        Transform view = Camera.main.transform;
        Vector3 seen = car.InverseTransformPoint(view.position), parked = car.position;
        Hold(KeyCode.W, 3);
        Assert.True(Vector3.Distance(car.position, parked) > 15f);   // off the gallery's floor it drops 3 m to the ground
        Assert.True(Vector3.Distance(seen, car.InverseTransformPoint(view.position)) < 0.01f);   // where it was from the car
    }

    // The hunt's wise man (the shipped OldMan, loaded as on landing at a hunt city) opens UIDirectTip. The walker (G) put
    // ahead of him, with him behind the camera and to its right, sees the tip's arrow point that way: a point behind the
    // camera projects mirrored about the screen's centre, and mirrored back it gives his direction from the view.
    [Fact]
    public void TheTipsArrowPointsToTheWiseManBehindTheCamera()
    {
        Assert.True(Frames.TickUntil(() => !player.isRotateAroundPlayer && player.isCanCtrlUser, 30000));
        GameSession.Key(KeyCode.G);
        Assert.True(Frames.TickUntil(() => player.currPlayerState == "Run" && player.isCanCtrlUser));
        (LocalData.currLocationAddress, LocalData.isLookForNPC_WiseMan) = ("Athens Greece", true);
        TreasureMgr.Ins.LoadOldMan();
        GameObject man = null;
        Assert.True(Frames.TickUntil(() => (man = GameObject.Find("OldMan")) != null && !man.GetComponent<SetBornPos>().isStartSetPos, 20000));
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIDirectTip>() is UIDirectTip t && t.IsOpen));

        Transform view = Camera.main.transform;
        Vector3 ahead = new Vector3(view.forward.x, 0, view.forward.z).normalized, right = new Vector3(view.right.x, 0, view.right.z).normalized;
        player.transform.position = man.transform.position + ahead * 20f - right * 10f;
        EngineLoop.Run(60);
        Vector3 seen = view.InverseTransformPoint(man.transform.position);
        Assert.True(seen.z < 0 && seen.x > 0);   // behind the camera, to its right
        float arrow = UIMgr.Ins.GetUI<UIDirectTip>().ImgArrow.transform.localEulerAngles.z;
        Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(seen.y, seen.x) * Mathf.Rad2Deg, arrow), -1f, 1f);
    }
}
