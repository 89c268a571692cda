using CesiumForUnity;
using MS;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

// Flying, as the seeded player starts in the map (WorldMapTests.Map: the start scene, the platform login, the map scene
// the start program builds): the player's own DroneMovement (the drone kit's stand-in) holds it up and flies it by the
// held keys, and the main camera's DroneCamera follows.
public class FlyingTests : IClassFixture<WorldMapTests.Map>
{
    public FlyingTests(WorldMapTests.Map map) { }

    static void Run(float seconds)
    {
        float until = Time.time + seconds;
        Frames.TickUntil(() => Time.time >= until);
    }

    static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key);
        try { Run(seconds); }
        finally { Input.Release(key); }
        Run(0.5f);
    }

    [Fact]
    public void FlyModeHoldsThePlayerUpAndAHeldKeyMovesIt()
    {
        Assert.True(Frames.TickUntil(() => WorldMapTests.Map.Ready));
        Run(5);   // the landing's last steps (IEReControlPlayer) hand the drone its controls
        var player = WorldMapTests.Map.Player.transform;
        Assert.Equal("Fly", WorldMapTests.Map.Player.currPlayerState);
        Vector3 start = player.position;
        Run(2);
        Assert.Equal(start.y, player.position.y, 1);   // hovers at the saved height (250 m: the 50 m rule does not act)

        Hold(KeyCode.I, 1);
        Assert.InRange(player.position.y - start.y, 5, 10);
        Vector3 before = player.position;
        Hold(KeyCode.W, 1);
        Vector3 moved = player.position - before;
        Assert.InRange(Vector3.Dot(moved, player.forward), 10, 25);
        Assert.Equal(0, moved.y, 1);
        // The camera stays behind the drone where OnStartLocalPlayer put it.
        Assert.Equal(new Vector3(0, 3.7f, -4).magnitude, Vector3.Distance(Camera.main.transform.position, player.position), 1);
    }

    // A long flight, past the 10 km at which the map's origin used to shift away from the player: the J31 (U) at full
    // speed (E) 12 km straight ahead, then stopped (Q). The place UIMain reads after it (the camera's globe place) is the
    // place flown to, and the height it reads is over the ground streamed in there (the stand-in's 9 m of Taipei).
    [Fact]
    public void ALongFlightReadsThePlaceFlownToOverTheGroundThere()
    {
        Assert.True(Frames.TickUntil(() => WorldMapTests.Map.Ready));
        Run(5);
        var player = WorldMapTests.Map.Player.transform;
        var camera = Camera.main.GetComponent<CesiumGlobeAnchor>();
        Hold(KeyCode.U, 0.1f);
        double3 from = camera.longitudeLatitudeHeight;
        Vector3 start = player.position;
        Hold(KeyCode.E, 4);
        try { Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(player.position, start) > 12000, 2000, 0.1f)); }
        finally { Hold(KeyCode.Q, 4); }
        Run(4);   // at rest: the ground streams in, UIMain reads the place (every 3 s)

        var menu = UIMgr.Ins.GetUI<UIMain>();
        double[] read = System.Array.ConvertAll(menu.txtPlayerPos.text.Split(','), double.Parse);
        double3 Ecef(double lng, double lat) => CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(lng, lat, from.z));
        Vector3 flown = player.position - start;
        Assert.Equal(new Vector2(flown.x, flown.z).magnitude, math.length(Ecef(from.x, from.y) - Ecef(read[0], read[1])), 1.0);
        double over = camera.longitudeLatitudeHeight.z - (camera.transform.position.y - player.position.y) - 9;
        Assert.Equal(over, double.Parse(menu.textPlayerHeight.text), 1.0);
        Hold(KeyCode.F, 0.1f);   // flying again
    }
}
