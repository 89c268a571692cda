// Stand-in for the game's space and material server (not available here): spaces saved from the editor (their detail is
// the editor's TemplateData JSON in Base64, as the client sends and reads it; a seeded row may hold it as a JSON
// object), edited, listed, copied, deleted, deployed (status "2") and searched by place; visits (view, into, left),
// likes and the comment board; the user's materials (uploaded files and thumbnails, multipart as ToolMgr.HttpUploadFile
// writes it, kept in memory and downloaded back byte for byte) and e-book pages (their image in the row, "data", which
// the media routes' /ebook/download serves). Tables: "spaces" (seed), "materials" (seed rows may carry "content" and
// "thumbnailContent" in Base64; the platform's models, the 3D library's, carry a "modeltype"), "modelTypes",
// "spaceLikes", "spacePlayers" (who is in which space), "comments", "commentLikes", "ebookPages". A space's play list
// is bound by the media routes.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Spaces
{
    const string Api = "/api/v1/game/editor";
    const double NearKm = 10;   // /space/search finds the deployed spaces this close to the point
    const int PageSize = 10;    // /space/alldeployed

    // File bytes by material id ("<id>" the file, "<id>/thumbnail" its thumbnail).
    static readonly ConcurrentDictionary<string, byte[]> files = new();

    // Every field a space row keeps, with the value a new row starts with; GET /space answers all of them.
    static readonly (string Name, JsonNode Value)[] SpaceFields =
    {
        ("templateId", 0), ("name", ""), ("description", ""), ("detail", ""), ("posX", "0"), ("posY", "0"), ("posZ", "0"),
        ("scale", "1"), ("rotaY", "0"), ("likes", "0"), ("views", "0"), ("thumbnail", ""), ("spaceDeploy", false),
        ("spaceInit", true), ("radioUrl", ""), ("status", "1"), ("isSupportTicket", false), ("isSupportTips", false),
        ("isSupportDonation", false), ("gameType", 0), ("spaceSeoUrl", ""), ("country", ""), ("address", ""),
    };

    public static void Map(WebApplication app, Store store)
    {
        foreach (var row in store.Table("materials").OfType<JsonObject>())
        {
            if (row["content"] is JsonValue content) files[row["id"].ToString()] = Convert.FromBase64String(content.ToString());
            if (row["thumbnailContent"] is JsonValue thumb) files[row["id"] + "/thumbnail"] = Convert.FromBase64String(thumb.ToString());
        }

        // ToolMgr.HttpUploadSpaceData: JSON {templateId, audioUrl, name, detail, thumbnail, isSupport*: "1"/"0"}; data = the new spaceId.
        app.MapPost(Api + "/space/save", async (HttpRequest request) =>
        {
            var (user, f, _) = await Read(store, request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                long id = store.NextId();
                var row = new JsonObject { ["id"] = id, ["spaceId"] = SpaceId(id), ["userId"] = user["id"].DeepClone(), ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                foreach (var (name, value) in SpaceFields) row[name] = value.DeepClone();
                Apply(row, f);
                row["radioUrl"] = f.GetValueOrDefault("audioUrl", "");
                store.Table("spaces").Add(row);
                return Reply.Ok(row["spaceId"].ToString());
            }
        });

        // ToolMgr.HttpEditSpaceData (JSON) and HttpUpdateSpaceDetailData (form): the owner's space takes the fields sent;
        // an empty detail or status keeps the stored one; status "2" deploys it.
        app.MapPost(Api + "/space/edit", async (HttpRequest request) =>
        {
            var (user, f, _) = await Read(store, request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var row = Own(store, user, f.GetValueOrDefault("spaceId"));
                if (row == null) return Reply.Status(6005, "space does not exist");
                Apply(row, f);
                return Reply.Ok(row["spaceId"].ToString());
            }
        });

        // ServerSpaceDataRequester.GetSpaceData: one space, any owner; detail in Base64 and the radio as audioUrl.
        app.MapGet(Api + "/space", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var row = store.Find("spaces", "spaceId", request.Query["spaceId"]);
                return row == null ? Reply.Status(6005, "space does not exist") : Reply.Ok(View(row));
            }
        });

        app.MapGet(Api + "/space/list", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Rows(store).Where(r => Same(r["userId"], user["id"])).Select(r => (JsonNode)View(r)).ToArray()));
        });

        // Every user's deployed spaces, PageSize a page (page from 1); the paging values as text.
        app.MapGet(Api + "/space/alldeployed", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            int page = Math.Max(1, int.TryParse(request.Query["page"], out int p) ? p : 1);
            lock (store.Gate)
            {
                var deployed = Rows(store).Where(r => r["status"]?.ToString() == "2").ToList();
                var items = deployed.Skip((page - 1) * PageSize).Take(PageSize).Select(r => (JsonNode)new JsonObject
                {
                    ["spaceId"] = r["spaceId"].DeepClone(), ["name"] = r["name"].DeepClone(), ["description"] = r["description"]?.DeepClone() ?? "",
                    ["thumbnail"] = r["thumbnail"]?.DeepClone() ?? "",
                });
                return Reply.Ok(new JsonObject
                {
                    ["currentPage"] = page.ToString(), ["total"] = deployed.Count.ToString(), ["pageSize"] = PageSize.ToString(),
                    ["spaceEditor"] = new JsonArray(items.ToArray()),
                });
            }
        });

        // ToolMgr.HttpDeleteSpaceData: form {spaceId}; the owner's space goes with its likes, visitors and comments.
        app.MapPost(Api + "/space/delete", async (HttpRequest request) =>
        {
            var (user, f, _) = await Read(store, request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var row = Own(store, user, f.GetValueOrDefault("spaceId"));
                if (row == null) return Reply.Status(6005, "space does not exist");
                store.Table("spaces").Remove(row);
                foreach (var table in new[] { "spaceLikes", "spacePlayers", "comments" })
                    foreach (var r in store.Table(table).OfType<JsonObject>().Where(r => r["spaceId"]?.ToString() == row["spaceId"].ToString()).ToList())
                        store.Table(table).Remove(r);
                return Reply.Ok(row["spaceId"].ToString());
            }
        });

        // ToolMgr.HttpCopySpaceData: ?spaceId of the owner's space; the copy is a new undeployed space, its id the data.
        app.MapPost(Api + "/space/copy", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var row = Own(store, user, request.Query["spaceId"]);
                if (row == null) return Reply.Status(6005, "space does not exist");
                var copy = row.DeepClone().AsObject();
                long id = store.NextId();
                (copy["id"], copy["spaceId"], copy["status"], copy["spaceDeploy"], copy["likes"], copy["views"]) = (id, SpaceId(id), "1", false, "0", "0");
                copy["detail"] = Detail(row);
                copy["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                store.Table("spaces").Add(copy);
                return Reply.Ok(copy["spaceId"].ToString());
            }
        });

        // Deployed spaces near a point: GET ?x=lng&y=lat (ServerSpaceDataRequester), POST form x=lat, y=lng (ToolMgr).
        app.MapMethods(Api + "/space/search", new[] { "GET", "POST" }, async (HttpRequest request) =>
        {
            var (user, f, _) = await Read(store, request);
            if (user == null) return Reply.NotSignedIn();
            bool post = HttpMethods.IsPost(request.Method);
            if (!Number(f.GetValueOrDefault(post ? "y" : "x"), out double lng) || !Number(f.GetValueOrDefault(post ? "x" : "y"), out double lat))
                return Reply.Ok(new JsonArray());
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Rows(store).Where(r => r["status"]?.ToString() == "2"
                        && Number(r["posX"]?.ToString(), out double x) && Number(r["posY"]?.ToString(), out double y) && Km(lat, lng, y, x) <= NearKm)
                    .Select(r => (JsonNode)r["spaceId"].ToString()).ToArray()));
        });

        // Visits: a view counts once per call; into records where the user is, left clears it (data true).
        app.MapPost(Api + "/space/view", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            row["views"] = (Count(row["views"]) + 1).ToString();
            return true;
        }));
        app.MapPost(Api + "/space/into", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            Leave(store, user);
            store.Table("spacePlayers").Add(new JsonObject { ["userId"] = user["id"].DeepClone(), ["spaceId"] = row["spaceId"].ToString() });
            return true;
        }));
        app.MapPost(Api + "/space/left", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate) Leave(store, user);
            store.Left(user);
            return Reply.Ok(true);
        });

        // Like toggles the user's like of the space, counting it in or out (data: liked now); like/check tells whether
        // the user likes it.
        app.MapPost(Api + "/space/like", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            var like = Like(store, user, row);
            if (like != null) store.Table("spaceLikes").Remove(like);
            else store.Table("spaceLikes").Add(new JsonObject { ["userId"] = user["id"].DeepClone(), ["spaceId"] = row["spaceId"].ToString() });
            row["likes"] = Math.Max(0, Count(row["likes"]) + (like == null ? 1 : -1)).ToString();
            return like == null;
        }));
        app.MapGet(Api + "/space/like/check", (HttpRequest request) => OnSpace(store, request, (user, row) => Like(store, user, row) != null));

        // The comment board: checkcomment lists the top-level comments (parentId "0", as UISpaceMessageBoard sends it) with
        // their replies (likeStatus: this user's, "2" liked, "3" disliked, "1" neither); addcomment
        // ?content&skinCode&playerName&commentTime&parentId gives the new id; deletecomment ?id (the author's, with its
        // replies); commentlike ?id&likeStatus ("2" like, "1" take it back, "3" dislike, "4" take that back) answers the counts.
        app.MapPost(Api + "/space/checkcomment", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            var all = store.Table("comments").OfType<JsonObject>().Where(c => c["spaceId"].ToString() == row["spaceId"].ToString()).ToList();
            return new JsonArray(all.Where(c => c["commentId"]?.ToString() is null or "" or "0").Select(c =>
            {
                var top = Comment(store, user, c);
                var subs = all.Where(s => s["commentId"]?.ToString() == c["id"].ToString()).Select(s => (JsonNode)Comment(store, user, s)).ToArray();
                top["subCommentCount"] = subs.Length.ToString();
                top["gameSpaceSubCommentList"] = new JsonArray(subs);
                return (JsonNode)top;
            }).ToArray());
        }));
        app.MapPost(Api + "/space/addcomment", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            var q = request.Query;
            long id = store.NextId();
            store.Table("comments").Add(new JsonObject
            {
                ["id"] = id.ToString(), ["userId"] = user["id"].ToString(), ["spaceId"] = row["spaceId"].ToString(), ["content"] = q["content"].ToString(),
                ["commentId"] = q["parentId"].ToString(), ["skinCode"] = q["skinCode"].ToString(), ["playerName"] = q["playerName"].ToString(),
                ["commentTime"] = q["commentTime"].ToString(),
            });
            return id.ToString();
        }));
        app.MapPost(Api + "/space/deletecomment", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            var comment = store.Find("comments", "id", request.Query["id"]);
            if (comment == null || comment["userId"].ToString() != user["id"].ToString()) return null;
            foreach (var c in store.Table("comments").OfType<JsonObject>().Where(c => c == comment || c["commentId"]?.ToString() == comment["id"].ToString()).ToList())
                store.Table("comments").Remove(c);
            return true;
        }));
        app.MapPost(Api + "/space/commentlike", (HttpRequest request) => OnSpace(store, request, (user, row) =>
        {
            var comment = store.Find("comments", "id", request.Query["id"]);
            string status = request.Query["likeStatus"];
            if (comment == null || status is not ("1" or "2" or "3" or "4")) return null;
            var likes = store.Table("commentLikes");
            var mine = likes.OfType<JsonObject>().FirstOrDefault(l => l["commentId"].ToString() == comment["id"].ToString() && l["userId"].ToString() == user["id"].ToString());
            if (mine != null) likes.Remove(mine);
            if (status is "2" or "3")
                likes.Add(new JsonObject { ["commentId"] = comment["id"].ToString(), ["userId"] = user["id"].ToString(), ["likeStatus"] = status });
            var counts = Comment(store, user, comment);
            return new JsonObject { ["likeCount"] = counts["likeCount"].DeepClone(), ["notLikeCount"] = counts["notLikeCount"].DeepClone() };
        }));

        // The user's materials: list, upload (multipart: fields name, fileType, description, url, seo, unitPrice ...; parts
        // "file" and "thumbnail"), delete ?id, download ?id&thumbnail=True|False.
        app.MapGet(Api + "/material", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(store.Table("materials").OfType<JsonObject>().Where(m => Same(m["userId"], user["id"]))
                    .Select(m => (JsonNode)Material(m)).ToArray()));
        });
        app.MapPost(Api + "/material", async (HttpRequest request) =>
        {
            var (user, f, parts) = await Read(store, request);
            if (user == null) return Reply.NotSignedIn();
            if (!parts.TryGetValue("file", out var file)) return Reply.Status(1003, "no file");
            lock (store.Gate)
            {
                string id = store.NextId().ToString();
                var row = new JsonObject { ["id"] = id, ["userId"] = user["id"].DeepClone(), ["fileName"] = file.Name, ["fileSize"] = file.Bytes.Length };
                foreach (var name in new[] { "name", "fileType", "description", "url", "seo", "unitPrice", "parentMaterialId" })
                    row[name] = f.GetValueOrDefault(name, "");
                files[id] = file.Bytes;
                if (parts.TryGetValue("thumbnail", out var thumb)) { files[id + "/thumbnail"] = thumb.Bytes; row["thumbnailSize"] = thumb.Bytes.Length; }
                store.Table("materials").Add(row);
                return Reply.Ok(new JsonObject { ["id"] = id, ["materialId"] = id, ["seo"] = row["seo"].DeepClone(), ["unitPrice"] = row["unitPrice"].DeepClone() });
            }
        });
        app.MapDelete(Api + "/material", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var row = store.Find("materials", "id", request.Query["id"]);
                if (row == null || !Same(row["userId"], user["id"])) return Reply.Status(1006, "no such file");
                store.Table("materials").Remove(row);
                files.TryRemove(row["id"].ToString(), out _);
                files.TryRemove(row["id"] + "/thumbnail", out _);
                return Reply.Ok(row["id"].ToString());
            }
        });
        app.MapGet(Api + "/material/download", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            string key = request.Query["id"] + (string.Equals(request.Query["thumbnail"], "true", StringComparison.OrdinalIgnoreCase) ? "/thumbnail" : "");
            return files.TryGetValue(key, out var bytes) ? Results.Bytes(bytes, "application/octet-stream") : Results.NotFound();
        });

        // The 3D library (ThreeDLibraryContent): a page of the platform's models, the materials that carry a "modeltype"
        // (e.g. "Furniture & Home"), of the type asked for ?modelType (sent as "Furniture _ Home"), &pageNumber, &pageSize.
        app.MapGet(Api + "/model/search", (HttpRequest request) =>
        {
            static string Kind(string type) => (type ?? "").Replace('&', '_').Replace(" ", "");
            int page = Math.Max(1, int.TryParse(request.Query["pageNumber"], out int n) ? n : 1);
            int size = Math.Max(1, int.TryParse(request.Query["pageSize"], out int z) ? z : 10);
            lock (store.Gate)
            {
                var models = store.Table("materials").OfType<JsonObject>()
                    .Where(m => m["modeltype"] != null && Kind(m["modeltype"].ToString()) == Kind(request.Query["modelType"])).ToList();
                return Reply.Ok(new JsonObject
                {
                    ["total"] = models.Count, ["size"] = size, ["current"] = page, ["pages"] = (models.Count + size - 1) / size,
                    ["records"] = new JsonArray(models.Skip((page - 1) * size).Take(size).Select(m => (JsonNode)Material(m)).ToArray()),
                });
            }
        });

        // The kinds a 3D model can be uploaded as (UploadModel3DPanel's list): the "modelTypes" table.
        app.MapMethods(Api + "/3DModelType", new[] { "GET", "POST" }, (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate) return Reply.Ok(store.Table("modelTypes").DeepClone());
        });

        // E-book pages (UploadEBookPanel): save is multipart {guid, name, pageName, fileType, indexId, file}, data
        // {pageUuid, fileName, fileSize}; userEBookInfo lists the user's books (the first page of each), ebookInfo ?guid
        // the pages of one; delete ?pageUuid or ?guid.
        app.MapPost("/api/v1/game/ebook/save", async (HttpRequest request) =>
        {
            var (user, f, parts) = await Read(store, request);
            if (user == null) return Reply.NotSignedIn();
            if (!parts.TryGetValue("file", out var file)) return Reply.Status(1003, "no file");
            lock (store.Gate)
            {
                var page = new JsonObject { ["pageUuid"] = Guid.NewGuid().ToString("N"), ["userId"] = user["id"].DeepClone(), ["fileName"] = file.Name, ["fileSize"] = file.Bytes.Length };
                foreach (var name in new[] { "guid", "name", "pageName", "fileType", "indexId" }) page[name] = f.GetValueOrDefault(name, "");
                page["data"] = Convert.ToBase64String(file.Bytes);
                store.Table("ebookPages").Add(page);
                return Reply.Ok(Page(page));
            }
        });
        app.MapPost("/api/v1/game/ebook/userEBookInfo", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Pages(store).Where(p => Same(p["userId"], user["id"])).GroupBy(p => p["guid"].ToString())
                    .Select(g => (JsonNode)Page(g.First())).ToArray()));
        });
        app.MapPost("/api/v1/game/ebook/ebookInfo", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Pages(store).Where(p => p["guid"]?.ToString() == request.Query["guid"]).Select(p => (JsonNode)Page(p)).ToArray()));
        });
        app.MapPost("/api/v1/game/ebook/delete", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                foreach (var p in Pages(store).Where(p => Same(p["userId"], user["id"]) && (p["pageUuid"].ToString() == request.Query["pageUuid"] || p["guid"]?.ToString() == request.Query["guid"])).ToList())
                    store.Table("ebookPages").Remove(p);
                return Reply.Ok(true);
            }
        });
    }

    static IEnumerable<JsonObject> Rows(Store store) => store.Table("spaces").OfType<JsonObject>();

    // A space's id is its row id in six digits, the form a link's space id takes (PlayerMapsMgr.AutoTransferAddress).
    static string SpaceId(long id) => id.ToString("D6");

    static IEnumerable<JsonObject> Pages(Store store) => store.Table("ebookPages").OfType<JsonObject>();

    static bool Same(JsonNode a, JsonNode b) => a?.ToString() == b?.ToString();

    static JsonObject Own(Store store, JsonObject user, string spaceId)
    {
        var row = store.Find("spaces", "spaceId", spaceId);
        return row != null && Same(row["userId"], user["id"]) ? row : null;
    }

    // A route on ?spaceId for the signed-in user: act gives the data (null: refused).
    static IResult OnSpace(Store store, HttpRequest request, Func<JsonObject, JsonObject, JsonNode> act)
    {
        var user = store.User(request);
        if (user == null) return Reply.NotSignedIn();
        lock (store.Gate)
        {
            var row = store.Find("spaces", "spaceId", request.Query["spaceId"]);
            if (row == null) return Reply.Status(6005, "space does not exist");
            var data = act(user, row);
            return data == null ? Reply.Status(1007, "not allowed") : Reply.Ok(data);
        }
    }

    // The row as the client reads a space: every field present, detail in Base64, the radio also as audioUrl.
    static JsonObject View(JsonObject row)
    {
        var view = new JsonObject { ["id"] = row["id"].DeepClone(), ["spaceId"] = row["spaceId"].DeepClone(), ["userId"] = row["userId"].DeepClone(), ["createTime"] = row["createTime"]?.DeepClone() ?? "" };
        foreach (var (name, value) in SpaceFields) view[name] = row[name]?.DeepClone() ?? value.DeepClone();
        view["detail"] = Detail(row);
        view["audioUrl"] = view["radioUrl"].DeepClone();
        return view;
    }

    // A seeded detail may be the TemplateData object, or plain text (the space's description only).
    static string Detail(JsonObject row)
    {
        string text = row["detail"]?.ToString() ?? "";
        if (row["detail"] is not JsonObject detail)
        {
            if (Convert.TryFromBase64String(text, new byte[text.Length], out _)) return text;
            detail = new JsonObject { ["spaceName"] = row["name"]?.ToString(), ["description"] = text };
        }
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(detail.ToJsonString()));
    }

    static void Apply(JsonObject row, Dictionary<string, string> f)
    {
        foreach (var (name, value) in SpaceFields)
        {
            if (!f.TryGetValue(name, out var text) || ((name == "detail" || name == "status") && string.IsNullOrEmpty(text))) continue;
            row[name] = value.GetValueKind() switch
            {
                JsonValueKind.True or JsonValueKind.False => text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase),
                JsonValueKind.Number => int.TryParse(text, out int n) ? n : 0,
                _ => text,
            };
        }
        if (f.ContainsKey("status")) row["spaceDeploy"] = row["status"]?.ToString() == "2";
    }

    static void Leave(Store store, JsonObject user)
    {
        foreach (var v in store.Table("spacePlayers").OfType<JsonObject>().Where(v => Same(v["userId"], user["id"])).ToList())
            store.Table("spacePlayers").Remove(v);
    }

    static JsonObject Like(Store store, JsonObject user, JsonObject row) => store.Table("spaceLikes").OfType<JsonObject>()
        .FirstOrDefault(l => Same(l["userId"], user["id"]) && l["spaceId"].ToString() == row["spaceId"].ToString());

    static int Count(JsonNode node) => int.TryParse(node?.ToString(), out int n) ? n : 0;

    // A comment with its counts and the user's own like status.
    static JsonObject Comment(Store store, JsonObject user, JsonObject comment)
    {
        var copy = comment.DeepClone().AsObject();
        var likes = store.Table("commentLikes").OfType<JsonObject>().Where(l => l["commentId"].ToString() == comment["id"].ToString()).ToList();
        copy["likeCount"] = likes.Count(l => l["likeStatus"].ToString() == "2").ToString();
        copy["notLikeCount"] = likes.Count(l => l["likeStatus"].ToString() == "3").ToString();
        copy["likeStatus"] = likes.FirstOrDefault(l => l["userId"].ToString() == user["id"].ToString())?["likeStatus"]?.ToString() ?? "1";
        return copy;
    }

    // An e-book page as the client reads it: its record without the image.
    static JsonObject Page(JsonObject page)
    {
        var copy = page.DeepClone().AsObject();
        copy.Remove("data");
        return copy;
    }

    static JsonObject Material(JsonObject row)
    {
        var m = row.DeepClone().AsObject();
        m.Remove("content");
        m.Remove("thumbnailContent");
        return m;
    }

    static bool Number(string text, out double value) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static double Km(double lat1, double lng1, double lat2, double lng2)
    {
        double rad = Math.PI / 180, dLat = (lat2 - lat1) * rad, dLng = (lng2 - lng1) * rad;
        double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin(dLng / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Sqrt(a));
    }

    // The signed-in user and the request's fields (query, then a JSON, form or multipart body) and files.
    static async Task<(JsonObject User, Dictionary<string, string> Fields, Dictionary<string, (string Name, byte[] Bytes)> Files)> Read(Store store, HttpRequest request)
    {
        var fields = request.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
        var parts = new Dictionary<string, (string, byte[])>();
        using var buffer = new MemoryStream();
        await request.Body.CopyToAsync(buffer);
        byte[] body = buffer.ToArray();
        string type = request.ContentType ?? "";
        if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            Multipart(body, type.Substring(type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"'), fields, parts);
        else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            foreach (var (key, value) in Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(Encoding.UTF8.GetString(body))) fields[key] = value.ToString();
        else if (body.Length > 0)
            try
            {
                if (JsonNode.Parse(body) is JsonObject json)
                    foreach (var (key, value) in json) fields[key] = value?.ToString() ?? "";
            }
            catch (JsonException) { }
        return (store.User(fields.GetValueOrDefault("userId"), fields.GetValueOrDefault("sessionId")), fields, parts);
    }

    // A multipart body split at its boundary lines; a part without a filename is a field. Tolerant of the empty part
    // ToolMgr.HttpUploadFile writes between the fields and the files.
    static void Multipart(byte[] body, string boundary, Dictionary<string, string> fields, Dictionary<string, (string, byte[])> parts)
    {
        byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
        var starts = new List<int>();
        for (int i = body.AsSpan().IndexOf(mark); i >= 0;)
        {
            starts.Add(i);
            int next = body.AsSpan(i + mark.Length).IndexOf(mark);
            i = next < 0 ? -1 : i + mark.Length + next;
        }
        for (int k = 0; k + 1 < starts.Count; k++)
        {
            int from = starts[k] + mark.Length, to = starts[k + 1];
            var part = body.AsSpan(from, to - from);
            if (part.StartsWith("\r\n"u8)) part = part[2..];
            if (part.EndsWith("\r\n"u8)) part = part[..^2];
            int split = part.IndexOf("\r\n\r\n"u8);
            if (split < 0) continue;
            string headers = Encoding.UTF8.GetString(part[..split]);
            string name = Attribute(headers, "name"), file = Attribute(headers, "filename");
            if (name == null) continue;
            var content = part[(split + 4)..];
            if (file != null) parts[name] = (file, content.ToArray());
            else fields[name] = Encoding.UTF8.GetString(content);
        }
    }

    static string Attribute(string headers, string name)
    {
        int at = headers.IndexOf("; " + name + "=\"", StringComparison.OrdinalIgnoreCase);
        if (at < 0) return null;
        at += name.Length + 4;
        return headers.Substring(at, headers.IndexOf('"', at) - at);
    }
}
