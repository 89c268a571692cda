// Stand-in for the outside services the game calls (not available here): Google geocoding and elevation, Mapbox
// geocoding (both from the seed's "places" list), OpenSea's NFT list and pictures (the seed's "nfts"), ip-api's
// timezone (this machine's), OpenAI embeddings (hashed word counts, normalised) and chat (the context sentence that
// shares most words with the question), Azure speech (silence; nothing recognised), a radio station (silent MP3) and
// a YouTube watch page. No model, voice or map data can be had here: each answer is computed from the request and
// the seed.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer.Routes;

public static class Outside
{
    const double NearKm = 50;   // a reverse look-up or an elevation farther than this from every place finds none
    const int Dimensions = 256;
    static readonly Regex Words = new(@"\p{IsCJKUnifiedIdeographs}|[\p{L}\p{N}]+");

    public static void Map(WebApplication app, Store store)
    {
        // Google geocoding: ?address= (forward) or ?latlng=lat,lng (reverse).
        app.MapGet("/maps/api/geocode/json", (HttpRequest request) =>
        {
            string address = request.Query["address"], latlng = request.Query["latlng"];
            var found = address != null ? Matches(store, address) : Nearest(store, latlng);
            var results = new JsonArray(found.Select(p => (JsonNode)new JsonObject
            {
                ["formatted_address"] = (string)p["address"],
                ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = (double)p["lat"], ["lng"] = (double)p["lng"] } },
            }).ToArray());
            return Reply.Json(new JsonObject { ["results"] = results, ["status"] = results.Count > 0 ? "OK" : "ZERO_RESULTS" });
        });

        // Google elevation: ?locations=lat,lng gives the elevation of the nearest place, else sea level.
        app.MapGet("/maps/api/elevation/json", (HttpRequest request) =>
        {
            string locations = request.Query["locations"];
            var place = Nearest(store, locations).FirstOrDefault();
            var point = Point(locations);
            if (point == null) return Reply.Json(new JsonObject { ["results"] = new JsonArray(), ["status"] = "INVALID_REQUEST" });
            var result = new JsonObject
            {
                ["elevation"] = place != null ? (double)place["elevation"] : 0,
                ["location"] = new JsonObject { ["lat"] = point.Value.Lat, ["lng"] = point.Value.Lng },
            };
            return Reply.Json(new JsonObject { ["results"] = new JsonArray(result), ["status"] = "OK" });
        });

        // Mapbox geocoding: /geocoding/v5/mapbox.places/<query or lng,lat>.json
        app.MapGet("/geocoding/v5/mapbox.places/{query}.json", (string query) =>
        {
            var parts = query.Split(',');
            bool reverse = parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
            var found = reverse ? Nearest(store, parts[1] + "," + parts[0]) : Matches(store, query).Take(5);
            var features = new JsonArray(found.Select(p => (JsonNode)new JsonObject
            {
                ["type"] = "Feature", ["text"] = (string)p["name"], ["place_name"] = (string)p["address"],
                ["center"] = new JsonArray((double)p["lng"], (double)p["lat"]),
            }).ToArray());
            return Reply.Json(new JsonObject { ["type"] = "FeatureCollection", ["features"] = features });
        });

        // OpenSea: the NFTs of a wallet (the seed's "nfts" rows of that owner, without the owner and the picture), and
        // their pictures (image_url's file name: the row's PNG).
        app.MapGet("/api/v2/chain/{chain}/account/{address}/nfts", (string address) =>
        {
            lock (store.Gate)
                return Reply.Json(new JsonObject { ["nfts"] = new JsonArray(store.Table("nfts").OfType<JsonObject>()
                    .Where(n => string.Equals((string)n["owner"], address, StringComparison.OrdinalIgnoreCase)).Select(n =>
                    {
                        var nft = n.DeepClone().AsObject();
                        nft.Remove("owner");
                        nft.Remove("picture");
                        return (JsonNode)nft;
                    }).ToArray()) });
        });
        app.MapGet("/s/raw/files/{file}", (string file) =>
        {
            JsonObject nft;
            lock (store.Gate) nft = store.Table("nfts").OfType<JsonObject>().FirstOrDefault(n => ((string)n["image_url"]).EndsWith("/" + file));
            return nft == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)nft["picture"]), "image/png");
        });

        // ip-api: the caller's timezone, taken as this machine's.
        app.MapGet("/json/", () => Reply.Json(new JsonObject { ["status"] = "success", ["timezone"] = TimeZoneInfo.Local.Id, ["query"] = "127.0.0.1" }));

        // OpenAI embeddings: {input: text or [texts]}.
        app.MapPost("/v1/embeddings", async (HttpRequest request) =>
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            var inputs = body?["input"] is JsonArray list ? list.Select(n => n?.ToString() ?? "").ToArray() : new[] { body?["input"]?.ToString() ?? "" };
            var data = new JsonArray(inputs.Select((text, i) => (JsonNode)new JsonObject
            {
                ["object"] = "embedding", ["index"] = i, ["embedding"] = new JsonArray(Embed(text).Select(v => (JsonNode)v).ToArray()),
            }).ToArray());
            return Reply.Json(new JsonObject { ["object"] = "list", ["data"] = data, ["model"] = body?["model"]?.ToString() });
        });

        // OpenAI chat: the last user message is the question; the other non-system messages are what the answer may
        // use. The answer is their sentence sharing most words with the question.
        app.MapPost("/v1/chat/completions", async (HttpRequest request) =>
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            var messages = (body?["messages"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new();
            var question = messages.LastOrDefault(m => (string)m["role"] == "user");
            var questionWords = Tokens((string)question?["content"] ?? "").ToHashSet();
            string answer = messages.Where(m => m != question && (string)m["role"] != "system")
                .SelectMany(m => Regex.Split((string)m["content"] ?? "", @"(?<=[.!?。！？\n])"))
                .Select(s => s.Trim()).Where(s => s.Length > 0)
                .Select(s => (Text: s, Shared: Tokens(s).Distinct().Count(questionWords.Contains)))
                .Where(s => s.Shared > 0).OrderByDescending(s => s.Shared).Select(s => s.Text).FirstOrDefault() ?? "I don't know.";
            return Reply.Json(new JsonObject
            {
                ["id"] = "chatcmpl-" + Guid.NewGuid().ToString("N"), ["object"] = "chat.completion",
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["model"] = body?["model"]?.ToString(),
                ["choices"] = new JsonArray(new JsonObject
                {
                    ["index"] = 0, ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = answer }, ["finish_reason"] = "stop",
                }),
            });
        });

        // Azure text to speech (SSML in, raw 16 kHz 16-bit mono PCM out): no voice here, so silence of 0.3 s a word.
        app.MapPost("/cognitiveservices/v1", async (HttpRequest request) =>
        {
            string ssml = await new StreamReader(request.Body).ReadToEndAsync();
            int words = Tokens(Regex.Replace(ssml, "<[^>]*>", " ")).Count();
            return Results.Bytes(new byte[Math.Max(1, words) * 16000 * 2 * 3 / 10], "application/octet-stream");
        });

        // Azure speech to text: no recogniser here, so nothing is heard.
        app.MapPost("/speech/recognition/{mode}/cognitiveservices/v1", () =>
            Reply.Json(new JsonObject { ["RecognitionStatus"] = "NoMatch", ["DisplayText"] = "", ["Offset"] = 0, ["Duration"] = 0 }));

        // Radio stations (UIPlaySpaceRadio, UIRadioStationControl): ten seconds of silent MP3.
        foreach (string station in new[] { "/popradio", "/b22139_128mp3" })
            app.MapGet(station, () => Results.Bytes(SilentMp3(10), "audio/mpeg"));

        // A YouTube watch page whose player response names one direct stream URL on this server.
        app.MapGet("/watch", (HttpRequest request) =>
        {
            string id = request.Query["v"];
            var player = new JsonObject
            {
                ["videoDetails"] = new JsonObject { ["videoId"] = id },
                ["streamingData"] = new JsonObject
                {
                    ["formats"] = new JsonArray(new JsonObject
                    {
                        ["itag"] = 18, ["mimeType"] = "video/mp4", ["url"] = $"{request.Scheme}://{request.Host}/videoplayback?v={Uri.EscapeDataString(id ?? "")}",
                    }),
                },
            };
            return Results.Content($"<html><body><script>var ytInitialPlayerResponse = {player.ToJsonString()};</script></body></html>", "text/html");
        });
    }

    static IEnumerable<string> Tokens(string text) => Words.Matches(text.ToLowerInvariant()).Select(m => m.Value);

    // Hashed word counts (FNV-1a of each word into Dimensions buckets), scaled to length 1.
    internal static float[] Embed(string text)
    {
        var vector = new float[Dimensions];
        foreach (string word in Tokens(text))
        {
            uint hash = 2166136261;
            foreach (char c in word) hash = (hash ^ c) * 16777619;
            vector[hash % Dimensions]++;
        }
        double length = Math.Sqrt(vector.Sum(v => (double)v * v));
        if (length > 0) for (int i = 0; i < vector.Length; i++) vector[i] = (float)(vector[i] / length);
        return vector;
    }

    // Places whose name or address holds the query, or whose name the query holds.
    static List<JsonObject> Matches(Store store, string query)
    {
        string q = Squeeze(query);   // spacing ignored, as the game's Google path sends the address without spaces
        if (q.Length == 0) return new();
        lock (store.Gate)
            return store.Table("places").OfType<JsonObject>().Where(p =>
            {
                string name = Squeeze((string)p["name"]), address = Squeeze((string)p["address"]);
                return name.Contains(q) || address.Contains(q) || q.Contains(name);
            }).ToList();
    }

    static string Squeeze(string text) => string.Concat(text.Where(c => !char.IsWhiteSpace(c))).ToLowerInvariant();

    // The place nearest to "lat,lng" within NearKm (none when farther or unreadable).
    static List<JsonObject> Nearest(Store store, string latlng)
    {
        var point = Point(latlng);
        if (point == null) return new();
        lock (store.Gate)
            return store.Table("places").OfType<JsonObject>()
                .Select(p => (Place: p, Km: Km(point.Value.Lat, point.Value.Lng, (double)p["lat"], (double)p["lng"])))
                .Where(p => p.Km <= NearKm).OrderBy(p => p.Km).Take(1).Select(p => p.Place).ToList();
    }

    static (double Lat, double Lng)? Point(string latlng)
    {
        var parts = (latlng ?? "").Split(',');
        if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng)) return (lat, lng);
        return null;
    }

    // Great-circle distance (haversine).
    static double Km(double lat1, double lng1, double lat2, double lng2)
    {
        double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
        double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLng / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }

    // MPEG-1 Layer III frames, 128 kbit/s, 44.1 kHz, mono, whose side information is all zero: each decodes to 1152
    // silent samples. No served package encodes MP3 (NLayer only decodes), so the frames are written here.
    internal static byte[] SilentMp3(int seconds)
    {
        var mp3 = new MemoryStream();
        int frames = seconds * 44100 / 1152;
        for (int i = 0; i < frames; i++)
        {
            mp3.Write(new byte[] { 0xFF, 0xFB, 0x90, 0xC0 });
            mp3.Write(new byte[417 - 4]);
        }
        return mp3.ToArray();
    }
}
