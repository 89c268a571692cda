using System;
using System.Text.Json.Nodes;
using CesiumForUnity;
using MS;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

// The jobs that wait on the engine's steps, on the map as the player gets there (GameSession: the seeded account signed
// in, the map scene's objects, the local player the host spawns): the render step (the current camera, renderers coming
// into view, the spaces around the player), the physics step (the wise man's trigger) and MP3 audio downloads.
public class EngineStepTests : IDisposable
{
    readonly GameSession session = new GameSession();

    public EngineStepTests()
    {
        try { session.EnterMap(); }
        catch { session.Dispose(); throw; }
    }

    public void Dispose() => session.Dispose();

    // The cameras render after LateUpdate, so MirrorPlayer's Update finds Camera.current and goes on past it: CheckInput
    // gives the local player control (nothing is being typed).
    [Fact]
    public void TheCamerasRenderSoTheLocalPlayersUpdateGoesOnToItsInputCheck()
    {
        var mirror = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        EngineLoop.Tick();
        Assert.NotNull(Camera.current);
        Assert.True(mirror.canControl);
        Assert.Same(Camera.current.transform, mirror.theCam);
    }

    // A deployed space near the player has its detection cube. While the dynamic camera is over 10 km away GameMgr's 5 s
    // check hides the space and the cube's renderer; back near the space, the check turns the renderer on again, and the
    // cube's OnBecameVisible (a camera renders it) shows the space.
    [Fact]
    public void ASpaceHiddenWhileTheCameraWasFarIsShownWhenItsCubeComesIntoView()
    {
        Assert.True(Frames.TickUntil(() => GameObject.Find("CamViewDetectCube") is GameObject c && c.GetComponent<CamViewDetectCube>().mirrorPlayer != null, 20000));
        var cube = GameObject.Find("CamViewDetectCube").GetComponent<CamViewDetectCube>();
        Assert.Equal("00003-Gallery", cube.targetObj.name);
        var camera = Camera.main.GetComponent<CesiumGlobeAnchor>();
        double3 here = camera.longitudeLatitudeHeight;

        camera.longitudeLatitudeHeight = new double3(here.x + 1, here.y, here.z);   // about 100 km east
        Assert.True(EngineLoop.RunUntil(() => !cube.GetComponent<Renderer>().enabled, 400));
        Assert.False(cube.targetObj.activeSelf);

        camera.longitudeLatitudeHeight = here;
        Assert.True(EngineLoop.RunUntil(() => cube.targetObj.activeSelf, 400));
        Assert.True(cube.isInCamView);
    }

    // A space deployed near the player after the seeded ones were built: the next search lists them with it, the new one
    // is built and the market, still around and in view, stays shown.
    [Fact]
    public void ASpaceDeployedNearbyLeavesTheSpacesAroundShown()
    {
        GameObject market = null, added = null;
        Assert.True(Frames.TickUntil(() => LocalData.allAroundSpacesDict.TryGetValue("020020", out market) && market != null, 30000));
        var detail = new JsonObject { ["ownerName"] = "Player One", ["templateID"] = "00003", ["templateName"] = "Gallery", ["spaceName"] = "Corner Room" };
        string spaceId = GameCodeMendTests.SaveSpace((GameStart.CurrentUserId, GameStart.SessionId), detail,
            new JsonObject { ["status"] = "2", ["posX"] = "121.5645", ["posY"] = "25.0365", ["posZ"] = "0" });
        try
        {
            Assert.True(Frames.TickUntil(() => LocalData.allAroundSpacesDict.TryGetValue(spaceId, out added) && added != null, 30000));
            Assert.True(market.activeSelf);
        }
        finally { GameCodeMendTests.DeleteSpace((GameStart.CurrentUserId, GameStart.SessionId), spaceId); }
    }

    // After the landing at a hunt city PlayerMapsMgr loads the wise man, whose probe sets him on the ground; the player
    // standing on him is inside his first sphere (a trigger on his kinematic body): NetPlayerControl's OnTriggerEnter opens
    // UIAnswerQuestion.
    [Fact]
    public void ThePlayerStandingOnTheWiseManGetsHisQuestions()
    {
        var player = PlayerRolesMaster.Ins.localPlayer;
        (LocalData.currLocationAddress, LocalData.isLookForNPC_WiseMan) = ("Athens Greece", true);
        TreasureMgr.Ins.LoadOldMan();
        Assert.True(Frames.TickUntil(() => GameObject.Find("OldMan") is GameObject man && !man.GetComponent<SetBornPos>().isStartSetPos, 20000));
        var oldMan = GameObject.Find("OldMan");

        player.position = oldMan.transform.position + Vector3.up * 1.5f;
        Assert.True(EngineLoop.RunUntil(() => UIMgr.Ins.GetUI<UIAnswerQuestion>() is UIAnswerQuestion quiz && quiz.IsOpen, 60));
    }

    // The space's radio reads the seeded space's station (the stand-in's, ten seconds of MP3) into a clip: the MPEG audio
    // is decoded, so the clip lasts as long as the station's sound and plays.
    [Fact]
    public void TheSpaceRadioPlaysAClipAsLongAsTheStation()
    {
        UIMgr.Ins.Open2DUI(UIType.UIPlaySpaceRadio, "020001");   // entering the space opens it
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UIPlaySpaceRadio>() is UIPlaySpaceRadio r && !string.IsNullOrEmpty(r.currRadioUrl)));
        var radio = UIMgr.Ins.GetUI<UIPlaySpaceRadio>();
        radio.btnRadioSwitch.onClick.Invoke();
        Assert.True(Frames.TickUntil(() => radio.music.clip != null && radio.music.isPlaying));
        Assert.Equal(382 * 1152 / 44100f, radio.music.clip.length, 2);   // 382 frames of 1152 samples at 44.1 kHz
    }
}
