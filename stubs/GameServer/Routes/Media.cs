// Stand-in for the game's media and AI servers (not available here): the user's music (list, upload, download,
// delete), play lists and the play list bound to a space with the track playing there now, e-book pages, and the AI
// knowledge of a space (training texts with their vectors, the nearest text to a question's vector, the count of AI
// answers). Tables: "tracks" (the first commit's music record: id, userId, name, fileName, path, size, duration),
// "playlists", "spacePlaylists", "ebookPages" (pageUuid, data: the page image in base64), "aiDocs", "spaceCalls".
// A track's sound is its uploaded bytes; a seeded track has none, so it is a silent WAV file of its duration.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Media
{
    static readonly ConcurrentDictionary<long, byte[]> sounds = new();

    public static void Map(WebApplication app, Store store)
    {
        // Seeded training texts come without their vectors: they get the embedding the OpenAI stand-in gives.
        lock (store.Gate)
            foreach (var doc in store.Table("aiDocs").OfType<JsonObject>().Where(d => d["textVector"] == null))
                doc["textVector"] = new JsonArray(Outside.Embed(doc["text"]?.ToString() ?? "").Select(v => (JsonNode)v).ToArray());

        // ToolMgr.GetMusicList: ?userId&sessionId&pageNumber&pageSize, the user's tracks oldest first.
        app.MapGet("/api/v1/game/music", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            int page = Math.Max(1, Int(request.Query["pageNumber"], 1)), size = Math.Max(1, Int(request.Query["pageSize"], 1000));
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Tracks(store, account["id"].ToString()).Skip((page - 1) * size).Take(size).Select(t => t.DeepClone()).ToArray()));
        });

        // ToolMgr.HttpUploadMusic: a multipart form with userId, sessionId, name, duration and the file.
        app.MapPost("/api/v1/game/music", async (HttpRequest request) =>
        {
            var (form, files) = await Multipart(request);
            var account = store.User(form.GetValueOrDefault("userId"), form.GetValueOrDefault("sessionId"));
            if (account == null) return Reply.NotSignedIn();
            if (files.Count == 0 || files[0].Data.Length == 0) return Reply.Status(400, "no file");
            long id = store.NextId();
            string fileName = Path.GetFileName(files[0].FileName);
            sounds[id] = files[0].Data;
            var track = new JsonObject
            {
                ["id"] = id, ["userId"] = account["id"].DeepClone(), ["name"] = form.GetValueOrDefault("name"), ["fileName"] = fileName,
                ["path"] = $"music/{account["id"]}/{id}{Path.GetExtension(fileName)}", ["size"] = files[0].Data.Length,
                ["duration"] = form.GetValueOrDefault("duration"), ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            };
            lock (store.Gate) store.Table("tracks").Add(track);
            return Reply.Ok(track);
        });

        // ToolMgr.DownloadEditSpaceSingleMusic: ?userId&sessionId&id, the bytes of one of the user's tracks.
        app.MapGet("/api/v1/game/music/download", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            var track = Track(store, request.Query["id"]);
            return track == null || track["userId"]?.ToString() != account["id"].ToString() ? Results.NotFound() : Results.Bytes(Sound(track), "application/octet-stream");
        });

        // ToolMgr.DeleteMusicById: ?userId&sessionId&id.
        app.MapPost("/api/v1/game/music/delete", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var track = Track(store, request.Query["id"]);
                if (track == null || track["userId"]?.ToString() != account["id"].ToString()) return Reply.Status(404, "no such music");
                store.Table("tracks").Remove(track);
                sounds.TryRemove((long)track["id"], out _);
            }
            return Reply.Ok();
        });

        // ToolMgr.CreatePlaylist: {userId, sessionId, name, playlistMusics: [{musicId, orderNumber}]}; data is the new
        // play list's id.
        app.MapPost("/api/v1/game/music/playlist", async (HttpRequest request) =>
        {
            var body = await Store.Body(request);
            var account = store.User(body?["userId"]?.ToString(), body?["sessionId"]?.ToString());
            if (account == null) return Reply.NotSignedIn();
            var musics = (body["playlistMusics"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .OrderBy(m => Int(m["orderNumber"]?.ToString(), 0)).Select(m => (JsonNode)m["musicId"]?.ToString()).ToArray();
            long id = store.NextId();
            lock (store.Gate)
                store.Table("playlists").Add(new JsonObject { ["id"] = id, ["userId"] = account["id"].DeepClone(), ["name"] = body["name"]?.ToString(), ["musics"] = new JsonArray(musics) });
            return Reply.Ok(id);
        });

        // ServerSpaceDataRequester.SpaceBindPlayList: ?userId&sessionId&spaceId&playlistId. The list starts playing in
        // the space now.
        app.MapPost("/api/v1/game/editor/space/playlist", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            string spaceId = request.Query["spaceId"], playlistId = request.Query["playlistId"];
            if (string.IsNullOrEmpty(spaceId) || store.Find("playlists", "id", playlistId) == null) return Reply.Status(404, "no such play list");
            lock (store.Gate)
            {
                var table = store.Table("spacePlaylists");
                var old = store.Find("spacePlaylists", "spaceId", spaceId);
                if (old != null) table.Remove(old);
                table.Add(new JsonObject { ["spaceId"] = spaceId, ["playlistId"] = playlistId, ["since"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
            }
            return Reply.Ok(playlistId);
        });

        // ServerSpaceDataRequester.GetSpaceCurrMusicPlayingTimes: ?spaceId, the track of the space's play list that plays
        // now (its record) and playtime, the seconds already played; the list loops. No list: data without an id.
        app.MapGet("/api/v1/game/editor/space/play/music", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var (track, playtime) = Playing(store, request.Query["spaceId"]);
                if (track == null) return Reply.Ok(new JsonObject());
                var data = track.DeepClone().AsObject();
                data["playtime"] = playtime.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
                return Reply.Ok(data);
            }
        });

        // ToolMgr.DownloadBindSpaceSingleMusic / DownloadSpaceAllMusics: ?musicId&spaceId, a track of the space's list.
        app.MapGet("/api/v1/game/editor/space/play/music/download", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            string musicId = request.Query["musicId"];
            lock (store.Gate)
            {
                var list = PlaylistOf(store, request.Query["spaceId"]);
                var track = list != null && list["musics"].AsArray().Any(m => m?.ToString() == musicId) ? Track(store, musicId) : null;
                return track == null ? Results.NotFound() : Results.Bytes(Sound(track), "application/octet-stream");
            }
        });

        // The pages of e-books (MirrorPlayer.ShowArtEBook, ObjectContent): ?pageUuid, the page image.
        app.MapGet("/api/v1/game/ebook/download", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            var page = store.Find("ebookPages", "pageUuid", request.Query["pageUuid"]);
            return page == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)page["data"]), "image/png");
        });

        // AIFile: TrainingVectorData {userId, sessionId, text, spaceId, fileName, textVector}, one text of a space's
        // knowledge; a file of the same name in that space is replaced.
        app.MapPost("/api/v1/game/ai/train", async (HttpRequest request) =>
        {
            var body = await Store.Body(request) as JsonObject;
            if (store.User(body?["userId"]?.ToString(), body?["sessionId"]?.ToString()) == null) return Reply.NotSignedIn();
            string spaceId = body["spaceId"]?.ToString(), fileName = body["fileName"]?.ToString();
            if (string.IsNullOrEmpty(spaceId) || body["textVector"] is not JsonArray) return Reply.Status(400, "spaceId and textVector are needed");
            body.Remove("sessionId");
            lock (store.Gate)
            {
                var table = store.Table("aiDocs");
                foreach (var old in Docs(store, spaceId).Where(d => d["fileName"]?.ToString() == fileName).ToList()) table.Remove(old);
                table.Add(body);
            }
            return Reply.Ok();
        });

        // AITraingFilesContent: ?spaceId, the space's training texts (AIUploadToESFiles).
        app.MapGet("/api/v1/game/ai/docs", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Docs(store, request.Query["spaceId"]).Select(d => d.DeepClone()).ToArray()));
        });

        // MSChatGPT: SearchVectorData {userId, sessionId, spaceId, size, searchVector}; the space's `size` texts nearest
        // to the vector (cosine), nearest first (VectorSearchResult).
        app.MapPost("/api/v1/game/ai/prompt", async (HttpRequest request) =>
        {
            var body = await Store.Body(request);
            if (store.User(body?["userId"]?.ToString(), body?["sessionId"]?.ToString()) == null) return Reply.NotSignedIn();
            var query = Vector(body["searchVector"]);
            int size = Math.Max(1, Int(body["size"]?.ToString(), 1));
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Docs(store, body["spaceId"]?.ToString())
                    .Select(d => (Doc: d, Score: Cosine(query, Vector(d["textVector"])))).Where(d => d.Score > 0)
                    .OrderByDescending(d => d.Score).Take(size)
                    .Select(d => (JsonNode)new JsonObject { ["text"] = d.Doc["text"]?.ToString(), ["textVector"] = d.Doc["textVector"].ToJsonString() }).ToArray()));
        });

        // MSChatGPT.AddCallTimeOnServer: ?spaceId&wordNumber, one more AI answer in the space (GameSpaceCall).
        app.MapPost("/api/v1/game/editor/space/calladd", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            string spaceId = request.Query["spaceId"];
            if (string.IsNullOrEmpty(spaceId)) return Reply.Status(400, "no spaceId");
            lock (store.Gate)
            {
                var calls = store.Find("spaceCalls", "spaceId", spaceId);
                if (calls == null) store.Table("spaceCalls").Add(calls = new JsonObject { ["id"] = store.NextId(), ["spaceId"] = spaceId, ["callNumber"] = 0L, ["wordNumber"] = 0L });
                calls["callNumber"] = (long)calls["callNumber"] + 1;
                calls["wordNumber"] = (long)calls["wordNumber"] + Int(request.Query["wordNumber"], 0);
                return Reply.Ok(calls);
            }
        });
    }

    // A multipart form as the client's uploads write it: a part may start with a stray boundary line before its headers,
    // which (like any header line without a colon) is skipped.
    static async Task<(Dictionary<string, string> Fields, List<(string FileName, byte[] Data)> Files)> Multipart(HttpRequest request)
    {
        var fields = new Dictionary<string, string>();
        var files = new List<(string, byte[])>();
        string type = request.ContentType ?? "", boundary = "--" + type.Substring(type.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"');
        var body = new MemoryStream();
        await request.Body.CopyToAsync(body);
        var latin1 = System.Text.Encoding.Latin1;   // one char a byte, so the parts' bytes come back unchanged
        foreach (string part in latin1.GetString(body.ToArray()).Split(boundary).Skip(1))
        {
            int end = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (end < 0) continue;
            string disposition = part.Substring(0, end).Split("\r\n").FirstOrDefault(l => l.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase)) ?? "";
            var name = System.Text.RegularExpressions.Regex.Match(disposition, "name=\"([^\"]*)\"");
            var fileName = System.Text.RegularExpressions.Regex.Match(disposition, "filename=\"([^\"]*)\"");
            string content = part.Substring(end + 4);
            if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
            if (fileName.Success) files.Add((System.Text.Encoding.UTF8.GetString(latin1.GetBytes(fileName.Groups[1].Value)), latin1.GetBytes(content)));
            else if (name.Success) fields[name.Groups[1].Value] = System.Text.Encoding.UTF8.GetString(latin1.GetBytes(content));
        }
        return (fields, files);
    }

    static int Int(string text, int otherwise) => int.TryParse(text, out int n) ? n : otherwise;

    static IEnumerable<JsonObject> Tracks(Store store, string userId) =>
        store.Table("tracks").OfType<JsonObject>().Where(t => t["userId"]?.ToString() == userId);

    static JsonObject Track(Store store, string id) => store.Find("tracks", "id", id);

    static IEnumerable<JsonObject> Docs(Store store, string spaceId) =>
        store.Table("aiDocs").OfType<JsonObject>().Where(d => spaceId != null && d["spaceId"]?.ToString() == spaceId);

    static byte[] Sound(JsonObject track) => sounds.TryGetValue((long)track["id"], out var bytes) ? bytes : SilentWav(Seconds(track));

    // 16-bit mono PCM at 8 kHz, all zero: the RIFF header, the fmt chunk and the data chunk.
    static byte[] SilentWav(double seconds)
    {
        int rate = 8000, data = (int)(seconds * rate) * 2;
        var wav = new MemoryStream();
        var w = new BinaryWriter(wav);
        w.Write("RIFF"u8); w.Write(36 + data); w.Write("WAVEfmt "u8); w.Write(16);
        w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data"u8); w.Write(data); w.Write(new byte[data]);
        return wav.ToArray();
    }

    // "mm:ss" or "hh:mm:ss" (as UploadMusic writes it and AudioMgr reads it).
    static double Seconds(JsonObject track) =>
        (track["duration"]?.ToString() ?? "").Split(':').Aggregate(0.0, (sum, part) => sum * 60 + (double.TryParse(part, out double v) ? v : 0));

    static JsonObject PlaylistOf(Store store, string spaceId)
    {
        var bound = store.Find("spacePlaylists", "spaceId", spaceId);
        return bound == null ? null : store.Find("playlists", "id", bound["playlistId"]?.ToString());
    }

    // The list's tracks play in order from the moment it was bound, over and over.
    static (JsonObject Track, double Playtime) Playing(Store store, string spaceId)
    {
        var list = PlaylistOf(store, spaceId);
        var tracks = list?["musics"].AsArray().Select(m => Track(store, m?.ToString())).Where(t => t != null && Seconds(t) > 0).ToList();
        if (tracks == null || tracks.Count == 0) return (null, 0);
        double at = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - (long)store.Find("spacePlaylists", "spaceId", spaceId)["since"]) / 1000.0
            % tracks.Sum(Seconds);
        foreach (var track in tracks)
        {
            if (at < Seconds(track)) return (track, at);
            at -= Seconds(track);
        }
        return (tracks[0], 0);
    }

    static float[] Vector(JsonNode node) => (node as JsonArray)?.Select(v => v?.GetValue<float>() ?? 0).ToArray() ?? Array.Empty<float>();

    static double Cosine(float[] a, float[] b)
    {
        double dot = 0, na = 0, nb = 0;
        for (int i = 0; i < Math.Min(a.Length, b.Length); i++) { dot += a[i] * b[i]; na += a[i] * a[i]; nb += b[i] * b[i]; }
        return na == 0 || nb == 0 ? 0 : dot / Math.Sqrt(na * nb);
    }
}
