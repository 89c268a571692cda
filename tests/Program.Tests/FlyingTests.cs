using MS;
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
}
