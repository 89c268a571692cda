// Stand-in for the game server's routes behind the main menu (not available here): the player's music list for the
// settings' background music and a track's file (no sound files here: every track is ten seconds of silent MP3), and
// the save of the map tiles an admin removed (UISaveEditMap). Tables: "tracks" (read), "tiles" (rows added).
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Menu
{
    public static void Map(WebApplication app, Store store)
    {
        // ToolMgr.GetMusicList (UISettings): the signed-in player's tracks, as the tracks table holds them.
        app.MapGet("/api/v1/game/music", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(store.Table("tracks").Where(t => t?["userId"]?.ToString() == account["id"]?.ToString()).Select(t => t.DeepClone()).ToArray()));
        });

        // ToolMgr.DownloadEditSpaceSingleMusic: the file of a track (?id=) of the signed-in player.
        app.MapGet("/api/v1/game/music/download", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            var track = store.Find("tracks", "id", request.Query["id"]);
            if (track == null || track["userId"]?.ToString() != account["id"]?.ToString()) return Results.NotFound();
            return Results.Bytes(Outside.SilentMp3(10), "audio/mpeg");
        });

        // ServerResRequester.AddCustomRemovedTiles: {"entities": [{tileName, lng, lat}]}, kept with the player's id.
        app.MapPost("/api/v1/game/tile", async (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            JsonNode body;
            try { body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()); }
            catch (System.Text.Json.JsonException) { body = null; }
            if (body?["entities"] is not JsonArray entities) return Reply.Status(400, "no tiles");
            lock (store.Gate)
                foreach (var tile in entities.OfType<JsonObject>())
                    store.Table("tiles").Add(new JsonObject
                    {
                        ["id"] = store.NextId(), ["userId"] = account["id"]?.DeepClone(),
                        ["tileName"] = tile["tileName"]?.DeepClone(), ["lng"] = tile["lng"]?.DeepClone(), ["lat"] = tile["lat"]?.DeepClone(),
                    });
            return Reply.Ok();
        });
    }
}
