// Stand-in for the game's game servers (not available here): the Hunt2Earn treasure hunt (/api/v1/game/treasure/*: the
// hinted chest and opening it, keys, coins), the coins and chests of a space (/api/v1/space/treasure/*)
// and the roulette (/api/v1/roulette/*). Hunt chests are the seed's "treasures" table; a space chest deals the seed's
// "chestRewards" in turn; each player's keys, coins, treasures, dollars and MMVR are a row of "treasureBags" (made from
// "treasureBagDefaults" on first use). Buying roulette chips is a payment: it stays unpaid unless a test's own call set
// the "buyindollar" flag to "paid".
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Games
{
    // Treasure type codes as the client shows them (TreatureTipPanel, TreasureListPanel): 0 coin, 1 gold, 2 silver, 3 diamond, 4 ruby.
    static readonly string[] TreasureNames = { "coin", "gold", "silver", "diamond", "ruby" };

    public static void Map(WebApplication app, Store store)
    {
        // ---- the treasure hunt (TreasureResourceRetriver) ----

        // The next chest not yet opened in the scene ("GROUND" on the map, "WATER" under water); 6005 when none is left. Its
        // address is "lat,lng,height", the form the client's teleport takes.
        app.MapGet("/api/v1/game/treasure/tip", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            string scene = request.Query["sceneName"];
            lock (store.Gate)
            {
                var chest = store.Table("treasures").OfType<JsonObject>().FirstOrDefault(t => (string)t["scene"] == scene && !Opened(t));
                if (chest == null) return Reply.Status(6005, "no treasure", "There is no treasure chest here now.");
                double lat = (double)chest["lat"], lng = (double)chest["lng"];
                return Reply.Ok(new JsonObject
                {
                    ["summaryId"] = (string)chest["summaryId"], ["name"] = (string)chest["name"],
                    ["point"] = new JsonObject { ["lng"] = lng, ["lat"] = lat },
                    ["flyPoint"] = new JsonObject { ["lng"] = lng, ["lat"] = lat },
                    ["scenePoint"] = new JsonObject { ["scene"] = scene, ["x"] = (double?)chest["x"] ?? 0, ["y"] = (double?)chest["y"] ?? 0, ["z"] = (double?)chest["z"] ?? 0 },
                    ["address"] = (string)chest["address"] ?? "",
                });
            }
        });

        // Opens the hinted chest once with one of the player's keys: its treasure (as Treasure), which goes to the player's
        // bag; 6006 when it is open already or unknown, 400 without a key. The hunt goes on: a new chest of the same kind
        // is hidden at the same place.
        app.MapGet("/api/v1/game/treasure/open", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var chest = store.Find("treasures", "summaryId", request.Query["summaryId"]);
                if (chest == null || Opened(chest)) return Reply.Status(6006, "opened", "This treasure chest has been opened.");
                var bag = Bag(store, user);
                if ((int)bag["keys"] < 1) return Reply.Status(400, "no key", "You do not have a key.");
                bag["keys"] = (int)bag["keys"] - 1;
                chest["opened"] = true;
                var next = chest.DeepClone().AsObject();
                long id = store.NextId();
                (next["id"], next["summaryId"], next["opened"]) = (id, "hunt-" + id, false);
                store.Table("treasures").Add(next);
                int type = (int)chest["type"];
                AddTreasure(bag, type, (int)chest["treasureNumber"]);
                return Reply.Ok(new JsonObject
                {
                    ["treasureId"] = (long)chest["id"], ["treasureName"] = TreasureNames[type], ["treasureNumber"] = (int)chest["treasureNumber"],
                    ["treasureChestId"] = (long)chest["id"], ["treasureChestName"] = (string)chest["name"], ["desc"] = (string)chest["desc"] ?? "",
                    ["level"] = (int?)chest["level"] ?? 1, ["type"] = type,
                });
            }
        });

        // Keys: GET the count (the server calls it keyNumber), POST one more (a key earned by a right answer).
        app.MapGet("/api/v1/game/treasure/key", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate) return Reply.Ok(new JsonObject { ["id"] = (long)user["id"], ["userId"] = (long)user["id"], ["keyNumber"] = (int)Bag(store, user)["keys"] });
        });
        app.MapPost("/api/v1/game/treasure/key", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate) { var bag = Bag(store, user); bag["keys"] = (int)bag["keys"] + 1; }
            return Reply.Ok("true");
        });

        // Coins: GET the count; POST adds one (TreasureMgr, query type) or "number" (a space's CoinItem_Qi, a form).
        app.MapGet("/api/v1/game/treasure/coin", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate) return Reply.Ok((int)Bag(store, user)["coins"]);
        });
        app.MapPost("/api/v1/game/treasure/coin", async (HttpRequest request) =>
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            var user = store.User(request) ?? (form != null ? store.User(form["userId"], form["sessionId"]) : null);
            if (user == null) return Reply.NotSignedIn();
            int number = form != null && int.TryParse(form["number"], out int n) ? n : 1;
            if (number < 1) return Reply.Status(400, "bad number", "false");
            lock (store.Gate) { var bag = Bag(store, user); bag["coins"] = (int)bag["coins"] + number; }
            return Reply.Ok("true");
        });

        // ---- a space's coins and chests (SpaceTemplate, ChestItem_Qi, TreasureListPanel) ----

        // Whether the space holds a party now (its party spawn settings apply): no party is held here.
        app.MapGet("/api/v1/space/treasure/intoParty", (HttpRequest request) =>
            store.User(request) == null ? Reply.NotSignedIn() : Reply.Ok(JsonValue.Create(false)));

        // A chest appears: it gets a summary id and the next reward of the seed's list.
        app.MapGet("/api/v1/space/treasure/into", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var rewards = store.Table("chestRewards").OfType<JsonObject>().ToList();
                var chests = store.Table("spaceChests");
                var reward = rewards[chests.Count % rewards.Count];
                string summaryId = "chest-" + store.NextId();
                chests.Add(new JsonObject { ["summaryId"] = summaryId, ["type"] = (int)reward["type"], ["treasureNumber"] = (int)reward["treasureNumber"] });
                return Reply.Ok(new JsonObject { ["summaryId"] = summaryId });
            }
        });

        // The chest opens once for the player who reached it: its reward goes to the bag.
        app.MapGet("/api/v1/space/treasure/open", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var chest = store.Find("spaceChests", "summaryId", request.Query["summaryId"]);
                if (chest == null || chest["openedBy"] != null) return Reply.Status(6006, "no such chest");
                chest["openedBy"] = (long)user["id"];
                int type = (int)chest["type"], number = (int)chest["treasureNumber"];
                var bag = Bag(store, user);
                if (type == 0) bag["coins"] = (int)bag["coins"] + number; else AddTreasure(bag, type, number);
                return Reply.Ok(new JsonObject { ["treasureName"] = TreasureNames[type], ["treasureNumber"] = number, ["type"] = type });
            }
        });

        app.MapGet("/api/v1/space/treasure/bag", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var bag = Bag(store, user);
                return Reply.Ok(new JsonObject { ["coinCount"] = (int)bag["coins"], ["treasures"] = bag["treasures"].DeepClone() });
            }
        });

        // ---- the roulette (UIRouletteCarryChips, GameHandler, GameRoomItem's fortune wheel) ----

        // The space that holds the roulette: "lng,lat,height" of the first space of game type 1.
        app.MapPost("/api/v1/roulette/space/roulettespace", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            var space = store.Find("spaces", "gameType", "1");
            if (space == null) return Reply.Status(404, "no roulette space", "");
            return Reply.Ok($"{space["posX"]},{space["posY"]},{space["posZ"]}", "OK");
        });

        // Settles the player's open round, if any (its uuid, else empty): the chips left go back to the dollars. The chips
        // are the buy-in, and each stored bet as GameHandler.setChipsInfo counts it: the stake ("multiple") goes, and
        // when the number bet on ("bet") is the wheel's ("gameResult") the bet times the stake comes back.
        app.MapPost("/api/v1/roulette/game/roulette/mandatorysettlement", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var round = store.Table("rouletteRounds").OfType<JsonObject>().FirstOrDefault(r => (long)r["userId"] == (long)user["id"] && r["settled"] == null);
                if (round == null) return Reply.Ok("");
                decimal chips = Amount(round["buyindollar"]);
                foreach (var bet in ((JsonArray)round["bets"]).OfType<JsonObject>())
                {
                    decimal number = Amount(bet["bet"]), stake = Amount(bet["multiple"]);
                    chips = Math.Max(0, chips - stake + (number == Amount(bet["gameResult"]) ? number * stake : 0));
                }
                round["settled"] = true;
                var bag = Bag(store, user);
                bag["dollar"] = Amount(bag["dollar"]) + chips;
                return Reply.Ok((string)round["gameUuid"]);
            }
        });

        // The balances the carry-in panel shows.
        app.MapPost("/api/v1/roulette/game/user/treasure", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var bag = Bag(store, user);
                return Reply.Ok(new JsonObject
                {
                    ["treasures"] = bag["treasures"].DeepClone(), ["coinCount"] = bag["coins"].ToString(),
                    ["mmvr"] = bag["mmvr"].ToString(), ["dollar"] = bag["dollar"].ToString(),
                });
            }
        });

        // Buying chips with dollars is a payment: unpaid here, so no round starts. Paid (a test's flag): a new round with
        // the amount, taken off the dollars.
        app.MapPost("/api/v1/roulette/game/buyindollar", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            if (!decimal.TryParse(request.Query["buyindollar"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount) || amount <= 0)
                return Reply.Status(400, "bad amount", "");
            if (!store.TestFlags.TryGetValue("buyindollar", out string paid) || paid != "paid") return Reply.Status(6001, "payment not completed", "");
            lock (store.Gate)
            {
                var bag = Bag(store, user);
                decimal dollars = decimal.Parse(bag["dollar"].ToString(), CultureInfo.InvariantCulture);
                if (amount > dollars) return Reply.Status(6002, "not enough dollars", "");
                bag["dollar"] = dollars - amount;
                string uuid = Guid.NewGuid().ToString("N");
                store.Table("rouletteRounds").Add(new JsonObject { ["gameUuid"] = uuid, ["userId"] = (long)user["id"], ["buyindollar"] = amount, ["bets"] = new JsonArray() });
                return Reply.Ok(new JsonObject { ["gameUuid"] = uuid, ["buyindollar"] = amount.ToString(CultureInfo.InvariantCulture) });
            }
        });

        // A bet of the round: {bet, multiple, gameResult, gameUuid}; kept with its round.
        app.MapPost("/api/v1/roulette/game/roulette/bet", async (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            var body = await Store.Body(request);
            lock (store.Gate)
            {
                var round = store.Find("rouletteRounds", "gameUuid", body?["gameUuid"]?.ToString());
                if (round == null || (long)round["userId"] != (long)user["id"] || round["settled"] != null) return Reply.Status(6003, "no open round", JsonValue.Create(false));
                ((JsonArray)round["bets"]).Add(body.DeepClone());
                return Reply.Ok(JsonValue.Create(true));
            }
        });

    }

    // A number the client sent or the store holds (text or JSON number); 0 when it is none.
    static decimal Amount(JsonNode node) => decimal.TryParse(node?.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal n) ? n : 0;

    static bool Opened(JsonObject chest) => chest["opened"] is JsonValue v && v.TryGetValue(out bool b) && b;

    // The player's bag, made from the seed's defaults on first use (under store.Gate).
    static JsonObject Bag(Store store, JsonObject user)
    {
        var bag = store.Find("treasureBags", "userId", user["id"].ToString());
        if (bag != null) return bag;
        bag = store.Seed("treasureBagDefaults")?.AsObject() ?? new JsonObject();
        bag["userId"] = (long)user["id"];
        foreach (string field in new[] { "keys", "coins", "mmvr", "dollar" }) bag[field] ??= 0;
        bag["treasures"] ??= new JsonArray();
        store.Table("treasureBags").Add(bag);
        return bag;
    }

    static void AddTreasure(JsonObject bag, int type, int number)
    {
        var treasures = (JsonArray)bag["treasures"];
        var row = treasures.OfType<JsonObject>().FirstOrDefault(t => (int)t["treasureType"] == type);
        if (row == null) treasures.Add(row = new JsonObject { ["treasureName"] = TreasureNames[type], ["treasureNumber"] = 0, ["treasureType"] = type });
        row["treasureNumber"] = (int)row["treasureNumber"] + number;
    }
}
