// Stand-in for the game's world-map server (not available here): the Google tiles removed around a place ("tiles"
// table, seeded); the objects players place in the world ("worldObjects": the record of each
// object, its JSON description and its place "longitude,latitude,height"); and the game's socket (BestHttpController,
// ws://.../), which passes each text message a player sends (the space id, the 3 s coordinate report, ...) on to the
// other connected players. The HTTP calls need a signed-in user (userId and sessionId, in the query or the form).
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.WebSockets;
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class WorldMap
{
    const double NearKm = 5;   // the tiles and spaces a place gets are those within this distance
    const int ScanRangeMeters = 5000;   // the objects a place gets are those within this distance
    const int AllPageSize = 12;   // /material/searchAllUsersInfo

    static readonly ConcurrentDictionary<WebSocket, SemaphoreSlim> sockets = new();

    public static void Map(WebApplication app, Store store)
    {
        app.Map("/", async (HttpContext context) =>
        {
            if (!context.WebSockets.IsWebSocketRequest) return Results.NotFound();
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            sockets[socket] = new SemaphoreSlim(1);
            var buffer = new byte[64 * 1024];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var message = new MemoryStream();
                    WebSocketReceiveResult part;
                    do
                    {
                        part = await socket.ReceiveAsync(buffer, CancellationToken.None);
                        message.Write(buffer, 0, part.Count);
                    } while (!part.EndOfMessage);
                    if (part.MessageType == WebSocketMessageType.Close)
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    foreach (var (other, gate) in sockets.Where(s => s.Key != socket))
                    {
                        await gate.WaitAsync();
                        try { await other.SendAsync(message.ToArray(), WebSocketMessageType.Text, true, CancellationToken.None); }
                        catch (WebSocketException) { }
                        finally { gate.Release(); }
                    }
                }
            }
            catch (WebSocketException) { }
            finally { sockets.TryRemove(socket, out _); }
            return Results.Empty;
        });

        // ServerResRequester.GetRemovedTilesFromServer: ?lat&lng; the tiles removed near there, as "entities".
        app.MapGet("/api/v1/game/tile", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            double lat = Number(request.Query["lat"]), lng = Number(request.Query["lng"]);
            JsonNode[] near;
            lock (store.Gate)
                near = store.Table("tiles").OfType<JsonObject>().Where(t => Km(lat, lng, Number(t["lat"]), Number(t["lng"])) <= NearKm).Select(t => t.DeepClone()).ToArray();
            return Reply.Json(new JsonObject { ["status"] = 200, ["message"] = "success", ["entities"] = new JsonArray(near) });
        });

        // GlobalObjectInWorldManager.InitCheck: the range (m) within which the world's objects are looked for.
        app.MapGet("/api/v1/game/editor/material/materialRangeMeters", (HttpRequest request) =>
            store.User(request) == null ? Reply.NotSignedIn() : Reply.Ok(ScanRangeMeters));

        // MirrorPlayer.IEGetMyObjectsData: ?coordinate=longitude,latitude,height; every player's objects near there.
        app.MapGet("/api/v1/game/editor/material/searchInfo", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            string[] at = request.Query["coordinate"].ToString().Split(',');
            double lng = Number(at[0]), lat = at.Length > 1 ? Number(at[1]) : double.NaN;
            return WorldObjects(store, o => { var p = o["coordinate"]?.ToString().Split(','); return p?.Length > 1 && Km(lat, lng, Number(p[1]), Number(p[0])) * 1000 <= ScanRangeMeters; });
        });

        // UIMyObjectsInWorld: the player's own objects; the objects panel's "all" (WorldObjectContent): everyone's,
        // AllPageSize a page (?page from 1), the page as "materialInfoVO" beside the paging values.
        app.MapGet("/api/v1/game/editor/material/searchUserInfo", (HttpRequest request) =>
        {
            var user = store.User(request);
            return user == null ? Reply.NotSignedIn() : WorldObjects(store, o => o["userId"]?.ToString() == user["id"]?.ToString());
        });
        app.MapGet("/api/v1/game/editor/material/searchAllUsersInfo", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            int page = Math.Max(1, int.TryParse(request.Query["page"], out int p) ? p : 1);
            lock (store.Gate)
            {
                var all = store.Table("worldObjects").OfType<JsonObject>().ToList();
                return Reply.Ok(new JsonObject
                {
                    ["materialInfoVO"] = new JsonArray(all.Skip((page - 1) * AllPageSize).Take(AllPageSize).Select(o => o.DeepClone()).ToArray()),
                    ["currentPage"] = page, ["total"] = all.Count, ["pageSize"] = AllPageSize,
                });
            }
        });

        // Saving a placed object (ObjectInfo, UIMyObjectsInWorld): form materialId, json, coordinate; the new record.
        app.MapPost("/api/v1/game/editor/material/addInfo", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var user = store.User(form["userId"], form["sessionId"]);
            if (user == null) return Reply.NotSignedIn();
            var row = new JsonObject
            {
                ["id"] = store.NextId().ToString(), ["userId"] = user["id"]?.ToString(), ["materialId"] = form["materialId"].ToString(),
                ["json"] = form["json"].ToString(), ["coordinate"] = form["coordinate"].ToString(), ["status"] = "1",
                ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["likes"] = 0, ["views"] = 0,
            };
            lock (store.Gate) store.Table("worldObjects").Add(row);
            return Reply.Ok(row);
        });

        // Saving a stored object again: form id (the record), materialId, json, coordinate; the record as it is now.
        app.MapPost("/api/v1/game/editor/material/updateInfo", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var user = store.User(form["userId"], form["sessionId"]);
            if (user == null) return Reply.NotSignedIn();
            var row = store.Find("worldObjects", "id", form["id"]);
            if (row == null || row["userId"]?.ToString() != user["id"]?.ToString()) return Reply.Status(1003, "object does not exist");
            lock (store.Gate)
            {
                foreach (string field in new[] { "materialId", "json", "coordinate" }) row[field] = form[field].ToString();
                return Reply.Ok(row);
            }
        });

        // Deleting a stored object: form id.
        app.MapPost("/api/v1/game/editor/material/deleteInfo", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var user = store.User(form["userId"], form["sessionId"]);
            if (user == null) return Reply.NotSignedIn();
            var row = store.Find("worldObjects", "id", form["id"]);
            if (row == null || row["userId"]?.ToString() != user["id"]?.ToString()) return Reply.Status(1003, "object does not exist");
            lock (store.Gate) store.Table("worldObjects").Remove(row);
            return Reply.Ok();
        });
    }

    static IResult WorldObjects(Store store, Func<JsonObject, bool> which)
    {
        lock (store.Gate)
            return Reply.Ok(new JsonArray(store.Table("worldObjects").OfType<JsonObject>().Where(which).Select(o => o.DeepClone()).ToArray()));
    }

    static double Number(object value) => double.TryParse(value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN;

    // The great-circle distance in km.
    static double Km(double lat1, double lng1, double lat2, double lng2)
    {
        double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
        return 6371 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }
}
