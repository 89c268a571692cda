/*
 * Holds one product row's state (UUID, unit price, count, checked flag, material and file ids) and
 * its UI, and the Init overload a caller picks decides which labels and buttons are filled. Awake
 * wires the buttons and the checkbox. The +/- buttons change the count, and the checkbox adds or
 * removes price × count from the linked UIShoppingCart's running total. Each change is posted to
 * the cart web API through updateShoppingCart, which blocks until the response and then calls the
 * cart's changPayMethod. Checking an item first asks the server, through
 * isProductExistShoppingCart, whether to send an add or an update request. The download button
 * runs a coroutine that saves the item's material into a folder the user picks, and the delete
 * button removes an entry from BookConstants.fileFullNames and destroys the row.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Text;
using System.Collections;
using System.Net.Security;
using MS;
using Assets.WellaRo.Framework.Tools;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;


public class EBooktem : MonoBehaviour
{
    //u4ea7u54c1  UUID
    public string productUUID;
    //u4ea7u54c1u9009u62e9
    public Toggle toggleProduct;
    //u9009u62e9  u590du9009u6846
    public Toggle toggleIsSelect;
    //u4ea7u54c1u540du5b57
    public Text txtProductName;
    //u4ea7u54c1u4ef7u683c
    public Text txtProductPrice;
    //u4ea7u54c1u6570u91cf
    public Text txtproductAmount;
    //u4ea7u54c1u6587u4ef6u521bu5efau65f6u95f4
    public Text textCreateTime;
    //u6298u6263u4ef7u683c  
    public Text textDiscountValue;

    //u5220u9664u6309u94ae
    public Button btnDelete;
    //u4e0bu8f7du4ea7u54c1u6587u4ef6
    public Button btnDownload;
    /// y<summary>
    /// u52a0u4ef7u6309u94ae
    ///  </summary>
    public Button btnAddPrd;
    /// <summary>
    /// u51cfu4ef7u6309u94ae
    /// </summary>
    public Button btnRedPrd;
    //u4ea7u54c1u4e2au6570
    private int productAmounts;
    //u4ea7u54c1u4ef7u683c
    private double productPrices;

    //u8d2du7269u8f66u4e0au4e0bu6587
    private UIShoppingCart uIShoppingCart;
    //u9009u4e2du72b6u6001
    private string bchecked = "0";
    //u7d20u6750Id
    private string materialId = "";
    //u4ea7u54c1Id
    private string productFileID = "";
    /// <summary>
    /// u6587u4ef6u540d
    /// </summary>
    private string fileName = "";
    /// <summary>
    /// u662fu5426u662fu865au62dfu4ea7u54c1
    /// </summary>
    private bool isVirtualProd = false;

    public PictDescribeAndUrlData pModel = new PictDescribeAndUrlData();


    /// <summary>
    /// Fills the name, price and amount labels with the strings as given and parses the amount into
    /// the count used by the +/- buttons; a non-numeric amount makes int.Parse throw after the
    /// labels are already set.
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID) 
    {

        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        txtProductPrice.text = productPrice;
        txtproductAmount.text = productAmount;
        productAmounts = int.Parse(productAmount);
 
    }


    /// <summary>
    /// Sets only the UUID and the name and amount labels; the price label, the create-time label
    /// and the parsed count are left as they were.
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID, string createTime)
    {

        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        txtproductAmount.text = productAmount;

    }


    /// <summary>
    /// Label-only variant: no UUID, price or count state changes.
    /// </summary>
    public void Init(string productAmount, string productName) 
    {

        txtProductName.text = productName;
        txtproductAmount.text = productAmount;

    }

    /// <summary>
    /// u521du59cbu56feu96c6u8ba2u967au4f8b
    /// </summary>
    public void Init(UIShoppingCart uIShoppingCart, string productAmount, string productName, string productPrice, string productUUID, string bChecked)
    {

        // Only this overload stores a cart reference, so rows built through the other overloads
        // never change a cart total from their toggle or +/- handlers.
        this.uIShoppingCart = uIShoppingCart;
        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        // double.Parse follows the current culture and throws on non-numeric text; the label keeps
        // the caller's original string after the '$'.
        productPrices = double.Parse(productPrice);
        if (productPrices == (int)productPrices)
        {
            txtProductPrice.text = "$" + productPrice;
        }
        else
        {
            txtProductPrice.text = "$" + productPrice;
        }
        txtproductAmount.text = productAmount;
        Debugger.Log(" ProductItem bChecked:" + bChecked);

        // Parsed before the toggle is set, so a listener fired by setting isOn sees this amount.
        productAmounts = int.Parse(productAmount);

        // Only the exact string "1" checks the box. Setting isOn raises onValueChanged only when
        // the value really changes, and then the Awake listener runs: with price 2.5 and amount 2
        // it adds 5 to the cart total and sends the add-or-update request.
        if (bChecked.Equals("1"))
        {
            toggleIsSelect.isOn = true;
        }
        else 
        {
            toggleIsSelect.isOn = false;
        }

    }
    /// <summary>
    /// u521du59cbu56feu96c6u5546u54c1
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID, string bChecked, string materialId, string productFileID, string discountValue)
    {

        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        // AddShoppingCart later sends these two ids in the request body as productId and
        // materialId.
        this.productFileID = productFileID;
        this.materialId = materialId;
        this.productUUID = productUUID;
        txtProductName.text = productName;
        productPrices = double.Parse(productPrice);
        if (productPrices == (int)productPrices)
        {
            txtProductPrice.text = "$" + productPrice;
        }
        else
        {
            txtProductPrice.text = "$" + productPrice;
        }
        txtproductAmount.text = productAmount;
        Debugger.Log(" ProductItem bChecked:" + bChecked);

        productAmounts = int.Parse(productAmount);
        if (bChecked.Equals("1"))
        {
            toggleIsSelect.isOn = true;
        }
        else
        {
            toggleIsSelect.isOn = false;
        }

        // Rows built through this overload offer no delete button.
        btnDelete.gameObject.SetActive(false);
        //u6298u6263u4ef7u683cu8d4bu503c
        try
        {
            // Inside try/catch so that a row without an assigned discount label still finishes
            // Init; the empty catch swallows the exception.
            textDiscountValue.gameObject.SetActive(true);
            textDiscountValue.text = discountValue;
        }
        catch 
        {
           
        }
    }

    /// <summary>
    /// Besides the labels, this overload stores materialId and fileName, which downloadMaterial
    /// uses to build the request and the save path.
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID, string createTime, string materialId, string fileName,bool isVirtualProd)
    {

        Debugger.Log("ProductItem Init productUUID:" + productUUID+"  fileName:"+ fileName + "  isVirtualProd:" + isVirtualProd + "  materialId:" + materialId);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        productPrices = double.Parse(productPrice);
        if (productPrices == (int)productPrices)
        {
            txtProductPrice.text = "$" + productPrice;
        }
        else
        {
            txtProductPrice.text = "$" + productPrice;
        }
        txtproductAmount.text = productAmount;
        textCreateTime.text = createTime;
        productAmounts = int.Parse(productAmount);
        this.materialId = materialId;
        this.fileName = fileName;
        this.isVirtualProd = isVirtualProd;
        // Only virtual products show the download button, so downloadMaterial can be started from
        // the UI only for them.
        if (isVirtualProd)
        {
            btnDownload.gameObject.SetActive(true);
        }
        else {
            btnDownload.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Logs every path in BookConstants.fileFullNames; the delete handler calls it before and after
    /// a removal so the log shows the list change.
    /// </summary>
    private void printPath() {

        foreach (string item in BookConstants.fileFullNames)
        {
            Debugger.Log("EBooktem printPath path:" + item);
        }
    }
    /// <summary>
    /// Registers all listeners once per instance. Each registration sits in its own try, so a
    /// missing button or toggle reference throws only for itself and the registrations after it
    /// still run.
    /// </summary>
    private void Awake()
    {
        try
        {
            btnDelete.onClick.AddListener(() =>
            {
                Debugger.Log("EBooktem btnDelete Index:" + txtproductAmount.text + "  path:" + txtProductName.text);
                printPath();
                // The amount label is read as a 1-based position in BookConstants.fileFullNames:
                // text "3" gives index 2, which is removed only when the list holds at least 3
                // entries.
                int index = int.Parse(txtproductAmount.text)-1;
                if (BookConstants.fileFullNames.Count > index) 
                {
                    BookConstants.fileFullNames.RemoveAt(index);
                }
                printPath();
                // The row is destroyed whether or not a list entry was removed.
                Destroy(gameObject);
              
            });
        }
        catch (System.Exception)
        {

           
        }

        try
        {
            // The +/- handlers only log and delegate; the count, server and total changes all
            // happen in addProductCount and redProductCount.
            btnAddPrd.onClick.AddListener(() =>
            {
                Debugger.Log("ProductItem btnAddPrd productAmounts:" + productAmounts);
                addProductCount();
            });
        }
        catch (System.Exception)
        {

           
        }

        try
        {
            btnRedPrd.onClick.AddListener(() =>
            {
                Debugger.Log("ProductItem btnRedPrd productAmounts:" + productAmounts);
                redProductCount();
            });
        }
        catch (System.Exception)
        {

           
        }


        try
        {
            // The event argument is not used; the branch reads toggleIsSelect.isOn, which holds
            // the new value when the listener runs.
            toggleIsSelect.onValueChanged.AddListener((a) =>
            {
                if (toggleIsSelect.isOn)
                {
                    //u9009u4e2d
                    bchecked = "1";
                    //u8ba1u7b97u603bu4ef7
                    if (uIShoppingCart != null)
                    {

                        // Checking adds the row's full line value: price 2.5 × amount 4 adds 10. A
                        // whole-number total gets ".00" appended (12 shows "$12.00"), while any
                        // other total uses the double's default ToString (12.5 shows "$12.5").
                        uIShoppingCart.totalPrice += productPrices * productAmounts;
                        if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                        {
                            uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString() + ".00";
                        }
                        else
                        {

                            uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString();
                        }
                    }

                    // AddShoppingCart picks the add or the update request and shows its own
                    // success or failure tip.
                    AddShoppingCart(productPrices.ToString(), productAmounts.ToString(), productUUID,productFileID,materialId);

                }
                else
                {
                    //u6ca1u9009u4e2d
                    bchecked = "0";

                    //u8ba1u7b97u603bu4ef7
                    if (uIShoppingCart != null)
                    {
                        // Unchecking subtracts the same price × amount that checking added, so
                        // checking and then unchecking with no count change in between leaves the
                        // total where it started.
                        uIShoppingCart.totalPrice -= productPrices * productAmounts;
                        if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                        {
                            uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString() + ".00";
                        }
                        else
                        {

                            uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString();
                        }
                    }
                    Debugger.Log("ProductItem toggleIsSelect.isOn :" + toggleIsSelect.isOn);
                    // The unchecked state is reported to the update endpoint as bChecked "0", in
                    // both the query string and the form body.
                    string url = "https://www.shopworld.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&productUUID=" + productUUID + "&bChecked="+ bchecked;
                    NameValueCollection postData = new NameValueCollection();
                    // body
                    postData.Add("userId", GameStart.CurrentUserId);
                    postData.Add("sessionId", GameStart.SessionId);
                    postData.Add("payInvokeGUID", productUUID);             // u6dfbu52a0u5b57u6bb5
                    postData.Add("amount", productAmounts.ToString());
                    postData.Add("bChecked", bchecked);
                    updateShoppingCart(url, postData);
                }
            });
        }
        catch (System.Exception)
        {

           
        }

        try
        {
            //u4e0bu8f7du6587u4ef6
            btnDownload.onClick.AddListener(() =>
            {
                Debugger.Log("ProductItem btnDownload productAmounts:" + productAmounts);
                StartCoroutine("downloadMaterial");
            }
            );
        }
        catch 
        {
           
        }

    }


    /// <summary>
    /// Coroutine started by name from the download button.
    /// </summary>
    IEnumerator downloadMaterial() 
    {
       
        // The folder chosen here is joined with fileName further down to form the save path.
        string folderInfo = Elvinix_FileBrowserManager.SelectSingleFolder("Choose Folder .",ConstDef.DownloadTempFilePath);
       
        Downloader downloader = new Downloader();
        string postUrl = "https://www.shopworld.example/api/v1/game/editor/material/download?" + "userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + materialId + "&thumbnail=" + true;

        // The material is named by materialId, and concatenating the bool writes "True" into the
        // query.
        postUrl = "https://www.shopworld.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId="
               + GameStart.SessionId + "&id=" + materialId + "&thumbnail=" + true; ;
        string modelFilePath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/";
      
        // The save path is the picked folder, a '/', and the fileName stored by the
        // virtual-product Init overload.
        modelFilePath = folderInfo+"/"+fileName;
        Debugger.Log("ProductItem btnDownload modelFilePath:" + modelFilePath);
        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIAnimTip2D);
        MS.AudioMgr.Ins.PlayClickAudio("Click");
        // A new GameObject hosts the DownloadFileHttp component, and the component's
        // CancelDownloadFileFromServer becomes the progress window's cancel action.
        GameObject gameClass = new GameObject("downloader");
        DownloadFileHttp httpDownloadBigFile = gameClass.AddComponent<DownloadFileHttp>();
        UnityEngine.Events.UnityAction downloadCancelCallback = new UnityEngine.Events.UnityAction(httpDownloadBigFile.CancelDownloadFileFromServer);

        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHintWithProgress, new object[] { "Downloading  Assets .....", true, downloadCancelCallback });

        // Waits frame by frame until GetUI returns the progress window. Its UpdateProgress method
        // is passed to the download call below, and reading that method from a null window would
        // throw.
        while (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // The parameterless callback closes the progress window. The error-code callback shows a
        // failure tip, closes the progress window and deletes any file already written at the save
        // path.
        httpDownloadBigFile.StartDownloadFileFromServer(1729, new HttpDownloadBigFileParam(postUrl, modelFilePath), () =>
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
        }, (errorcode) =>
        {

            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Downloading  assets  failed !" });
            MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            if (System.IO.File.Exists(modelFilePath))
            {
                System.IO.File.Delete(modelFilePath);
            }
        }, MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>().UpdateProgress);
    }

  

    /// <summary>
    /// The server is updated before the label and total; if the request throws, the count is
    /// set back and the label and total keep the old value.
    /// </summary>
    private void addProductCount()
    {
        try
        {
            

            Debugger.Log("ProductItem addProductCount productAmounts:" + productAmounts);
            // The count goes up before the request is built, so the URL and the body carry the new
            // value: 3 becomes 4 and amount=4 is sent.
            productAmounts += 1;
            string url = "https://www.shopworld.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&productUUID=" + productUUID+ "&amount=" + productAmounts+ "&bChecked=" + bchecked;
            NameValueCollection postData = new NameValueCollection();
            // body
            postData.Add("userId", GameStart.CurrentUserId);
            postData.Add("sessionId", GameStart.SessionId);
            postData.Add("payInvokeGUID", productUUID);             // u6dfbu52a0u5b57u6bb5
            postData.Add("amount", productAmounts.ToString());
            postData.Add("bChecked", bchecked);
            try
            {
                updateShoppingCart(url, postData);
            }
            catch
            {
                productAmounts -= 1;
                throw;
            }
           
            txtproductAmount.text = productAmounts.ToString();
            // The total grows by one unit price only when a cart is linked and the row is checked;
            // for an unchecked row the count changes without touching the total.
            if (uIShoppingCart != null && toggleIsSelect.isOn)
            {
                Debugger.Log("ProductItem addProductCount totalPrice:" + uIShoppingCart.totalPrice);
                Debugger.Log("ProductItem addProductCount productPrice:" + productPrices);
                uIShoppingCart.totalPrice += productPrices;
                Debugger.Log("ProductItem addProductCount  uIShoppingCart.totalPrice:" + uIShoppingCart.totalPrice);
                if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                {
                    uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString() + ".00";
                }
                else
                {

                    uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString();
                }
            }
        }
        catch (System.Exception ex )
        {

            // The rethrow from the inner catch ends up here, so a failed request is only logged,
            // after the count has been set back.
            Debugger.Log("ProductItem addProductCount  error! error :" + ex);
        }
        
    }


    private void redProductCount()
    {
        try
        {
            Debugger.Log("ProductItem redProductCount productAmounts:" + productAmounts);
            // The count never drops below 1. At 1 the click does nothing and no request is sent;
            // at 3 it becomes 2 and amount=2 is sent.
            if (productAmounts > 1)
            {
                productAmounts -= 1;
                string url = "https://www.shopworld.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&productUUID=" + productUUID + "&amount=" + productAmounts;
                NameValueCollection postData = new NameValueCollection();
                // body
                postData.Add("userId", GameStart.CurrentUserId);
                postData.Add("sessionId", GameStart.SessionId);
                postData.Add("payInvokeGUID", productUUID);             // u6dfbu52a0u5b57u6bb5
                postData.Add("amount", productAmounts.ToString());
                updateShoppingCart(url, postData);

                txtproductAmount.text = productAmounts.ToString();
                //u8ba1u7b97u603bu4ef7 
                if (uIShoppingCart != null && toggleIsSelect.isOn)
                {
                    // Only a checked row with a linked cart lowers the total, by one unit price
                    // per click.
                    uIShoppingCart.totalPrice -= productPrices;
                    if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                    {
                        uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString() + ".00";
                    }
                    else
                    {

                        uIShoppingCart.textPayTotalPrice.text = "$" + uIShoppingCart.totalPrice.ToString();
                    }
                }
            }
        }
        catch (System.Exception ex)
        {

            Debugger.Log("ProductItem redProductCount  error! error :" + ex);
        }
    } 
    /// <summary>
    /// GetRequestStream and GetResponse block the calling thread until the server answers. A
    /// network error or a non-success status (WebException) reaches the caller, which is how
    /// addProductCount learns that the update failed.
    /// </summary>
    private void updateShoppingCart(string url, NameValueCollection postData)
    {
        // Only the text before '?' is logged, so query values such as the session id stay out of
        // the log.
        Debugger.Log("<color=cyan>ProductItem  updateShoppingCart==========url：" + url.Split('?')[0] + "</color>");
        HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(url);
        webRequest.Method = "POST";
        webRequest.ContentType = "application/x-www-form-urlencoded";
        // Uri.EscapeDataString percent-encodes every non-ASCII character, so the encoded string's
        // length equals the number of bytes the UTF-8 StreamWriter writes below.
        webRequest.ContentLength = EncodePostData(postData).Length;
        // Disposing the writer closes the request stream before GetResponse is called; the
        // response body is read only to log it.
        using (StreamWriter sw = new StreamWriter(webRequest.GetRequestStream()))
        {
            sw.Write(EncodePostData(postData));
        }
        using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
        {
            using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()))
            {
                string data = sr.ReadToEnd();
                Debugger.Log("ProductItem responseData:" + data);
            }
        }
        // changPayMethod runs only when the request and the response read completed without
        // throwing.
        if (uIShoppingCart != null) 
        {
            uIShoppingCart.changPayMethod();
        }
 }

    /// <summary>
    /// Builds key=value pairs joined by '&amp;', escaping keys and values and writing null as empty
    /// text: amount "3" and bChecked "1" become "amount=3&amp;bChecked=1". A key added twice
    /// appears once, with its values comma-joined by NameValueCollection, so "1" and "2" are sent
    /// as "1%2C2".
    /// </summary>
    private static string EncodePostData(NameValueCollection postData)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string key in postData.AllKeys)
        {
            if (sb.Length > 0)
            {
                sb.Append('&');
            }
            sb.Append(Uri.EscapeDataString(key ?? "")).Append('=').Append(Uri.EscapeDataString(postData[key] ?? ""));
        }
        return sb.ToString();
    }

    private bool updateproductCount()
    {
        bool updateFlag = false;
        string url = "https://www.shopworld.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&productUUID=" + productUUID;
        Debugger.Log("ProductItem updateproductCount  serverUrl :" + url.Split('?')[0]);

        string responseContent = "";
        try
        {
            string responseMessage = url;
            
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(responseMessage);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            string contentEncoding = webResponse.ContentEncoding;
            if (contentEncoding == null || contentEncoding.Length < 1)
            {
                contentEncoding = "UTF-8";
            }
            responseContent = new StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" deleteShoppingCartList error:ex!" + ex);
        }
        Debugger.Log("ProductItem updateproductCount requestJosn:" + responseContent);

        JObject userObject = JObject.Parse(responseContent);
        string productInfo = userObject["data"].ToString();
        try
        {
            if (!string.IsNullOrEmpty(productInfo))
            {
                updateFlag = true;
                
            }
        }
        catch (System.Exception ex)
        {

            Debugger.Log("ProductItem updateproductCount  error! error :" + ex);
        }

        return updateFlag;
    }

    private void deleteShoppingCartList()
    {
        string url = "https://www.shopworld.example/api/v1/shopping/cart/delete?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&productUUID=" + productUUID;
        Debugger.Log("deleteShoppingCartList  serverUrl :" + url.Split('?')[0]);

        string responseContent = "";
        try
        {
            string responseMessage = url;
            
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(responseMessage);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            string contentEncoding = webResponse.ContentEncoding;
            if (contentEncoding == null || contentEncoding.Length < 1)
            {
                contentEncoding = "UTF-8";
            }
            responseContent = new StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
        }
        catch (Exception ex)
        {
            Debugger.Log(" deleteShoppingCartList error:ex!" + ex);
        }
        Debugger.Log(" deleteShoppingCartList requestJosn:" + responseContent);

        JObject userObject = JObject.Parse(responseContent);
        string productInfo = userObject["data"].ToString();
        Destroy(this.gameObject);
        if (uIShoppingCart != null)
        {
            uIShoppingCart.changPayMethod();
        }
    }
    /// <summary>
    /// Accepts a server certificate only when no SSL policy errors were reported. It is installed
    /// on the process-wide ServicePointManager, so it applies to every HttpWebRequest made after
    /// that, not only this row's.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    private void DownloadEditSpaceSingleMusicCallBack(AudioClip audioClip)
    {
    }

    /// <summary>
    /// u64adu653eu4e0bu4e00u9996u97f3u4e50
    /// </summary>
    private IEnumerator IEPlayNextMusic(float time)
    {
        yield return new WaitForSeconds(time);
    }

    private void PlayUploadedAudioCallBack()
    {
        if (LocalData.isStopEditSpaceMusic)
        {
            return;
        }
        MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIPlayMusic>().PlayNextMusic();
        Debugger.Log("Play end");
    }

    /// <summary>
    /// u521du59cbu5316item
    /// </summary>
    public void SetPlayItemInfo(PictDescribeAndUrlData pModel)
    {
        // Copies the UUID, name and price from the model. The price label gets the raw string
        // without the '$' prefix, and productPrices and productAmounts are not updated.
        this.pModel = pModel;
        productUUID = pModel.productUUID;
        txtProductName.text = pModel.productName;
        txtProductPrice.text = pModel.productPrice;
    }

    /// <summary>
    /// Chooses between the cart add and cart update endpoints using isProductExistShoppingCart:
    /// true sends add and false sends update. Both requests put amount, productUUID and bChecked=1
    /// in the query, and userId, sessionId, productId, materialId, amount and bchecked in the form
    /// body.
    /// </summary>
    private void AddShoppingCart(string productPrice, string productAmount,string uuid,string productFileID,string fileID) {
   
        // A null or empty price skips every request and only shows the failure tip.
        if (!string.IsNullOrEmpty(productPrice))
        {
            try
            {
                bool flag = isProductExistShoppingCart(uuid);
                Debugger.Log(" AddShoppingCart productAmount:" + productAmount + "    flag:" + flag);
                //u6570u636eu5e93u6ca1u6709
                if (flag)
                {
                    string url = "https://www.shopworld.example/api/v1/shopping/cart/add?" + "buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&amount=" + productAmount + "&productUUID=" + uuid+ "&bChecked=" +"1";
                    NameValueCollection postData = new NameValueCollection();
                    // body
                    postData.Add("userId", GameStart.CurrentUserId);
                    postData.Add("sessionId", GameStart.SessionId);
                    postData.Add("productId", productFileID);
                    postData.Add("materialId", fileID);//u6682u65f6u4e0du7528
                    postData.Add("amount", productAmount.ToString());
                    postData.Add("bchecked", "1");
                    updateShoppingCart(url, postData);

                }

                else
                {
                    //u6709u5219u66f4u6539
                    string url = "https://www.shopworld.example/api/v1/shopping/cart/update?" + "buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&amount=" + productAmount + "&productUUID=" + uuid + "&bChecked=" + "1";
                    NameValueCollection postData = new NameValueCollection();
                    // body
                    postData.Add("userId", GameStart.CurrentUserId);
                    postData.Add("sessionId", GameStart.SessionId);
                    postData.Add("productId", productFileID);
                    postData.Add("materialId", fileID);//u6682u65f6u4e0du7528
                    postData.Add("amount", productAmount.ToString());
                    postData.Add("bchecked", "1");
                    updateShoppingCart(url, postData);
                }
            }
            catch (System.Exception ex)
            {

                // An exception from either request lands here, shows the failure tip and returns
                // without the success tip and sound.
                Debugger.Log(" AddShoppingCart  error ! error:" + ex);
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Failed to add to shopping cart." });
                return;
            }

            // The success tip shows only when the request inside the try succeeded.
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Successfully  to add to shopping cart." });
            MS.AudioMgr.Ins.PlayClickAudio("Close");
        }
        else {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Failed to add to shopping cart." });
        }

    }

    /// <summary>
    /// u5224u65adu63a5u53e3u4e2du662fu5426u5b58u5728u8d2du7269u8f66u6570u636e
    /// </summary>
    private bool isProductExistShoppingCart(string uuid) {

        // Starts true. Every path that yields no clear answer (request error, missing or empty
        // data, missing operate field) therefore sends AddShoppingCart to the add request.
        bool flag = true;
        try
        {
            string url = "https://www.shopworld.example/api/v1/shopping/cart/query?" + "buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId+ "&productUUID=" + uuid;
            Debugger.Log("isProductExistShoppingCart  serverUrl :" + url.Split('?')[0]);

            string responseContent = "";
            try
            {
                string responseMessage = url;
               
                // These assignments change process-wide settings: TLS 1.2 and
                // CheckValidationResult then apply to all later HttpWebRequests.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(responseMessage);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                string contentEncoding = webResponse.ContentEncoding;
                if (contentEncoding == null || contentEncoding.Length < 1)
                {
                    contentEncoding = "UTF-8";
                }
                responseContent = new StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding)).ReadToEnd();
                Debugger.Log(" isProductExistShoppingCart requestJosn:" + responseContent);

                JObject userObject = JObject.Parse(responseContent);
                // A missing "data" field makes ToString throw on null, which is caught below with
                // flag still true. A JSON null value gives an empty string and also leaves flag
                // true.
                string productInfo = userObject["data"].ToString();
                if (!string.IsNullOrEmpty(productInfo))
                {
                    // The data value is parsed again as JSON, so it must be an object or a string
                    // holding one. An operate value of "0" keeps flag true, any other value sets
                    // it false, and the stored amount is only logged.
                    JObject productData = JObject.Parse(productInfo);
                    if (productData["operate"].ToString().Equals("0"))
                    {
                        flag = true;
                    }
                    else {
                        string amountOfDB = productData["amount"].ToString();
                        Debugger.Log(" isProductExistShoppingCart amountOfDB:" + amountOfDB);
                        flag = false;
                    }

                }
            }
            catch (Exception ex)
            {
                Debugger.Log(" isProductExistShoppingCart error:ex!" + ex);
            }

        }
        catch (System.Exception ex)
        {
            Debugger.Log(" isProductExistShoppingCart  error ! error:" + ex);
            flag = true;
        }

        return flag;
    }
}
