// Stand-in for the game server's routes behind the main menu (not available here): the save of the map tiles an admin
// removed (UISaveEditMap). Table: "tiles" (rows added). The settings' music list and download are the Media area's.
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Menu
{
    public static void Map(WebApplication app, Store store)
    {
        // ServerResRequester.AddCustomRemovedTiles: {"entities": [{tileName, lng, lat}]}, kept with the player's id.
        app.MapPost("/api/v1/game/tile", async (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            var body = await Store.Body(request);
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
