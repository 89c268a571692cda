// Stand-in for the game's account server (not available here): sign-in (platform, visitor, third-party), points
// and grades, the player's skin. Accounts are the "accounts" table of the store; a new account takes the seed's
// "accountDefaults".
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Account
{
    // The grade names the client knows (UIMain.getPersonalGrade), ten points each.
    static readonly string[] Grades = { "Beginner", "Apprentice", "Fellow", "Expert", "Senior", "Master", "Grand Master", "Legend", "Unreal" };

    public static void Map(WebApplication app, Store store)
    {
        // PlatformLogin: {email, password}. An unknown visitor address (<guid>@visitor.vst) is registered on its first
        // sign-in with the password it sends.
        app.MapPost("/calrinia/game/login", async (HttpRequest request) =>
        {
            var body = await Store.Body(request);
            string email = body?["email"]?.ToString().Trim(), password = body?["password"]?.ToString() ?? "";
            var account = store.Find("accounts", "email", email);
            if (account == null && email != null && email.EndsWith("@visitor.vst", StringComparison.OrdinalIgnoreCase))
                account = NewAccount(store, email, password, "Visitor" + email.Substring(0, Math.Min(8, email.IndexOf('@'))));
            if (account == null) return Reply.Status(2004, "Email does not exist");
            if (account["password"]?.ToString() != password) return Reply.Status(2005, "Password is incorrect");
            return Reply.Ok(SignIn(store, account));
        });

        // MSGoogleLogin: {email, username, avatar, source, uuid} of a user the sign-in service vouched for; the account
        // of that email, made on first use.
        app.MapPost("/app/game/thirdlogin", async (HttpRequest request) =>
        {
            var body = await Store.Body(request);
            string email = body?["email"]?.ToString();
            if (string.IsNullOrEmpty(email)) return Reply.Status(2004, "Email does not exist");
            var account = store.Find("accounts", "email", email) ?? NewAccount(store, email, null, body["username"]?.ToString() ?? email);
            return Reply.Ok(SignIn(store, account));
        });

        // ToolMgr.AddIntegralValue: one point per action (query userId, sessionId, actionType).
        app.MapPost("/api/v1/game/editor/integral/add", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            lock (store.Gate) account["integral"] = Points(account) + 1;
            return Reply.Ok(Grade(store, account));
        });

        app.MapPost("/api/v1/game/editor/integral/getUserGrade", (HttpRequest request) =>
        {
            var account = store.User(request);
            return account == null ? Reply.NotSignedIn() : Reply.Ok(Grade(store, account));
        });

        app.MapPost("/api/v1/user/updateSkin", (HttpRequest request) =>
        {
            var account = store.User(request);
            if (account == null) return Reply.NotSignedIn();
            lock (store.Gate) account["skin"] = request.Query["skin"].ToString();
            return Reply.Ok();
        });
    }

    static JsonObject NewAccount(Store store, string email, string password, string username)
    {
        lock (store.Gate)
        {
            var account = store.Find("accounts", "email", email);
            if (account != null) return account;
            account = store.Seed("accountDefaults")?.AsObject() ?? new JsonObject();
            account["id"] = store.NextId();
            account["email"] = email;
            account["password"] = password;
            account["username"] = username;
            store.Table("accounts").Add(account);
            return account;
        }
    }

    // LoginData as PlatformLogin and MSGoogleLogin read it, with a new session.
    static JsonObject SignIn(Store store, JsonObject account)
    {
        lock (store.Gate)
        {
            var data = new JsonObject { ["sessionId"] = store.OpenSession(account) };
            foreach (string field in new[] { "username", "id", "skin", "skinType", "googleMapKey", "photonMeetingKey", "chatgptKey", "longitude", "latitude", "height", "rotat_y", "mirror", "admin" })
                data[field] = account[field]?.DeepClone();
            return data;
        }
    }

    static int Points(JsonObject account) => account["integral"] is JsonValue v && v.TryGetValue(out int n) ? n : 0;

    // PersonalGradeData: the grade of the points and the progress in it (exp of 10, as UIMain shows it).
    static JsonObject Grade(Store store, JsonObject account)
    {
        lock (store.Gate)
        {
            int points = Points(account), level = Math.Min(points / 10, Grades.Length - 1);
            int exp = level == Grades.Length - 1 ? 10 : points % 10;
            return new JsonObject
            {
                ["id"] = account["id"]?.DeepClone(), ["userId"] = account["id"]?.DeepClone(), ["integral"] = points,
                ["exp"] = exp.ToString(), ["grade"] = Grades[level], ["propportion"] = exp * 10 + "%",
            };
        }
    }
}
