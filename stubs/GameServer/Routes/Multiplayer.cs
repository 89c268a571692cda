// Stand-in for the game's space server as the Mirror server (the host) calls it (not available here): the lottery
// check. The draws the backend opened wait in the "lottery" table, oldest first (a test's own call may open one more:
// flag "lottery"); a check draws the winner of the oldest among the players the stand-in knows to be in the game, those
// signed in or gone into a space (/editor/space/into) with no /editor/space/left since (store.InGame and "spacePlayers",
// which the space routes keep, Spaces.cs), and announces it once. With nobody in the game the draw waits.
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Multiplayer
{
    public static void Map(WebApplication app, Store store)
    {
        // MyNetworkServer's timer (ToolMgr.DetectLottery): the next draw with its winner, or no winner (empty data).
        app.MapPost("/api/v1/game/editor/space/lottery", () =>
        {
            lock (store.Gate)
            {
                var draws = store.Table("lottery");
                if (store.TestFlags.TryRemove("lottery", out _))
                    draws.Add(new JsonObject { ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["status"] = "1" });
                var inSpaces = new Dictionary<string, string>();
                foreach (var row in store.Table("spacePlayers").OfType<JsonObject>()) inSpaces[row["userId"].ToString()] = row["spaceId"].ToString();
                var players = store.InGame.Select(id => id.ToString()).Union(inSpaces.Keys).ToList();
                if (draws.Count == 0 || players.Count == 0) return Reply.Ok(new JsonObject());
                var draw = draws[0].AsObject();
                string winner = players[Random.Shared.Next(players.Count)];
                draw["userId"] = winner;
                draw["spaceId"] = inSpaces.GetValueOrDefault(winner, "");
                draw["username"] = (string)store.Find("accounts", "id", winner)?["username"];
                draws.RemoveAt(0);
                return Reply.Ok(draw);
            }
        });
    }
}
