// Stand-in for the game's shop server (not available here): the products placed in spaces, the buyer's cart, mailing
// addresses, the countries shipped to and the shipping fees, orders, payments, space tickets, donations and tips.
// Tables: "products" (seeded), "carts", "addresses", "orders" (seeded history), "tickets" and "donations" (seeded terms
// of the ticketed and donation spaces), "payments"; seed entries "countries", "donationTypes", "shopFees" and
// "coinPrices". A pay window is a page of this server that the game opens in a browser: its visit records the payment
// (cart, ticket, tip or donation) as unpaid. No payment can be made here (no payment provider, and this machine has no
// browser): a payment stays unpaid unless a test's own call names it paid (flag "paid" = its payInvokeGUID, POST
// /test/flags/paid). A ticket is valid, and a donation counts in the amount raised, once its payment is paid.
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer.Routes;

public static class Shop
{
    public static void Map(WebApplication app, Store store)
    {
        // ---- products ----

        // ServerSpaceDataRequester.GetSpaceProductsData: every product on sale, as SpaceProduct rows.
        app.MapGet("/api/v1/game/product/listProducts", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            lock (store.Gate) return Reply.Ok(new JsonArray(store.Table("products").Select(p => p.DeepClone()).ToArray()));
        });

        // ModelViewPanel, UIShowPictDescribeAndUrl: the product of a material, "" when the material is not for sale.
        app.MapPost("/api/v1/game/product/getProductInfo", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            var product = store.Find("products", "materialId", request.Query["materialId"]);
            if (product == null) return Reply.Ok(JsonValue.Create(""));
            lock (store.Gate)
                return Reply.Ok(new JsonObject
                {
                    ["uuid"] = (string)product["uuid"], ["productName"] = (string)product["productName"], ["unitPrice"] = (string)product["unitPrice"],
                    ["discount"] = (string)product["discount"], ["virtualProd"] = (string)product["virtualProd"], ["materialId"] = product["materialId"].ToString(),
                    ["materialDesc"] = (string)product["desc"], ["userId"] = product["creatorId"].ToString(),
                });
        });

        // The owner's new price, discount and description (AddModelToShoppingCart, UIShowPictDescribeAndUrl).
        app.MapPost("/api/v1/game/product/client/update", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            var product = store.Find("products", "uuid", request.Query["uuid"]);
            if (product == null || product["creatorId"].ToString() != user["id"].ToString()) return Reply.Status(2003, "not the product's owner", JsonValue.Create(""));
            if (!double.TryParse(request.Query["unitPrice"], NumberStyles.Float, CultureInfo.InvariantCulture, out double price) || price < 0
                || !double.TryParse(request.Query["discount"], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                return Reply.Status(2002, "price or discount is not a number", JsonValue.Create(""));
            lock (store.Gate)
            {
                product["unitPrice"] = request.Query["unitPrice"].ToString();
                product["discount"] = request.Query["discount"].ToString();
                if (request.Query.ContainsKey("materialDesc")) product["desc"] = request.Query["materialDesc"].ToString();
                product["updateTime"] = Now();
            }
            return Reply.Ok(JsonValue.Create((string)product["uuid"]));
        });

        // ---- the cart (buyerId and sessionId in the query; the form body is not read) ----

        app.MapPost("/api/v1/shopping/cart/query", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            var line = CartLine(store, buyer, request.Query["productUUID"]);
            return Reply.Ok(line == null ? new JsonObject { ["operate"] = "0" } : new JsonObject { ["operate"] = "1", ["amount"] = line["amount"].ToString() });
        }));

        app.MapPost("/api/v1/shopping/cart/add", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            string uuid = request.Query["productUUID"];
            if (store.Find("products", "uuid", uuid) == null || !int.TryParse(request.Query["amount"], out int amount) || amount < 1)
                return Reply.Status(2002, "no such product or amount", JsonValue.Create(""));
            lock (store.Gate)
            {
                var line = CartLine(store, buyer, uuid);
                if (line == null)
                    store.Table("carts").Add(line = new JsonObject { ["id"] = store.NextId(), ["buyerId"] = buyer, ["productUUID"] = uuid, ["amount"] = 0, ["bchecked"] = "1" });
                line["amount"] = (int)line["amount"] + amount;
                line["bchecked"] = request.Query["bChecked"].FirstOrDefault() ?? "1";
                return Reply.Ok(JsonValue.Create(line["id"].ToString()));
            }
        }));

        // A new amount (the increase, decrease and re-add paths) and/or the selection (bChecked).
        app.MapPost("/api/v1/shopping/cart/update", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            lock (store.Gate)
            {
                var line = CartLine(store, buyer, request.Query["productUUID"]);
                if (line == null) return Reply.Status(2002, "not in the cart", JsonValue.Create(""));
                if (request.Query.ContainsKey("amount"))
                {
                    if (!int.TryParse(request.Query["amount"], out int amount) || amount < 1) return Reply.Status(2002, "bad amount", JsonValue.Create(""));
                    line["amount"] = amount;
                }
                if (request.Query.ContainsKey("bChecked")) line["bchecked"] = request.Query["bChecked"].ToString();
                return Reply.Ok(JsonValue.Create(line["id"].ToString()));
            }
        }));

        app.MapPost("/api/v1/shopping/cart/delete", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            lock (store.Gate)
            {
                var line = CartLine(store, buyer, request.Query["productUUID"]);
                if (line == null) return Reply.Ok(JsonValue.Create(""));
                store.Table("carts").Remove(line);
                return Reply.Ok(JsonValue.Create(line["id"].ToString()));
            }
        }));

        // UIShoppingCart: the buyer's lines with the product's name and the price paid for one (the discount taken off).
        app.MapPost("/api/v1/shopping/cart/list", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            lock (store.Gate)
            {
                var lines = store.Table("carts").OfType<JsonObject>().Where(l => (long)l["buyerId"] == buyer).Select(l =>
                {
                    var product = store.Find("products", "uuid", (string)l["productUUID"]);
                    return (JsonNode)new JsonObject
                    {
                        ["productUUID"] = (string)l["productUUID"], ["productName"] = (string)product?["productName"],
                        ["unitPrice"] = product == null ? "0" : PaidPrice(product), ["amount"] = l["amount"].ToString(), ["bchecked"] = (string)l["bchecked"],
                    };
                });
                return Reply.Ok(new JsonArray(lines.ToArray()));
            }
        }));

        app.MapPost("/api/v1/shopping/cart/queryExpressFee", (HttpRequest request) => WithBuyer(store, request, _ => Reply.Ok(store.Seed("shopFees"))));

        // The price of the cart in a coin (payMethod 2 Eth, 3 Matic, 5 MMVR: the seed's "coinPrices", dollars a coin), as
        // UIShoppingCart totals it in dollars: every line at the price paid for one, and the fee of the expressType (1
        // regular, 2 express). Another pay method has no quote ("").
        app.MapPost("/api/v1/game/pay/client/app/pricevo", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            var coin = store.Seed("coinPrices")?[request.Query["payMethod"].ToString()];
            if (coin == null) return Reply.Ok(JsonValue.Create(""));
            lock (store.Gate)
            {
                double total = store.Table("carts").OfType<JsonObject>().Where(l => (long)l["buyerId"] == buyer).Sum(l =>
                    store.Find("products", "uuid", (string)l["productUUID"]) is JsonObject product ? Number(PaidPrice(product)) * (int)l["amount"] : 0);
                total += Number((string)store.Seed("shopFees")[request.Query["expressType"] == "1" ? "regularFee" : "expressFee"]);
                return Reply.Ok(new JsonObject { ["exchangeValue"] = Math.Round(total / Number((string)coin), 6).ToString(CultureInfo.InvariantCulture) });
            }
        }));

        app.MapPost("/api/v1/game/merchant/policy/client/country/init", (HttpRequest request) => WithBuyer(store, request, _ => Reply.Ok(store.Seed("countries"))));

        // ---- mailing addresses (userId and sessionId) ----

        app.MapGet("/api/v1/game/mailing/list", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
                return Reply.Ok(new JsonArray(store.Table("addresses").OfType<JsonObject>().Where(a => a["userId"].ToString() == user["id"].ToString())
                    .Select(a => a.DeepClone()).ToArray()));
        });

        app.MapPost("/api/v1/game/mailing/client/save", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            var fields = new[] { "countryName", "city", "postcode", "street", "mobilePhone", "recipientUserName", "state" };
            if (fields.Skip(1).Any(f => string.IsNullOrWhiteSpace(request.Query[f]))) return Reply.Status(2002, "address incomplete", JsonValue.Create(""));
            var address = new JsonObject { ["uuid"] = Guid.NewGuid().ToString(), ["userId"] = user["id"].DeepClone() };
            foreach (var f in fields) address[f] = request.Query[f].ToString();
            lock (store.Gate) store.Table("addresses").Add(address);
            return Reply.Ok(JsonValue.Create((string)address["uuid"]));
        });

        app.MapPost("/api/v1/game/mailing/client/delete", (HttpRequest request) =>
        {
            var user = store.User(request);
            if (user == null) return Reply.NotSignedIn();
            lock (store.Gate)
            {
                var address = store.Table("addresses").OfType<JsonObject>().FirstOrDefault(a => (string)a["uuid"] == request.Query["uuid"] && a["userId"].ToString() == user["id"].ToString());
                if (address != null) store.Table("addresses").Remove(address);
                return Reply.Ok(JsonValue.Create(address == null ? "" : (string)address["uuid"]));
            }
        });

        // ---- payments: the status of a pay window (cart, ticket, tip, donation) ----

        // 3 paid, 5 cancelled, anything else still waiting: a payment made in a browser never reaches this machine, so the
        // answer is "1" (waiting to be paid) until the code gives up, unless a test's own call named the payment paid.
        app.MapPost("/api/v1/game/pay/client/payStatus", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            string guid = request.Query["payInvokeGUID"];
            bool paid = Payments(store, buyer).Any(p => (string)p["payInvokeGUID"] == guid && (string)p["payStatus"] == "3");
            return Reply.Ok(new JsonObject { ["payInvokeGUID"] = guid, ["payStatus"] = paid ? "3" : "1" });
        }));

        // The pay windows (UIShoppingCart, UITicketPayInfo, UITipsAndDonation open them in the browser): the visit
        // records the payment, unpaid, and the page says that no payment provider can be reached from here.
        foreach (string kind in new[] { "pay", "ticket", "tip", "donate" })
            app.MapGet($"/api/v1/game/{kind}/client/payWindow", (HttpRequest request) => WithBuyer(store, request, buyer =>
            {
                var q = request.Query;
                var payment = new JsonObject { ["payInvokeGUID"] = q["payInvokeGUID"].ToString(), ["kind"] = kind, ["buyerId"] = buyer, ["payStatus"] = "1", ["createTime"] = Now() };
                foreach (string field in new[] { "spaceId", "ticketType", "amountDollar", "message", "expressType", "addressUUID" })
                    if (q.ContainsKey(field)) payment[field] = q[field].ToString();
                lock (store.Gate) store.Table("payments").Add(payment);
                return Results.Content($"<html><body><p>Payment {payment["payInvokeGUID"]} ({kind}) waits: no payment provider can be reached from here.</p></body></html>", "text/html");
            }));

        // ---- orders (UIShippingRecord) ----

        // The buyer's orders of a status (0: all), newest first.
        app.MapPost("/api/v1/order/client/buyer/list", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            int.TryParse(request.Query["payStatus"], out int status);
            lock (store.Gate)
            {
                var records = Orders(store, buyer).Where(o => status == 0 || (int)o["payStatus"] == status).OrderByDescending(o => (string)o["updateTime"])
                    .Select(o => (JsonNode)new JsonObject { ["orderId"] = (string)o["orderId"], ["payStatus"] = (int)o["payStatus"], ["updateTime"] = (string)o["updateTime"] });
                var list = new JsonArray(records.ToArray());
                return Reply.Ok(new JsonObject { ["total"] = list.Count, ["records"] = list });
            }
        }));

        app.MapPost("/api/v1/order/client/list/detail", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            lock (store.Gate)
            {
                var order = Orders(store, buyer).FirstOrDefault(o => (string)o["orderId"] == request.Query["orderId"]);
                return order == null ? Reply.Ok(JsonValue.Create("")) : Reply.Ok(Items(store, order));
            }
        }));

        // Orders still waiting for payment (status 1); searchDays is not applied (the seeded history is dated).
        app.MapPost("/api/v1/game/pay/client/unpaidRecords", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Orders(store, buyer).Where(o => (int)o["payStatus"] == 1)
                    .Select(o => (JsonNode)new JsonObject { ["payInvokeGUID"] = (string)o["payInvokeGUID"], ["updateTime"] = (string)o["updateTime"] }).ToArray()));
        }));

        app.MapPost("/api/v1/order/client/buyer/listAndDetail2", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            lock (store.Gate)
                return Reply.Ok(new JsonArray(Orders(store, buyer).Where(o => (string)o["payInvokeGUID"] == request.Query["payInvokeGUID"])
                    .Select(o => (JsonNode)new JsonObject { ["orderId"] = (string)o["orderId"], ["detailList"] = Items(store, o) }).ToArray()));
        }));

        // ---- a space's ticket ----

        // ToolMgr.SavaTicketData: the owner's terms, saved with the space (one row per space).
        app.MapPost("/api/v1/game/ticket/client/add", (HttpRequest request) => SaveTerms(store, request, "tickets",
            "spaceHeight", "dayTicket", "monthlyTicket", "seasonTicket", "annualTicket", "foreverTicket", "enable", "description"));

        // ToolMgr.GetTicketData: the ticket of a space, as a list.
        app.MapPost("/api/v1/game/ticket/client/exist/ticket", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            var ticket = store.Find("tickets", "spaceId", request.Query["spaceId"]);
            return Reply.Ok(ticket == null ? new JsonArray() : new JsonArray(ticket.DeepClone()));
        });

        // ToolMgr.GetTicketPayInfo: whether the buyer holds a valid ticket of the space, a paid one whose time (ticketType
        // 1 a day, 2 a month, 3 a season, 4 a year, 5 for ever) since its payment has not run out.
        app.MapPost("/api/v1/game/ticket/client/check/expiration", (HttpRequest request) => WithBuyer(store, request, buyer =>
        {
            string space = request.Query["spaceId"];
            bool valid = Payments(store, buyer).Any(p => (string)p["kind"] == "ticket" && (string)p["payStatus"] == "3" && (string)p["spaceId"] == space
                && (string)p["ticketType"] is string type && DateTime.Parse((string)p["paidTime"], CultureInfo.InvariantCulture) is DateTime paid
                && (type == "5" || DateTime.Now < type switch { "1" => paid.AddDays(1), "2" => paid.AddMonths(1), "3" => paid.AddMonths(3), "4" => paid.AddYears(1), _ => paid }));
            return Reply.Ok(new JsonObject { ["spaceId"] = space, ["ticketValid"] = valid ? 1 : 0 });
        }));

        // ---- donations ----

        app.MapPost("/api/v1/game/donate/client/save", (HttpRequest request) => SaveTerms(store, request, "donations",
            "name", "raiseFund", "donateType", "validMonth", "description", "enable"));

        app.MapPost("/api/v1/game/donate/client/list/donateType", (HttpRequest request) =>
            store.User(request) == null ? Reply.NotSignedIn() : Reply.Ok(store.Seed("donationTypes")));

        // UITipsAndDonation: the space's donation with the amount given so far, its paid donations' sum.
        app.MapPost("/api/v1/game/donate/client/query", (HttpRequest request) =>
        {
            if (store.User(request) == null) return Reply.NotSignedIn();
            var donation = store.Find("donations", "spaceId", request.Query["spaceId"]);
            if (donation == null) return Reply.Ok(JsonValue.Create(""));
            Settle(store);
            lock (store.Gate)
            {
                var data = donation.DeepClone().AsObject();
                data["totalDonateAmount"] = store.Table("payments").OfType<JsonObject>()
                    .Where(p => (string)p["kind"] == "donate" && (string)p["payStatus"] == "3" && (string)p["spaceId"] == (string)donation["spaceId"])
                    .Sum(p => decimal.TryParse((string)p["amountDollar"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal a) ? a : 0).ToString(CultureInfo.InvariantCulture);
                return Reply.Ok(data);
            }
        });
    }

    // The payment that a test's own call named paid (flag "paid" = its payInvokeGUID) is paid from now on.
    static void Settle(Store store)
    {
        lock (store.Gate)
            if (store.TestFlags.TryGetValue("paid", out string guid)
                && store.Table("payments").OfType<JsonObject>().FirstOrDefault(p => (string)p["payInvokeGUID"] == guid) is JsonObject payment)
            {
                (payment["payStatus"], payment["paidTime"]) = ("3", Now());
                store.TestFlags.TryRemove("paid", out _);
            }
    }

    // The buyer's recorded payments, after the test's flag is settled (a copy made under the lock).
    static List<JsonObject> Payments(Store store, long buyer)
    {
        Settle(store);
        lock (store.Gate)
            return store.Table("payments").OfType<JsonObject>().Where(p => (long)p["buyerId"] == buyer).Select(p => p.DeepClone().AsObject()).ToList();
    }

    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    // The signed-in buyer (buyerId and sessionId) for the action, else the not-signed-in reply.
    static IResult WithBuyer(Store store, HttpRequest request, Func<long, IResult> action)
    {
        var buyer = store.User(request.Query["buyerId"], request.Query["sessionId"]);
        return buyer == null ? Reply.NotSignedIn() : action((long)buyer["id"]);
    }

    static JsonObject CartLine(Store store, long buyer, string uuid)
    {
        lock (store.Gate)
            return store.Table("carts").OfType<JsonObject>().FirstOrDefault(l => (long)l["buyerId"] == buyer && (string)l["productUUID"] == uuid);
    }

    // The price of one unit after the discount (a 0-10 scale: 8 pays 8/10; 0 or 10 and above pay the full price).
    static string PaidPrice(JsonObject product)
    {
        double price = double.Parse((string)product["unitPrice"], CultureInfo.InvariantCulture);
        double.TryParse((string)product["discount"], NumberStyles.Float, CultureInfo.InvariantCulture, out double discount);
        if (discount > 0 && discount < 10) price = Math.Round(price * discount / 10, 2);
        return price.ToString(CultureInfo.InvariantCulture);
    }

    static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

    static IEnumerable<JsonObject> Orders(Store store, long buyer) => store.Table("orders").OfType<JsonObject>().Where(o => (long)o["buyerId"] == buyer);

    // An order's lines with their products, as the order pages read them.
    static JsonArray Items(Store store, JsonObject order) => new(((JsonArray)order["items"]).Select(i =>
    {
        var product = store.Find("products", "uuid", (string)i["productUUID"]);
        return (JsonNode)new JsonObject
        {
            ["productUUID"] = (string)i["productUUID"], ["amount"] = i["amount"].ToString(), ["unitPrice"] = (string)i["unitPrice"],
            ["productName"] = (string)product?["productName"], ["materialId"] = product?["materialId"]?.ToString(), ["fileName"] = (string)product?["fileName"],
            ["virtualProd"] = (string)product?["virtualProd"], ["createTime"] = (string)order["createTime"],
        };
    }).ToArray());

    // The owner's ticket or donation terms of a space, one row per space, from the query.
    static IResult SaveTerms(Store store, HttpRequest request, string table, params string[] fields)
    {
        var user = store.User(request);
        if (user == null) return Reply.NotSignedIn();
        string spaceId = request.Query["spaceId"];
        if (string.IsNullOrEmpty(spaceId)) return Reply.Status(2002, "no space", JsonValue.Create(""));
        lock (store.Gate)
        {
            var row = store.Find(table, "spaceId", spaceId);
            if (row == null) store.Table(table).Add(row = new JsonObject { ["id"] = store.NextId(), ["spaceId"] = spaceId });
            row["userId"] = user["id"].DeepClone();
            foreach (var f in fields) row[f] = request.Query[f].ToString();
            return Reply.Ok(JsonValue.Create(row["id"].ToString()));
        }
    }
}
