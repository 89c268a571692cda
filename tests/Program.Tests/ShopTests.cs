using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Mirror;
using MS;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The shop jobs against the game-server stand-in (stubs/GameServer): the product list kept on a refused session, adding
// to the cart (a 3D model, a picture), the cart and checkout, addresses, orders, the owner's donation and ticket terms, a
// ticket to enter a space, tips and donations (a space's products in its product panel and the wallet's NFTs run from the
// user's own entries in EditorShopMediaDataTests). Panels open as the game opens them (UIMgr with
// the shipped prefab data); the calls made with HttpWebRequest to the hosts written in the code reach the stand-in
// through its proxy settings, exported before the test process starts (.ci/run). Each buyer is a new visitor account,
// so carts and addresses start empty; the seeded owner (player@example.com) holds the products and the order history.
// No payment is ever made: the stand-in answers "waiting" until the code gives up, unless the test visits the pay window
// (as the browser would: the payment recorded, unpaid) and names that payment paid (its "paid" flag).
public class ShopTests : IDisposable
{
    static readonly HttpClient Http = new HttpClient();
    static readonly List<string> OpenedUrls = (List<string>)typeof(Application).GetField("OpenedUrls", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    readonly GameObject fw;
    readonly List<GameObject> made = new();
    readonly string userId = GameStart.CurrentUserId, sessionId = GameStart.SessionId, username = GameStart.username, spaceId = LocalData.currSpaceId;
    readonly TemplateData template = LocalData.currTemplateData;
    readonly Dictionary<string, SpaceProduct> products = new(Constant.productDict);
    readonly bool isDonation = Constant.isDonationBtn;
    readonly Dictionary<FieldInfo, object> terms = typeof(LocalDataOther).GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f, f => f.GetValue(null));
    NetworkManager host;

    public ShopTests()
    {
        Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROGRAM_SERVER")),
            "the game-server stand-in's settings are not exported (run the tests through .ci/run)");
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        fw = TestFramework.Load();
        AudioMgr.Ins.Open = false;   // sound off: click sounds load nothing
        var master = Make("PlayerRolesMaster").AddComponent<PlayerRolesMaster>();   // the map scene's, with no local player here
        master.enabled = false;
        Constant.addressClipDict.Clear();
    }

    public void Dispose()
    {
        if (host != null) { host.StopHost(); NetworkClient.Shutdown(); Transport.active = null; }
        foreach (var go in made.Append(fw)) Object.DestroyImmediate(go);
        foreach (var left in Object.FindObjectsOfType<Transform>(true).Where(t => t != null && t.parent == null && t.name is "ModelViewCamera" or "ModelViewPivot" or "CameraLookCenter"))
            Object.DestroyImmediate(left.gameObject);   // the model viewer's, moved out of the panel
        Flag("paid", "");
        (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username, LocalData.currSpaceId) = (userId, sessionId, username, spaceId);
        LocalData.currTemplateData = template;
        Constant.productDict.Clear();
        foreach (var p in products) Constant.productDict.Add(p.Key, p.Value);
        Constant.addressClipDict.Clear();
        Constant.isDonationBtn = isDonation;
        foreach (var t in terms) t.Key.SetValue(null, t.Value);
    }

    GameObject Make(string name) { var go = new GameObject(name); made.Add(go); return go; }

    // ---- the stand-in ----

    static JObject Call(string pathAndQuery, string body = "", bool get = false)
    {
        string url = Environment.GetEnvironmentVariable("PROGRAM_SERVER") + pathAndQuery;
        using var reply = get ? Http.GetAsync(url).Result : Http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")).Result;
        string text = reply.Content.ReadAsStringAsync().Result;
        return text.StartsWith("{") ? JObject.Parse(text) : null;
    }

    static void Flag(string name, string value) => Call("/test/flags/" + name, value);

    // Signs in as PlatformLogin does and keeps the reply's user in GameStart.
    static void SignIn(string email, string password)
    {
        var data = Call("/calrinia/game/login", new JObject { ["email"] = email, ["password"] = password }.ToString())["data"];
        (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username) = ((string)data["id"], (string)data["sessionId"], (string)data["username"]);
    }

    static void Owner() => SignIn("player@example.com", "player-pass");

    static void Buyer() => SignIn(Guid.NewGuid().ToString("N") + "@visitor.vst", "visitor-pass");

    static string Me => "buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;

    static JArray Cart() => (JArray)Call("/api/v1/shopping/cart/list?" + Me)["data"];

    static JArray Addresses() => (JArray)Call("/api/v1/game/mailing/list?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId, get: true)["data"];

    // ---- the game ----

    static T Open<T>(UIType type, params object[] args) where T : UIBase
    {
        UIMgr.Ins.Open2DUI(type, args);
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T ui && ui.IsOpen, 5000));
        return UIMgr.Ins.GetUI<T>();
    }

    static string Tip() => UIMgr.Ins.GetUI<UIAnimTip2D>()?.tip;

    static bool TipShows(string tip) => Frames.TickUntil(() => Tip() == tip, 5000);

    static void Enter(InputField field, string text) { field.text = text; field.onEndEdit.Invoke(text); }

    static bool Run(IEnumerator routine)
    {
        bool done = false;
        IEnumerator Then() { yield return routine; done = true; }
        UIMgr.Ins.StartCoroutine(Then());
        return Frames.TickUntil(() => done);
    }

    // The one pay window opened since: the page's address (in the browser, which this machine lacks).
    static string PayWindow(int before) => OpenedUrls.Skip(before).Single();

    // The test's own pay call: the pay window's page visited, as the browser would (the payment recorded, unpaid), and
    // that payment named paid.
    static void PayAt(string page)
    {
        Call(page.Substring(page.IndexOf("/api/")), get: true);
        Flag("paid", System.Text.RegularExpressions.Regex.Match(page, "payInvokeGUID=([^&]+)").Groups[1].Value);
    }

    // The payment is polled every 3 s; frames of 1 s let the code's checks (79 while unpaid) pass quickly, up to the tip
    // that ends it.
    static bool PaymentEnds(string tip)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (Tip() != tip && clock.ElapsedMilliseconds < 60000) { EngineLoop.Tick(1f); System.Threading.Thread.Sleep(1); }
        return Tip() == tip;
    }

    static List<ProductItem> Rows(GameObject list)
    {
        EngineLoop.Tick();   // rows taken away go at the end of the frame
        return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).GetComponent<ProductItem>()).ToList();
    }

    // ---- the products on sale (ServerSpaceDataRequester.GetSpaceProductsData) ----

    // A refused session keeps the list as it was and calls nothing back.
    [Fact]
    public void TheProductListIsKeptWhenTheSessionIsRefused()
    {
        Buyer();
        Constant.productDict.Clear();
        Constant.productDict["1"] = new SpaceProduct { materialId = 1, productName = "Kept" };
        GameStart.SessionId = "expired";
        bool called = false;

        Assert.True(Run(new ServerSpaceDataRequester().GetSpaceProductsData(new SpaceFiles(), (f, ok) => called = true)));

        Assert.False(called);
        Assert.Equal("Kept", Assert.Single(Constant.productDict.Values).productName);
    }

    // ---- adding to the cart ----

    // A placed model as the space holds it: its material, its owner.
    GameObject Model(string fileId, string ownerId)
    {
        var model = Make("Model " + fileId);
        model.SetActive(false);
        var ctrl = model.AddComponent<ObjectCtrl>();
        (ctrl.fileID, ctrl.objectType, ctrl.describe) = (fileId, ObjectType.Stuff, "A model in the gallery");
        model.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        model.AddComponent<SpaceObjectItem>().Init("020001", ownerId);
        model.SetActive(true);
        return model;
    }

    // As ToolMgr opens the viewer on a clicked model: its product button shows when the material is on sale
    // (getProductInfo) and opens the cart panel for it.
    static AddModelToShoppingCart ViewProduct(GameObject model) => BuyFrom(Open<ModelViewPanel>(UIType.ModelViewPanel, model, (Action)(() => ToolMgr.Ins.canModelView = true)));

    static AddModelToShoppingCart BuyFrom(ModelViewPanel view)
    {
        Assert.True(view.productBtn.gameObject.activeSelf);
        view.productBtn.onClick.Invoke();
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<AddModelToShoppingCart>() is AddModelToShoppingCart ui && ui.IsOpen, 5000));
        return UIMgr.Ins.GetUI<AddModelToShoppingCart>();
    }

    [Fact]
    public void AVisitorBuysAModelOfTheSpaceIntoTheCart()
    {
        Buyer();
        var cart = ViewProduct(Model("40003", "10001"));
        Assert.True(cart.buyBtn.gameObject.activeSelf);
        Assert.Equal(("48.00", "8", "38.4"), (cart.productPrice_Others.text, cart.discount_Others.text, cart.paidPrice.text));

        Enter(cart.amountInputfiled, "2");
        Assert.Equal("76.8", cart.paidPrice.text);
        cart.buyBtn.onClick.Invoke();

        Assert.True(TipShows("Added to your shopping cart"));
        Assert.False(cart.IsOpen);
        Assert.True(UIMgr.Ins.GetUI<ModelViewPanel>().IsOpen);   // the viewer is opened again on the model
        var line = Assert.Single(Cart());
        Assert.Equal(("product-30003", "2", "38.4"), ((string)line["productUUID"], (string)line["amount"], (string)line["unitPrice"]));

        BuyFrom(UIMgr.Ins.GetUI<ModelViewPanel>()).buyBtn.onClick.Invoke();   // one more
        Assert.Equal("3", (string)Assert.Single(Cart())["amount"]);
    }

    [Fact]
    public void TheOwnerOfAModelSavesItsPriceAndDiscount()
    {
        Owner();
        var cart = ViewProduct(Model("40004", "10001"));
        Assert.True(cart.saveBtn.gameObject.activeSelf);
        Assert.False(cart.buyBtn.gameObject.activeSelf);
        Assert.Equal(("9.90", "0", "9.9"), (cart.productPrice_Self.text, cart.discount_Self.text, cart.paidPrice.text));
        try
        {
            Enter(cart.productPrice_Self, "12");
            Enter(cart.discount_Self, "5");
            Assert.Equal("6", cart.paidPrice.text);
            cart.saveBtn.onClick.Invoke();

            Assert.True(TipShows(" Update product info successful ."));
            var product = Call("/api/v1/game/product/getProductInfo?userId=10001&sessionId=" + GameStart.SessionId + "&materialId=40004")["data"];
            Assert.Equal(("12", "5"), ((string)product["unitPrice"], (string)product["discount"]));
        }
        finally { Call("/api/v1/game/product/client/update?userId=10001&sessionId=" + GameStart.SessionId + "&uuid=product-30004&unitPrice=9.90&discount=0&materialId=40004"); }
    }

    static JToken Product(string price, string discount) => JObject.Parse(
        $$"""{"uuid":"product-30003","productName":"Fishing Boat Model","unitPrice":"{{price}}","discount":"{{discount}}","virtualProd":"1","materialId":"40003","materialDesc":"A boat"}""");

    // The discount is out of 10: none (0) and 10 or more pay the full price; at least one is bought.
    [Theory]
    [InlineData("8", "40", "120")]
    [InlineData("0", "50", "150")]
    [InlineData("12", "50", "150")]
    public void ABuyerSeesTheDiscountedPriceOfTheAmountChosen(string discount, string paidForOne, string paidForThree)
    {
        Buyer();
        var cart = Open<AddModelToShoppingCart>(UIType.AddModelToShoppingCart, "10001", "40003", Mapbox.Json.Linq.JObject.Parse(Product("50", discount).ToString()), Make("Model"));

        Assert.Equal(paidForOne, cart.paidPrice.text);
        Enter(cart.amountInputfiled, "3");
        Assert.Equal(paidForThree, cart.paidPrice.text);
        Enter(cart.amountInputfiled, "0");
        Assert.Equal(("1", paidForOne), (cart.amountInputfiled.text, cart.paidPrice.text));
    }

    [Fact]
    public void TheOwnersPriceAndDiscountAreKeptWithinTheirBounds()
    {
        Owner();
        var cart = Open<AddModelToShoppingCart>(UIType.AddModelToShoppingCart, "10001", "40003", Mapbox.Json.Linq.JObject.Parse(Product("50", "8").ToString()), Make("Model"));

        Enter(cart.discount_Self, "12");
        Assert.Equal(("10", "50"), (cart.discount_Self.text, cart.paidPrice.text));
        Enter(cart.discount_Self, "-1");
        Assert.Equal(("0", "50"), (cart.discount_Self.text, cart.paidPrice.text));
        Enter(cart.productPrice_Self, "-3");
        Assert.Equal(("0", "0"), (cart.productPrice_Self.text, cart.paidPrice.text));
    }

    // The info button of a picture on sale (ObjUIInfo) opens its panel with the product (getProductInfo): a visitor
    // buys an amount of it.
    [Fact]
    public void AVisitorBuysAPictureIntoTheCart()
    {
        Buyer();
        var info = Make("PictureInfo").AddComponent<ObjUIInfo>();
        info.enabled = false;   // its placing in front of the picture is not part of this
        (info.spaceId, info.fileId, info.describe, info.url, info.seo) = ("", "40002", "The lighthouse at dusk", "", "");

        info.OnBtnShowInfoClick();

        var panel = Open<UIShowPictDescribeAndUrl>(UIType.UIShowPictDescribeAndUrl);
        Assert.True(panel.btnBuyProduct.gameObject.activeInHierarchy);
        Assert.False(panel.btnSave.gameObject.activeSelf);
        Assert.Equal(("$15.00", "1"), (panel.txtDiscountInfoPrice.text, panel.textAmount.text));
        panel.textAmount.text = "3";
        panel.btnBuyProduct.onClick.Invoke();

        Assert.True(TipShows("Successfully  to add to shopping cart."));
        Assert.False(panel.IsOpen);
        var line = Assert.Single(Cart());
        Assert.Equal(("product-30002", "3"), ((string)line["productUUID"], (string)line["amount"]));
    }

    // ---- the cart, addresses and checkout ----

    static string SaveAddress(string country, string state, string city) => (string)Call("/api/v1/game/mailing/client/save?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
        + "&countryName=" + country + "&city=" + city + "&postcode=110&street=7%20Xinyi%20Road&mobilePhone=0912345678&recipientUserName=Ann%20Lee&state=" + state)["data"];

    // The cart lists the buyer's lines with the shipping fee (express 15, regular 5) and the first address; placing the
    // order opens the pay window and polls its status: unpaid, the panel ends with the code's failure message.
    [Theory]
    [InlineData(false, " Payment failed !")]
    [InlineData(true, " Payment successful !")]   // only a test's own flag says so
    public void CheckoutOpensThePayWindowAndEndsAsThePaymentServerSays(bool paid, string ending)
    {
        Buyer();
        Call("/api/v1/shopping/cart/add?" + Me + "&productUUID=product-30001&amount=2&bChecked=1");   // 10 after the discount
        Call("/api/v1/shopping/cart/add?" + Me + "&productUUID=product-30005&amount=1&bChecked=1");
        string address = SaveAddress("TW", "Taipei", "Taipei");

        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        var rows = Rows(cart.productPayListItemObj);
        Assert.Equal(new[] { ("Harbour Print", "$10", "2"), ("Old Map Poster", "$7", "1") }, rows.Select(r => (r.txtProductName.text, r.txtProductPrice.text, r.txtproductAmount.text)));
        Assert.Equal(("$42.00", " 7 Xinyi Road Taipei Taipei 110 TW"), (cart.textPayTotalPrice.text, cart.textPayAddress.text));
        cart.payOrdinaryExpressToggle.isOn = true;
        Assert.Equal("$32.00", cart.textPayTotalPrice.text);
        int before = OpenedUrls.Count;

        cart.btnPayBuy.onClick.Invoke();

        var page = PayWindow(before);
        Assert.Contains("/api/v1/game/pay/client/payWindow?" + Me + "&payInvokeGUID=", page);
        Assert.EndsWith("&expressType=1&addressUUID=" + address + "&payMethod=32&platform=1", page);   // the card, on at the start
        if (paid) PayAt(page);
        Assert.True(PaymentEnds(ending));
        Assert.False(cart.IsOpen);
    }

    // The pay method the buyer toggles on goes to the pay window as its payMethod (5 for MMVR); unpaid, it fails.
    [Fact]
    public void ThePayWindowCarriesThePayMethodChosen()
    {
        Buyer();
        Call("/api/v1/shopping/cart/add?" + Me + "&productUUID=product-30005&amount=1&bChecked=1");
        SaveAddress("TW", "Taipei", "Taipei");
        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        cart.mmvrToggle.isOn = true;
        int before = OpenedUrls.Count;

        cart.btnPayBuy.onClick.Invoke();

        Assert.EndsWith("&payMethod=5&platform=1", PayWindow(before));
        Assert.True(PaymentEnds(" Payment failed !"));
    }

    // A cart row's + and - change its amount at the server (never below one) and the total to pay; its delete button
    // takes the line out of the cart.
    [Fact]
    public void ACartRowsAmountChangesOrTheRowIsDeleted()
    {
        Buyer();
        Call("/api/v1/shopping/cart/add?" + Me + "&productUUID=product-30002&amount=1&bChecked=1");
        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        var row = Assert.Single(Rows(cart.productPayListItemObj));
        Assert.Equal("$30.00", cart.textPayTotalPrice.text);   // 15 and the express fee

        row.btnAddPrd.onClick.Invoke();
        Assert.Equal(("2", "$45.00", "2"), (row.txtproductAmount.text, cart.textPayTotalPrice.text, (string)Cart()[0]["amount"]));
        row.btnRedPrd.onClick.Invoke();
        row.btnRedPrd.onClick.Invoke();
        Assert.Equal(("1", "$30.00", "1"), (row.txtproductAmount.text, cart.textPayTotalPrice.text, (string)Cart()[0]["amount"]));
        row.btnDelete.onClick.Invoke();
        Assert.Empty(Cart());
        Assert.Empty(Rows(cart.productPayListItemObj));
    }

    [Fact]
    public void AnAddressIsSavedSelectedAndDeleted()
    {
        Buyer();
        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        Assert.Equal("No address ! Please add .", cart.textPayAddress.text);
        int before = OpenedUrls.Count;
        cart.btnPayBuy.onClick.Invoke();
        Assert.True(TipShows(" Address is null or  no select  !"));
        Assert.Equal(before, OpenedUrls.Count);

        cart.btnPaySelectAddress.onClick.Invoke();   // no address yet: the form
        Assert.True(cart.addressInfoObj.activeInHierarchy);
        cart.nameInput.text = "Ann Lee";
        cart.phoneNumberInput.text = "0912345678";
        cart.stateDropdown.value = cart.stateDropdown.options.FindIndex(o => o.text == "FR");
        Assert.True(cart.stateOtherInput.gameObject.activeSelf);
        cart.stateOtherInput.text = "Ile-de-France";
        cart.streetNumberInput.text = "5 Avenue Anatole";
        cart.postalCodeInput.text = "75007";
        cart.btnAddAndSelectAddress.onClick.Invoke();   // no city
        Assert.True(TipShows("The Information cannot be empty !"));
        Assert.Empty((JArray)Addresses());

        cart.btnPaySelectAddress.onClick.Invoke();
        cart.cityInput.text = "Paris";
        cart.btnAddAndSelectAddress.onClick.Invoke();
        Assert.Equal((" 5 Avenue Anatole Paris Ile-de-France 75007 FR", " Ann Lee 0912345678 "), (cart.textPayAddress.text, cart.textPayNameAndPhone.text));
        SaveAddress("US", "Texas", "Austin");   // a second one, saved elsewhere

        cart.Close();
        cart = Open<UIShoppingCart>(UIType.UIShoppingCart);   // both listed; the first is the one in use
        cart.btnPaySelectAddress.onClick.Invoke();
        EngineLoop.Tick();
        var toggles = cart.addressSeleteObj.GetComponentsInChildren<UIAddressToggle>();
        Assert.Equal(2, toggles.Length);
        toggles[1].toggle.isOn = true;
        cart.btnSaveSelectAddress.onClick.Invoke();
        Assert.Equal(" 7 Xinyi Road Austin Texas 110 US", cart.textPayAddress.text);

        cart.btnPaySelectAddress.onClick.Invoke();
        toggles[0].btnDeleteAddress.onClick.Invoke();
        EngineLoop.Tick();
        Assert.Single(cart.addressSeleteObj.GetComponentsInChildren<UIAddressToggle>());
        Assert.Equal("Austin", (string)Assert.Single(Addresses())["city"]);
        Assert.Equal(toggles[1].guidValue, Assert.Single(Constant.addressClipDict.Keys));
    }

    // A new buyer (no address) saves the first address from the form: the select button then shows it in the list.
    [Fact]
    public void AfterTheFirstAddressTheSelectButtonShowsTheList()
    {
        Buyer();
        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        cart.btnPaySelectAddress.onClick.Invoke();   // no address yet: the form
        (cart.nameInput.text, cart.phoneNumberInput.text, cart.cityInput.text, cart.streetNumberInput.text, cart.postalCodeInput.text) = ("Ann Lee", "0912345678", "Austin", "7 Main Street", "73301");
        cart.zhouDropdown.value = cart.zhouDropdown.options.FindIndex(o => o.text == "Texas");
        cart.btnAddAndSelectAddress.onClick.Invoke();

        cart.btnPaySelectAddress.onClick.Invoke();

        Assert.Equal((true, false), (cart.addressSeleteObj.activeInHierarchy, cart.addressInfoObj.activeInHierarchy));
        Assert.Contains("Austin Texas 73301", Assert.Single(cart.addressSeleteObj.GetComponentsInChildren<UIAddressToggle>()).textValue.text);
    }

    // A US address keeps the state the form shows (Alabama, as it opens) when the buyer does not change it.
    [Fact]
    public void AUsAddressKeepsTheStateTheFormShows()
    {
        Buyer();
        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        cart.btnPaySelectAddress.onClick.Invoke();   // no address yet: the form
        (cart.nameInput.text, cart.phoneNumberInput.text, cart.cityInput.text, cart.streetNumberInput.text, cart.postalCodeInput.text) = ("Ann Lee", "0912345678", "Mobile", "7 Main Street", "36602");

        cart.btnAddAndSelectAddress.onClick.Invoke();

        Assert.Equal(("Mobile", "Alabama"), ((string)Assert.Single(Addresses())["city"], (string)Addresses()[0]["state"]));
        Assert.Contains("Mobile Alabama 36602", cart.textPayAddress.text);
    }

    // ---- order history (UIMain shows no button for it: btnShippingRecord is hidden in UIMain.Awake, so the panel is
    // opened as that button's listener opens it) ----

    [Fact]
    public void TheOrderHistoryListsTheBuyersOrdersByStatus()
    {
        Owner();
        var record = Open<UIShippingRecord>(UIType.UIShippingRecord);
        string Shown() => string.Join(", ", Rows(record.shippingProductListObj).Select(r => $"{r.txtProductName.text} {r.txtProductPrice.text} x{r.txtproductAmount.text}{(r.btnDownload.gameObject.activeSelf ? " (download)" : "")}"));

        Assert.Equal("Old Map Poster $7 x3 (download), Harbour Print $10 x1 (download), Fishing Boat Model $38.4 x2", Shown());   // newest first
        Assert.Equal("1/1", record.txtPage.text);
        record.btnPaidList.onClick.Invoke();
        Assert.Equal("Harbour Print $10 x1 (download), Fishing Boat Model $38.4 x2", Shown());
        record.btnPendingList.onClick.Invoke();
        Assert.Equal("Old Map Poster $7 x3 (download)", Shown());
        record.btnCancelledList.onClick.Invoke();
        Assert.Equal("", Shown());
    }

    // A row's download asks for a folder and fetches the material; the seeded products' materials are not files held by
    // the stand-in, so it ends with the code's failure tip and leaves no file behind.
    [Fact]
    public void AnOrderRowsDownloadThatFailsLeavesNoFile()
    {
        Owner();
        var record = Open<UIShippingRecord>(UIType.UIShippingRecord);
        var row = Rows(record.shippingProductListObj).First(r => r.txtProductName.text == "Harbour Print");
        string folder = Directory.CreateTempSubdirectory().FullName;
        FileDialogChoice.Set(folder);

        row.btnDownload.onClick.Invoke();

        Assert.True(TipShows("Downloading  assets  failed !"));
        Assert.Empty(Directory.GetFiles(folder));
    }

    // ---- the owner's donation and ticket terms ----

    // UIEditorSpace's toggles open the forms; what they keep (LocalDataOther) is sent when the space is saved
    // (ToolMgr.HttpUploadSpaceData calls SavaDonationData and SavaTicketData with the new space's id), and visitors get it back.
    [Fact]
    public void TheOwnersDonationAndTicketTermsAreSavedWithTheSpace()
    {
        Owner();
        string space = "space-" + Guid.NewGuid().ToString("N");
        var donation = Open<UIDonation>(UIType.UIDonation);
        Assert.Equal(new[] { "Charity", "Environment", "Animal Welfare", "Organization", "Emergency or Disaster Relief", "Scholarships and Grants", "Arts and Culture" }, donation.donationDropdown.options.Select(o => o.text));
        donation.txtName.text = "Harbour Lights";
        donation.txtRaiseFund.text = "800";
        donation.donationDropdown.value = 1;
        donation.txtEndTime.text = "2027-06-30";
        donation.txtDescription.text = "New lamps for the pier";
        donation.btnSubmit.onClick.Invoke();
        Assert.False(donation.IsOpen);

        var ticket = Open<UITicket>(UIType.UITicket);
        foreach (var (field, text) in new[] { (ticket.txtSpaceHeight, "20"), (ticket.txtTicket, "3"), (ticket.txtMonthlyTicket, "12"), (ticket.txtSeasonTicket, "30"),
            (ticket.txtAnualTicket, "100"), (ticket.txtLifetimeTicket, "500"), (ticket.txtDescription, "Welcome") })
            field.text = text;
        ticket.btnSubmit.onClick.Invoke();
        Assert.False(ticket.IsOpen);

        ToolMgr.Ins.SavaDonationData(space);
        ToolMgr.Ins.SavaTicketData(space);

        var terms = ToolMgr.Ins.GetTicketData(space);
        Assert.Equal(("20", "3", "12", "30", "100", "500", "Welcome"), (terms.SpaceHeight, terms.DayTicket, terms.MonthTicket, terms.SeasonTicket, terms.AnualTicket, terms.LifetimeTicke, terms.Description));
        LocalData.currSpaceId = space;
        Constant.isDonationBtn = true;
        var shown = Open<UITipsAndDonation>(UIType.UITipsAndDonation);
        Assert.Equal(("Harbour Lights", "$800.00", "$0.00"), (shown.textName.text, shown.textTargetAmount.text, shown.textAlreadyAmount.text));
        Assert.Equal("2", (string)Call("/api/v1/game/donate/client/query?userId=10001&sessionId=" + GameStart.SessionId + "&spaceId=" + space)["data"]["donateType"]);
    }

    [Theory]
    [InlineData(typeof(UIDonation))]
    [InlineData(typeof(UITicket))]
    public void EmptyTermsAreNotKept(Type form)
    {
        Owner();
        var before = terms.ToDictionary(t => t.Key, t => t.Key.GetValue(null));
        UIBase panel = form == typeof(UIDonation) ? Open<UIDonation>(UIType.UIDonation) : Open<UITicket>(UIType.UITicket);

        (panel is UIDonation d ? d.btnSubmit : ((UITicket)panel).btnSubmit).onClick.Invoke();

        Assert.True(TipShows("The Information cannot be empty !"));
        Assert.True(panel.IsOpen);
        Assert.All(before, t => Assert.Equal(t.Value, t.Key.GetValue(null)));
    }

    // ---- a ticket to enter a space ----

    // The local player (host mode) touches the seeded ticketed space: without a valid ticket the pay panel opens with the
    // space's ticket and its pay window; the payment stays unpaid and the space closed (its collider solid) when the player
    // gives up and touches it again. Paid by the test's own call, the ticket is valid: the next touch opens the space (its
    // collider a trigger).
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TouchingATicketedSpaceAsksForItsTicket(bool paid)
    {
        Buyer();
        var net = Make("NetworkManager");
        net.SetActive(false);
        host = net.AddComponent<NetworkManager>();
        (host.autoCreatePlayer, host.dontDestroyOnLoad) = (false, false);
        net.SetActive(true);
        host.StartHost();
        var player = Make("Player");
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<MirrorPlayer>().enabled = false;   // only its contact with the space is used here
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<Rigidbody>().useGravity = false;   // it stays at the door while the payment goes on
        NetworkServer.AddPlayerForConnection(NetworkServer.localConnection, player);
        Assert.True(Frames.TickUntil(() => player.GetComponent<MirrorPlayer>().isLocalPlayer));

        var space = Make("River Stage");
        space.SetActive(false);
        space.tag = "Space";
        var box = space.AddComponent<BoxCollider>();
        box.size = new Vector3(20f, 20f, 20f);
        var template = space.AddComponent<SpaceTemplate>();
        (template.spaceId, template.isSupportTicket, template.newSpaceData) = ("020002", true, new NewSpaceData { spaceId = "020002", userId = 10001 });
        int before = OpenedUrls.Count;
        space.SetActive(true);   // the player stands at its door

        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<UITicketPayInfo>() is UITicketPayInfo p && p.IsOpen, 5000));   // opened by the touch
        var pay = UIMgr.Ins.GetUI<UITicketPayInfo>();
        Assert.Equal(("Evening concerts by the river: one ticket a visit.", "$4.00"), (pay.textDescription.text, pay.textPriceValue.text));
        pay.monthTicketToggle.isOn = true;
        Assert.Equal("$20.00", pay.textPriceValue.text);
        pay.btnPayNow.onClick.Invoke();

        var page = PayWindow(before);
        Assert.Contains("/api/v1/game/ticket/client/payWindow?" + Me + "&payInvokeGUID=", page);
        Assert.EndsWith("&spaceId=020002&ticketType=2&payMethod=2&platform=1&amountDollar=20.00", page);
        Assert.True(TipShows(" Payment in !"));   // the first check: unpaid
        Assert.False(box.isTrigger);
        if (paid)
        {
            PayAt(page);
            Assert.True(PaymentEnds(" Payment successful !"));
        }
        else pay.btnClose.onClick.Invoke();
        space.SetActive(false);
        EngineLoop.Tick(0.1f);   // a physics step without it: the contact ends
        space.SetActive(true);   // touched again
        Assert.Equal(paid, Frames.TickUntil(() => box.isTrigger, 2000));
    }

    // The pay panel is kept and opened again for the next ticketed space: that payment is checked anew.
    [Fact]
    public void ATicketPaidOnceIsCheckedAgainForTheNextSpace()
    {
        Buyer();
        UITicketPayInfo Pay(string space)
        {
            var pay = Open<UITicketPayInfo>(UIType.UITicketPayInfo, ToolMgr.Ins.GetTicketData("020002"), Make(space), space);   // as MirrorPlayer opens it
            int before = OpenedUrls.Count;
            pay.btnPayNow.onClick.Invoke();
            PayAt(PayWindow(before));
            Assert.True(PaymentEnds(" Payment successful !"));
            UIMgr.Ins.GetUI<UIAnimTip2D>().tip = null;
            return pay;
        }

        Assert.Same(Pay("020002"), Pay("020002"));
    }

    // ---- tips and donations (UIMain's tips and donation buttons set Constant.isDonationBtn) ----

    [Theory]
    [InlineData(false, "/api/v1/game/tip/client/payWindow?", "&amountDollar=5&payMethod=2&platform=1&spaceId=020002")]
    [InlineData(true, "/api/v1/game/donate/client/payWindow?", "&amountDollar=5&payMethod=2&platform=1&spaceId=020002&message=Bravo%21")]
    public void ATipOrADonationOpensItsPayWindowAndStaysUnpaid(bool donation, string window, string end)
    {
        Buyer();
        LocalData.currSpaceId = "020002";
        Constant.isDonationBtn = donation;
        var panel = Open<UITipsAndDonation>(UIType.UITipsAndDonation);
        Assert.Equal((!donation, donation), (panel.tipsObj.activeSelf, panel.donationObj.activeSelf));
        int before = OpenedUrls.Count;
        if (donation)
        {
            Assert.Equal(("Keep the River Stage playing", "$5000.00", "$0.00", GameStart.username), (panel.textName.text, panel.textTargetAmount.text, panel.textAlreadyAmount.text, panel.textDonor.text));
            panel.donationAmountInput.text = "5";
            panel.leavingMessageInput.text = "Bravo!";
            panel.btnPaymentDonation.onClick.Invoke();
        }
        else
        {
            panel.tipsAmountInput.text = "5";
            panel.btnPaymentTips.onClick.Invoke();
        }

        var page = PayWindow(before);
        Assert.Contains(window + Me + "&payInvokeGUID=", page);
        Assert.EndsWith(end, page);
        Assert.True(TipShows(" Payment in !"));   // checked every 3 s, unpaid (the code gives up after 79 checks, as checkout shows)
        (donation ? panel.btnDonationClose : panel.btnTipsClose).onClick.Invoke();
        Assert.False(panel.IsOpen);
    }

    // A donation paid by the test's own call counts in the amount raised that the panel shows when it opens again (a new
    // space's donation, its owner's terms, so that no earlier run's donation counts).
    [Fact]
    public void APaidDonationCountsInTheAmountRaised()
    {
        Owner();
        string space = "space-" + Guid.NewGuid().ToString("N");
        Call("/api/v1/game/donate/client/save?userId=10001&sessionId=" + GameStart.SessionId + "&spaceId=" + space
            + "&name=Pier%20lamps&raiseFund=800&donateType=1&validMonth=2027-06-30&description=New%20lamps&enable=1");
        Buyer();
        (LocalData.currSpaceId, Constant.isDonationBtn) = (space, true);
        var panel = Open<UITipsAndDonation>(UIType.UITipsAndDonation);
        Assert.Equal("$0.00", panel.textAlreadyAmount.text);
        panel.donationAmountInput.text = "5";
        int before = OpenedUrls.Count;
        panel.btnPaymentDonation.onClick.Invoke();
        PayAt(PayWindow(before));
        Assert.True(PaymentEnds(" Payment successful !"));

        Assert.Equal("$5.00", Open<UITipsAndDonation>(UIType.UITipsAndDonation).textAlreadyAmount.text);
    }

    [Theory]
    [InlineData("", "The Information cannot be empty !")]
    [InlineData("0.5", "The minimum amount is $1.")]
    public void ATipWithoutAValidAmountOpensNoPayWindow(string amount, string tip)
    {
        Buyer();
        Constant.isDonationBtn = false;
        var tips = Open<UITipsAndDonation>(UIType.UITipsAndDonation);
        int before = OpenedUrls.Count;

        tips.tipsAmountInput.text = amount;
        tips.btnPaymentTips.onClick.Invoke();

        Assert.True(TipShows(tip));
        Assert.Equal(before, OpenedUrls.Count);
        Assert.True(tips.IsOpen);
    }

    // A cart row taken out of the selection stays out of the total to pay when its + changes its amount.
    [Fact]
    public void AnUnselectedCartRowsAmountLeavesTheTotalToPay()
    {
        Buyer();
        Call("/api/v1/shopping/cart/add?" + Me + "&productUUID=product-30002&amount=1&bChecked=1");
        var cart = Open<UIShoppingCart>(UIType.UIShoppingCart);
        var row = Assert.Single(Rows(cart.productPayListItemObj));
        row.toggleIsSelect.isOn = false;
        Assert.Equal("$15.00", cart.textPayTotalPrice.text);   // the express fee alone

        row.btnAddPrd.onClick.Invoke();
        Assert.Equal(("2", "$15.00", "2"), (row.txtproductAmount.text, cart.textPayTotalPrice.text, (string)Cart()[0]["amount"]));
    }
}
