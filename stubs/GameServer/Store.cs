// Stand-in for the game servers' data (not available here): the state of one run, in memory only, seeded from
// seed.json. Each top-level array of the seed is a table of JSON rows; an area's routes read and change its tables
// under lock (store.Gate) and reply with copies made there. Nothing is written back to disk.
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public sealed class Store
{
    readonly JsonObject data;
    readonly ConcurrentDictionary<string, long> sessions = new();
    readonly ConcurrentDictionary<long, bool> inGame = new();
    long lastId;

    // Lock this while reading or changing the tables.
    public readonly object Gate = new();

    // Switches that only a test's own call sets (POST /test/flags/{name}, see Program.cs); the game never calls
    // that path, so whatever a flag would allow (a paid order, a valid ticket) stays off in a run.
    public readonly ConcurrentDictionary<string, string> TestFlags = new();

    public Store(string seedFile)
    {
        data = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
        foreach (var table in data)
            if (table.Value is JsonArray rows)
                foreach (var row in rows)
                    if (row?["id"] is JsonValue id && id.TryGetValue(out long n)) lastId = Math.Max(lastId, n);
    }

    // The rows of a table ("accounts", "spaces", "products", "tracks", "places" ...); a table the seed lacks starts empty.
    public JsonArray Table(string name)
    {
        lock (Gate)
        {
            if (data[name] is not JsonArray rows) data[name] = rows = new JsonArray();
            return rows;
        }
    }

    // A copy of a seed entry that is not a table (e.g. "accountDefaults"), or null.
    public JsonNode Seed(string name)
    {
        lock (Gate) return data[name]?.DeepClone();
    }

    // A new id, above every id of the seed.
    public long NextId() => Interlocked.Increment(ref lastId);

    // The first row of a table whose field equals the value (compared as text, case-insensitively), or null.
    public JsonObject Find(string table, string field, string value)
    {
        if (value == null) return null;
        lock (Gate)
            return Table(table).OfType<JsonObject>().FirstOrDefault(row => string.Equals(row[field]?.ToString(), value, StringComparison.OrdinalIgnoreCase));
    }

    // A new session of the account; its id goes back to the client, which sends it with userId on later calls.
    public string OpenSession(JsonObject account)
    {
        string sessionId = Guid.NewGuid().ToString("N");
        sessions[sessionId] = (long)account["id"];
        inGame[(long)account["id"]] = true;
        return sessionId;
    }

    // The accounts in the game: signed in, with no /editor/space/left since (the space routes call Left).
    public ICollection<long> InGame => inGame.Keys;

    public void Left(JsonObject user) => inGame.TryRemove((long)user["id"], out _);

    // The signed-in account of a request (query userId and sessionId), or null when they do not match a session.
    public JsonObject User(HttpRequest request) => User(request.Query["userId"], request.Query["sessionId"]);

    // A request's JSON body, or null when it is not JSON.
    public static async Task<JsonNode> Body(HttpRequest request)
    {
        try { return JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()); }
        catch (JsonException) { return null; }
    }

    public JsonObject User(string userId, string sessionId)
    {
        if (string.IsNullOrEmpty(sessionId) || !sessions.TryGetValue(sessionId, out long id) || id.ToString() != userId) return null;
        return Find("accounts", "id", userId);
    }
}

// The game's reply shape. The client matches "{\"status\":200" in the raw text, so status comes first and the JSON
// is compact; codes the client reads: 200 ok, 2001 not signed in, 2004 no such account, 2005 wrong password.
public static class Reply
{
    static readonly JsonSerializerOptions options = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static IResult Ok(JsonNode data = null, string message = "success") => Status(200, message, data);

    public static IResult Status(int status, string message, JsonNode data = null)
    {
        var reply = new JsonObject { ["status"] = status, ["message"] = message, ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
        if (data != null) reply["data"] = data.Parent != null ? data.DeepClone() : data;
        return Json(reply);
    }

    public static IResult NotSignedIn() => Status(2001, "user not login");

    public static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(options), "application/json");
}
