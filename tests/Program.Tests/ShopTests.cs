using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using MetaMask.Transports.Unity.UI;
using MetaMask.Unity;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using JObject = Mapbox.Json.Linq.JObject;
using Object = UnityEngine.Object;

// The shop: products of a space, the add-to-cart panel, tickets, tips, the wallet's NFTs. Panels open as the game opens
// them (UIMgr.Open2DUI with its args; the prefab cached in AssetMgr, its widgets wired as in the editor); UnityWebRequest
// calls are answered by a local server. The calls made with HttpWebRequest over https with a strict certificate check
// (cart add/list/update, the ticket check and ticket data, the donation query, UIShoppingCart's Awake) cannot be sent to
// PROGRAM_SERVER and are not reached here.
public class ShopTests : IDisposable
{
    readonly GameObject fw, prefabs = new GameObject("Prefabs");
    readonly List<GameObject> made = new();
    LocalServer server;
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId, spaceId = LocalData.currSpaceId;
    readonly TemplateData template = LocalData.currTemplateData;
    readonly Dictionary<string, SpaceProduct> products = new(Constant.productDict);
    readonly bool isDonation = Constant.isDonationBtn, otherInterac = LocalData.isOtherInterac, canCtrlUser = LocalData.isCanCtrlUser;
    readonly CalriNiaNFTCollection nfts = NetData.calriNiaNFTCollection;
    readonly Dictionary<FieldInfo, object> ticketSettings = typeof(LocalDataOther).GetFields(BindingFlags.Public | BindingFlags.Static)
        .Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
    static readonly List<string> OpenedUrls = (List<string>)typeof(Application).GetField("OpenedUrls", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    public ShopTests()
    {
        GameStart.CurrentUserId = "7";
        GameStart.SessionId = "abc";
        LocalData.currSpaceId = "sp-1";
        prefabs.SetActive(false);   // assets: not in the scene, copies start active
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        fw = TestFramework.Load();
        AudioMgr.Ins.Open = false;   // sound off: click sounds load nothing
    }

    public void Dispose()
    {
        foreach (var go in made.Append(fw).Append(prefabs)) Object.DestroyImmediate(go);
        server?.Dispose();
        GameStart.CurrentUserId = userId;
        GameStart.SessionId = sessionId;
        LocalData.currSpaceId = spaceId;
        LocalData.currTemplateData = template;
        Constant.productDict.Clear();
        foreach (var p in products) Constant.productDict.Add(p.Key, p.Value);
        Constant.isDonationBtn = isDonation;
        LocalData.isOtherInterac = otherInterac;
        LocalData.isCanCtrlUser = canCtrlUser;
        NetData.calriNiaNFTCollection = nfts;
        foreach (var s in ticketSettings) s.Key.SetValue(null, s.Value);
    }

    void Serve(Func<string, (int, string)> answer) => server = new LocalServer(answer);

    GameObject Make(string name) { var go = new GameObject(name); made.Add(go); return go; }

    // A panel prefab (a pop), loaded by AssetMgr from its cache under the panel's name.
    T Prefab<T>() where T : UIBase
    {
        var go = new GameObject(typeof(T).Name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(prefabs.transform);
        var panel = TestFramework.Fill(go.AddComponent<T>());
        panel.Layer = UILayer.Pops2D;
        AssetMgr.Ins.assetObjsDict[typeof(T).Name] = go;
        return panel;
    }

    static T Open<T>(UIType type, params object[] args) where T : UIBase
    {
        UIMgr.Ins.Open2DUI(type, args);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() != null, 2000));
        return UIMgr.Ins.GetUI<T>();
    }

    static string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip;

    static void Enter(InputField field, string text) { field.text = text; field.onEndEdit.Invoke(text); }

    static bool Run(IEnumerator routine)
    {
        bool done = false;
        IEnumerator Then() { yield return routine; done = true; }
        UIMgr.Ins.StartCoroutine(Then());
        return Frames.TickUntil(() => done);
    }

    static string PayStatus(string status) => $$$"""{"status":200,"message":"ok","data":{"payStatus":"{{{status}}}"}}""";

    // ---- space products ----

    static string ProductJson(int id, string name, string price) =>
        $$"""{"id":{{id}},"creatorId":9,"type":1,"materialId":{{id}},"unitPrice":"{{price}}","productName":"{{name}}","discount":"8","uuid":"u-{{id}}"}""";

    static List<ProductItem> Rows(UISpaceOfProduct panel)
    {
        var list = panel.productPayListItemObj.transform;
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<ProductItem>()).ToList();
    }

    UISpaceOfProduct OpenSpaceProducts()
    {
        var row = new GameObject("ProductItem1");
        row.transform.SetParent(prefabs.transform);
        Prefab<UISpaceOfProduct>().productItem1Prefab = TestFramework.Fill(row.AddComponent<ProductItem>()).gameObject;
        return Open<UISpaceOfProduct>(UIType.UISpaceOfProduct);
    }

    [Fact]
    public void TheSpacesProductsComeFromTheServerAndAreListedOnceEach()
    {
        Serve(path => path == "/api/v1/game/product/listProducts"
            ? (200, $$"""{"status":200,"message":"ok","data":[{{ProductJson(101, "Vase", "20")}},{{ProductJson(102, "Lamp", "12.5")}},{{ProductJson(103, "Rug", "40")}}]}""")
            : (404, ""));
        var files = new SpaceFiles();
        bool ready = false;

        Assert.True(Run(new ServerSpaceDataRequester().GetSpaceProductsData(files, (f, ok) => ready = ok && f == files)));
        Assert.True(ready);
        Assert.Equal(new[] { "101", "102", "103" }, Constant.productDict.Keys);   // keyed by materialId
        Assert.Contains("userId=7&sessionId=abc", server.Requests.Single().Url);

        LocalData.currTemplateData = new TemplateData
        {
            art = { new ArtData { artID = "102" } },
            picture = { new PictureData { pictureID = "101" }, new PictureData { pictureID = "999" } },   // 999: not for sale
            spaceObj = { new SpaceObjData { fileID = "102" } },                                            // 102 again
        };
        var panel = OpenSpaceProducts();

        var rows = Rows(panel);
        Assert.Equal(new[] { "Lamp", "Vase" }, rows.Select(r => r.txtProductName.text));
        Assert.Equal(new[] { "$12.5", "$20" }, rows.Select(r => r.txtProductPrice.text));
        Assert.Equal(new[] { "u-102", "u-101" }, rows.Select(r => r.productUUID));
        Assert.Equal("1/1", panel.txtPage.text);
    }

    [Theory]
    [InlineData(200, """{"status":2001,"message":"session expired"}""")]
    [InlineData(500, "")]
    public void TheProductListIsKeptWhenTheServerRefuses(int status, string body)
    {
        Constant.productDict.Clear();
        Constant.productDict["101"] = new SpaceProduct { materialId = 101, productName = "Vase" };
        Serve(_ => (status, body));
        bool called = false;

        Assert.True(Run(new ServerSpaceDataRequester().GetSpaceProductsData(new SpaceFiles(), (f, ok) => called = true)));

        Assert.False(called);
        Assert.Equal("Vase", Assert.Single(Constant.productDict.Values).productName);
    }

    [Fact]
    public void SpaceProductsArePagedTenAtATime()
    {
        Constant.productDict.Clear();
        LocalData.currTemplateData = new TemplateData();
        for (int i = 0; i < 25; i++)
        {
            Constant.productDict[$"{i}"] = new SpaceProduct { materialId = i, productName = $"P{i}", unitPrice = "1", uuid = $"u{i}" };
            LocalData.currTemplateData.spaceObj.Add(new SpaceObjData { fileID = $"{i}" });
        }
        var panel = OpenSpaceProducts();
        string Page(Button button = null)
        {
            button?.onClick.Invoke();
            EngineLoop.Tick();   // the old rows go at the end of the frame
            var names = Rows(panel).Select(r => r.txtProductName.text).ToList();
            return $"{panel.txtPage.text} {names.First()}..{names.Last()} ({names.Count})";
        }

        Assert.Equal("1/3 P0..P9 (10)", Page());
        Assert.Equal("1/3 P0..P9 (10)", Page(panel.btnLastPage));
        Assert.Equal("2/3 P10..P19 (10)", Page(panel.btnNextPage));
        Assert.Equal("3/3 P20..P24 (5)", Page(panel.btnNextPage));
        Assert.Equal("3/3 P20..P24 (5)", Page(panel.btnNextPage));
        Assert.Equal("2/3 P10..P19 (10)", Page(panel.btnLastPage));
    }

    // ---- add to cart ----

    static JObject Product(string price, string discount) => JObject.Parse(
        $$"""{"uuid":"u-101","productName":"Vase","unitPrice":"{{price}}","discount":"{{discount}}","virtualProd":"0","materialId":"101","materialDesc":"blue"}""");

    AddModelToShoppingCart OpenCart(string ownerId, JObject product)
    {
        Prefab<AddModelToShoppingCart>();
        return Open<AddModelToShoppingCart>(UIType.AddModelToShoppingCart, ownerId, "101", product, Make("Vase"));
    }

    [Theory]
    [InlineData("8", "40", "120")]
    [InlineData("0", "50", "150")]    // no discount set: full price
    [InlineData("12", "50", "150")]   // 10 or more: full price
    public void ABuyerSeesTheDiscountedPriceOfTheAmountChosen(string discount, string paidForOne, string paidForThree)
    {
        var cart = OpenCart("9", Product("50", discount));

        Assert.True(cart.buyBtn.gameObject.activeSelf);
        Assert.False(cart.saveBtn.gameObject.activeSelf);
        Assert.False(cart.productPrice_Self.gameObject.activeSelf);
        Assert.Equal(("50", discount, "1", paidForOne), (cart.productPrice_Others.text, cart.discount_Others.text, cart.amountInputfiled.text, cart.paidPrice.text));
        Enter(cart.amountInputfiled, "3");
        Assert.Equal(paidForThree, cart.paidPrice.text);
        Enter(cart.amountInputfiled, "0");   // at least one
        Assert.Equal(("1", paidForOne), (cart.amountInputfiled.text, cart.paidPrice.text));
    }

    [Fact]
    public void TheOwnerEditsPriceAndDiscountWithinTheirBounds()
    {
        var cart = OpenCart("7", Product("50", "8"));

        Assert.False(cart.buyBtn.gameObject.activeSelf);
        Assert.True(cart.saveBtn.gameObject.activeSelf);
        Assert.False(cart.amountObj.activeSelf);
        Assert.Equal(("50", "8", "40"), (cart.productPrice_Self.text, cart.discount_Self.text, cart.paidPrice.text));
        Enter(cart.discount_Self, "5");
        Assert.Equal("25", cart.paidPrice.text);
        Enter(cart.discount_Self, "12");
        Assert.Equal(("10", "50"), (cart.discount_Self.text, cart.paidPrice.text));
        Enter(cart.discount_Self, "-1");
        Assert.Equal(("0", "50"), (cart.discount_Self.text, cart.paidPrice.text));
        Enter(cart.productPrice_Self, "-3");
        Assert.Equal(("0", "0"), (cart.productPrice_Self.text, cart.paidPrice.text));
    }

    // ---- tickets ----

    [Theory]
    [InlineData("", "", "", false)]
    [InlineData("", "", "Welcome", true)]
    public void TheOwnersTicketSettingsAreKeptUnlessHeightPriceAndDescriptionAreAllEmpty(string height, string price, string description, bool kept)
    {
        Prefab<UITicket>();
        var form = Open<UITicket>(UIType.UITicket);
        (string, string, string, string, string, string, string, bool) Settings() => (LocalDataOther.spaceHeight, LocalDataOther.ticketPrice,
            LocalDataOther.monthlyTicket, LocalDataOther.seasonTicket, LocalDataOther.anualTicket, LocalDataOther.ifetimeTicke, LocalDataOther.descriptionOfDonation, LocalDataOther.isEnable);
        var before = Settings();
        foreach (var (field, text) in new[] { (form.txtSpaceHeight, height), (form.txtTicket, price), (form.txtMonthlyTicket, "12"), (form.txtSeasonTicket, "30"),
            (form.txtAnualTicket, "100"), (form.txtLifetimeTicket, "500"), (form.txtDescription, description) })
            field.text = text;
        form.isEnableToggle.isOn = true;

        form.btnSubmit.onClick.Invoke();

        Assert.Equal(!kept, form.IsOpen);
        Assert.Equal(kept ? (height, price, "12", "30", "100", "500", description, true) : before, Settings());
        if (!kept) Assert.True(Frames.TickUntil(() => Tip() == "The Information cannot be empty !"));
    }

    UITicketPayInfo OpenTicketPayment()
    {
        Prefab<UITicketPayInfo>();
        // As MirrorPlayer opens it for an unpaid ticketed space: the space's ticket, its object and its id.
        return Open<UITicketPayInfo>(UIType.UITicketPayInfo,
            new TicketModel { Description = "Gallery entry", DayTicket = "5", MonthTicket = "12.5", SeasonTicket = "30" }, Make("Space"), "sp-1");
    }

    [Fact]
    public void ATicketIsPaidWhenTheServerConfirmsThePayment()
    {
        var statuses = new Queue<string>(new[] { "1", "3" });   // pending, then paid
        Serve(path => path == "/api/v1/game/pay/client/payStatus" ? (200, PayStatus(statuses.Dequeue())) : (404, ""));
        var pay = OpenTicketPayment();
        Assert.Equal(("Gallery entry", "$5.00"), (pay.textDescription.text, pay.textPriceValue.text));
        pay.monthTicketToggle.isOn = true;
        Assert.Equal("$12.5", pay.textPriceValue.text);
        int opened = OpenedUrls.Count;

        pay.btnPayNow.onClick.Invoke();

        var page = OpenedUrls.Skip(opened).Single();
        Assert.Contains("/api/v1/game/ticket/client/payWindow?buyerId=7&sessionId=abc&payInvokeGUID=", page);
        Assert.EndsWith("&spaceId=sp-1&ticketType=2&payMethod=2&platform=1&amountDollar=12.5", page);
        Assert.True(Frames.TickUntil(() => Tip() == " Payment successful !"));
        Assert.False(pay.IsOpen);
        string guid = page.Split("payInvokeGUID=")[1].Split('&')[0];
        Assert.All(server.Requests, r => Assert.EndsWith("buyerId=7&sessionId=abc&payInvokeGUID=" + guid, r.Url));
        Assert.Equal(2, server.Requests.Count);
    }

    [Fact]
    public void ASecondTicketIsCheckedWithTheServerAgainAfterAPaidOne()
    {
        Serve(_ => (200, PayStatus("3")));
        var pay = OpenTicketPayment();
        pay.btnPayNow.onClick.Invoke();
        Assert.True(Frames.TickUntil(() => !pay.IsOpen));

        Assert.Same(pay, OpenTicketPayment());   // the panel is kept and opened again for the next space
        pay.btnPayNow.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => !pay.IsOpen && server.Requests.Count == 2));
        Assert.Equal(" Payment successful !", Tip());
    }

    [Theory]
    [InlineData(200, " Payment failed !", false)]   // payStatus 5: cancelled
    [InlineData(500, null, true)]                   // no answer: nothing is granted and polling stops
    public void AnUnconfirmedTicketPaymentIsNeverReportedPaid(int status, string tip, bool stillOpen)
    {
        Serve(_ => (status, status == 200 ? PayStatus("5") : ""));
        var pay = OpenTicketPayment();

        pay.btnPayNow.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => server.Requests.Count == 1));
        Assert.False(Frames.TickUntil(() => server.Requests.Count > 1, 1500));   // no further check
        Assert.Equal(tip, Tip());
        Assert.Equal(stillOpen, pay.IsOpen);
    }

    [Fact]
    public void APaymentThatStaysPendingIsReportedFailedAfter79Checks()
    {
        Serve(_ => (200, PayStatus("1")));
        var pay = OpenTicketPayment();

        pay.btnPayNow.onClick.Invoke();

        var clock = Stopwatch.StartNew();
        while (Tip() != " Payment failed !" && clock.ElapsedMilliseconds < 30000) { EngineLoop.Tick(1f); Thread.Sleep(1); }   // 1 s frames
        Assert.Equal(" Payment failed !", Tip());
        Assert.False(pay.IsOpen);
        Assert.Equal(79, server.Requests.Count);
    }

    // ---- tips (Constant.isDonationBtn false) ----

    UITipsAndDonation OpenTips()
    {
        Constant.isDonationBtn = false;
        Prefab<UITipsAndDonation>();
        return Open<UITipsAndDonation>(UIType.UITipsAndDonation);
    }

    [Fact]
    public void ATipOpensThePaymentPageAndIsConfirmedByTheServer()
    {
        Serve(path => path == "/api/v1/game/pay/client/payStatus" ? (200, PayStatus("3")) : (404, ""));
        var tips = OpenTips();
        Assert.True(tips.tipsObj.activeSelf);
        Assert.False(tips.donationObj.activeSelf);
        int opened = OpenedUrls.Count;

        tips.tipsAmountInput.text = "5";
        tips.btnPaymentTips.onClick.Invoke();

        var page = OpenedUrls.Skip(opened).Single();
        Assert.Contains("/api/v1/game/tip/client/payWindow?buyerId=7&sessionId=abc&payInvokeGUID=", page);
        Assert.EndsWith("&amountDollar=5&payMethod=2&platform=1&spaceId=sp-1", page);
        Assert.True(Frames.TickUntil(() => Tip() == " Payment successful !"));
        Assert.False(tips.IsOpen);
        Assert.EndsWith("payInvokeGUID=" + page.Split("payInvokeGUID=")[1].Split('&')[0], server.Requests.Single().Url);
    }

    [Theory]
    [InlineData("", "The Information cannot be empty !")]
    [InlineData("0.5", "The minimum amount is $1.")]
    public void ATipWithoutAValidAmountOpensNoPaymentPage(string amount, string tip)
    {
        var tips = OpenTips();
        int opened = OpenedUrls.Count;

        tips.tipsAmountInput.text = amount;
        tips.btnPaymentTips.onClick.Invoke();

        Assert.True(Frames.TickUntil(() => Tip() == tip));
        Assert.Equal(opened, OpenedUrls.Count);
        Assert.True(tips.IsOpen);
    }

    // ---- NFTs and the wallet (the MetaMask wallet is never connected here) ----

    CalriNiaNFTList NftList(out MetaMaskUnity metaMask)
    {
        metaMask = Make("MetaMask").AddComponent<MetaMaskUnity>();
        Make("MetaMaskController").AddComponent<MetaMaskController>();
        var go = Make("NFTList");
        go.SetActive(false);
        var list = go.AddComponent<CalriNiaNFTList>();
        list._metaMask = metaMask;
        return TestFramework.Fill(list);
    }

    [Fact]
    public void TheNFTsOfAnAccountAreReadFromOpenSeaWithNameImageAndBuyUrl()
    {
        Serve(path => path == "/api/v2/chain/matic/account/0xabc/nfts"
            ? (200, """{"nfts":[{"identifier":"7","collection":"suns","name":"Sun","image_url":"https://img.example/sun.png","opensea_url":"https://opensea.io/assets/matic/0x1/7"}],"next":""}""")
            : (400, """{"errors":["Invalid address"]}"""));
        var list = NftList(out _);
        list.gameObject.SetActive(true);
        CalriNiaNFTCollection got = null;

        list.StartCoroutine(list.GeNFTContracts("https://api.opensea.io/api/v2/chain/matic/account/0xabc/nfts", c => got = c));

        Assert.True(Frames.TickUntil(() => got != null));
        var nft = Assert.Single(got.nfts);
        Assert.Equal(("Sun", "https://img.example/sun.png", "https://opensea.io/assets/matic/0x1/7"), (nft.name, nft.image_url, nft.OpenSeaNFTBuyUrl));
        Assert.Same(got, NetData.calriNiaNFTCollection);
    }

    [Theory]
    [InlineData(400, """{"errors":["Invalid address"]}""")]
    [InlineData(200, "<html>busy</html>")]
    public void WithNoConnectedWalletTheNFTListEndsTheWalletSessionAndPassesNothing(int status, string body)
    {
        Serve(_ => (status, body));
        var list = NftList(out var metaMask);
        var before = NetData.calriNiaNFTCollection;
        MetaMaskController.Ins.Connect();   // as an NFT item does: the request waits for the MetaMask app
        Assert.False(metaMask.Wallet.IsConnected);

        list.gameObject.SetActive(true);    // the list is shown: it fetches the wallet's NFTs

        Assert.True(Frames.TickUntil(() => !metaMask.Wallet.IsConnecting));
        Assert.Equal("/api/v2/chain/matic/account//nfts", server.Requests.Single().Url);   // no address to ask for
        Assert.Same(before, NetData.calriNiaNFTCollection);
        Assert.False(list._controller.enableResultModal);
    }

    [Fact]
    public void LeavingTheNFTPicturesEndsThePendingWalletSessionAndHidesTheMetaMaskCanvas()
    {
        var metaMask = Make("MetaMask").AddComponent<MetaMaskUnity>();
        var canvas = Make("MetaMaskUI").AddComponent<Canvas>();
        canvas.gameObject.AddComponent<MetaMaskUnityUIHandler>();
        Make("MetaMaskController").AddComponent<MetaMaskController>();
        var tab = Make("NFTPictures");
        tab.SetActive(false);
        tab.AddComponent<CustomImgContent>().objectType = ObjectType.ObjNFTPict;
        tab.SetActive(true);
        MetaMaskController.Ins.Connect();
        Assert.True(metaMask.Wallet.IsConnecting);

        tab.SetActive(false);

        Assert.False(metaMask.Wallet.IsConnecting);
        Assert.False(canvas.enabled);
    }
}
