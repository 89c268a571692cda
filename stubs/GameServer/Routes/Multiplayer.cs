// Stand-in for the game's space server as the Mirror server (the host) calls it (not available here): the lottery
// check. The draws the backend made wait in the "lottery" table, oldest first, until a check announces them (a test's
// own call may add one: flag "lottery" = the winner's name). A player leaving a space (/editor/space/left) is served
// by the space routes (Spaces.cs).
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Multiplayer
{
    public static void Map(WebApplication app, Store store)
    {
        // MyNetworkServer's timer (ToolMgr.DetectLottery): the next draw not yet announced, or no winner (empty data).
        app.MapPost("/api/v1/game/editor/space/lottery", () =>
        {
            lock (store.Gate)
            {
                var draws = store.Table("lottery");
                if (store.TestFlags.TryRemove("lottery", out string winner))
                    draws.Insert(0, new JsonObject { ["userId"] = "", ["spaceId"] = "", ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["status"] = "1", ["username"] = winner });
                if (draws.Count == 0) return Reply.Ok(new JsonObject());
                var draw = draws[0];
                draws.RemoveAt(0);
                return Reply.Ok(draw);
            }
        });
    }
}
