/*
 * Displays one product row of a cart or order list, keeps its quantity and selected state, and
 * mirrors changes to a remote shopping-cart service over blocking HTTP POSTs. One of several Init
 * overloads fills the labels and parses price and amount into fields. Awake attaches the button
 * and toggle handlers. The selection toggle and the plus and minus buttons adjust the shared total
 * and pay label on a UIShoppingCart, when one was given, and post the new state; after each such
 * post the cart's changPayMethod runs. Rows for virtual products show a download button that saves
 * the material into a folder the user picks, behind a progress dialog.
 */
using Assets.WellaRo.Framework.Tools;
using MS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ProductItem : MonoBehaviour
{
   

    public string productUUID;
    public Toggle toggleProduct;
    public Toggle toggleIsSelect;

    public Text txtProductName, txtProductPrice, txtproductAmount, textCreateTime, textDiscountValue;

    public Button btnDelete, btnDownload, btnAddPrd, btnRedPrd;

    public PictDescribeAndUrlData pModel = new PictDescribeAndUrlData();
    /// <summary>
    /// Quantity shown on the row; every Init overload parses it from the amount string, and the
    /// plus and minus buttons change it by one.
    /// </summary>
    private int productAmounts;

    /// <summary>
    /// Unit price used in the total math; every Init overload except the four-argument one and
    /// SetPlayItemInfo parses it, and those two leave it unchanged.
    /// </summary>
    private double productPrices;

    /// <summary>
    /// Set only by the overload that takes a UIShoppingCart; while it is null the toggle and count
    /// buttons leave the total alone and updateShoppingCart skips changPayMethod.
    /// </summary>
    private UIShoppingCart uIShoppingCart;

    /// <summary>
    /// Selection flag as "1" or "0", kept in step with the toggle and sent with cart updates.
    /// </summary>
    private string bchecked = "0";
    private string materialId = "";
    /// <summary>
    /// Sent to the server under the form key "productId" when the row is written as selected.
    /// </summary>
    private string productFileID = "";
    private string fileName = "";
    /// <summary>
    /// Decides in the matching Init whether the download button is visible.
    /// </summary>
    private bool isVirtualProd = false;


    /// <summary>
    /// Fills only the labels and the amount; productPrices is not parsed here, so the total math
    /// sees 0 or an earlier value.
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID)
    {
        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        txtProductPrice.text = productPrice;
        txtproductAmount.text = productAmount;
        // int.Parse throws FormatException on a non-numeric amount, after the labels above are
        // already set.
        productAmounts = int.Parse(productAmount);
    }

    public void Init(string productAmount, string productName, string productPrice, string productUUID, string createTime)
    {
        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        productPrices = double.Parse(productPrice);
        // Both branches show the price string as passed after "$", so "9.5" shows "$9.5" and "9"
        // shows "$9"; the parse still matters because productPrices feeds the totals, and a
        // non-numeric price throws here.
        if (productPrices == (int)productPrices)
            txtProductPrice.text = "$" + productPrice;
        else
            txtProductPrice.text = "$" + productPrice;
        txtproductAmount.text = productAmount;
        textCreateTime.text = createTime;
        productAmounts = int.Parse(productAmount);
    }


    /// <summary>
    /// Only overload that links the row to a UIShoppingCart, so only rows built this way change the
    /// cart total.
    /// </summary>
    public void Init(UIShoppingCart uIShoppingCart, string productAmount, string productName, string productPrice, string productUUID, string bChecked)
    {

        this.uIShoppingCart = uIShoppingCart;
        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        this.productUUID = productUUID;
        txtProductName.text = productName;

        productPrices = double.Parse(productPrice);
        if (productPrices == (int)productPrices)
            txtProductPrice.text = "$" + productPrice;
        else
            txtProductPrice.text = "$" + productPrice;
        txtproductAmount.text = productAmount;

        // The amount is parsed before the toggle is set, because a change of isOn raises
        // onValueChanged and that handler multiplies productPrices by productAmounts.
        productAmounts = int.Parse(productAmount);
        Debugger.Log(" ProductItem bChecked:" + bChecked);
        // Only the exact string "1" selects the row; any other value, such as "true", clears it.
        if (bChecked.Equals("1"))
        {
            toggleIsSelect.isOn = true;
        }
        else
        {
            toggleIsSelect.isOn = false;
        }
        productAmounts = int.Parse(productAmount);
    }
    /// <summary>
    /// Used for rows that carry material and product ids and a discount; the ids are stored before
    /// the toggle is set so the toggle handler, if it fires, sends them.
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID, string bChecked,string materialId,string productFileID,string discountValue)
    {
        Debugger.Log("ProductItem Init productUUID:" + productUUID);
        
        this.productFileID = productFileID;
        this.materialId = materialId;
        this.productUUID = productUUID;
        txtProductName.text = productName;

        productPrices = double.Parse(productPrice);
        if (productPrices == (int)productPrices)
            txtProductPrice.text = "$" + productPrice;
        else
            txtProductPrice.text = "$" + productPrice;
        txtproductAmount.text = productAmount;

        productAmounts = int.Parse(productAmount);
        Debugger.Log(" ProductItem bChecked:" + bChecked);
        if (bChecked.Equals("1"))
        {
            toggleIsSelect.isOn = true;
        }
        else
        {
            toggleIsSelect.isOn = false;
        }
        productAmounts = int.Parse(productAmount);
        // The delete button stays hidden on rows built this way.
        btnDelete.gameObject.SetActive(false);

        // If textDiscountValue is not assigned, the exception is swallowed so Init still returns
        // normally.
        try
        {
            textDiscountValue.gameObject.SetActive(true);
            textDiscountValue.text = discountValue;
        }
        catch
        {

        }

    }
    /// <summary>
    /// Used for purchased rows with a creation time; it keeps materialId and fileName for a later
    /// download.
    /// </summary>
    public void Init(string productAmount, string productName, string productPrice, string productUUID, string createTime,string materialId,string fileName,bool isVirtualProd)
    {
        Debugger.Log("ProductItem Init productUUID:" + productUUID+"  fileName:"+fileName+ "  isVirtualProd:" + isVirtualProd+ "  materialId:" + materialId);
        this.productUUID = productUUID;
        txtProductName.text = productName;
        productPrices = double.Parse(productPrice);
        if (productPrices == (int)productPrices)
            txtProductPrice.text = "$" + productPrice;
        else
            txtProductPrice.text = "$" + productPrice;

        txtproductAmount.text = productAmount;
        textCreateTime.text = createTime;
        productAmounts = int.Parse(productAmount);

        this.materialId = materialId;
        this.fileName = fileName;
        this.isVirtualProd = isVirtualProd;
        // Only virtual products offer the download button.
        if (isVirtualProd)
        {
            btnDownload.gameObject.SetActive(true);
        }
        else
        {
            btnDownload.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Registers each handler in its own try block, so a button left unassigned on a prefab does
    /// not stop the remaining handlers from being attached.
    /// </summary>
    void Awake()
    {
        try
        {
            btnDelete.onClick.AddListener(() =>
            {
                Debugger.Log("ProductItem btnDelete productUUID:" + productUUID);
                deleteShoppingCartList();
            });
        }
        catch (Exception e) { }

        try
        {
            btnAddPrd.onClick.AddListener(() =>
            {
                Debugger.Log("ProductItem btnAddPrd productAmounts:" + productAmounts);
                addProductCount();
            });
        }
        catch (Exception e) { }

        try
        {
            btnRedPrd.onClick.AddListener(() =>
            {
                Debugger.Log("ProductItem btnRedPrd productAmounts:" + productAmounts);
                redProductCount();
            });
        }
        catch (Exception e) { }

        try
        {
            // The try around this registration covers only AddListener; exceptions thrown later
            // inside the handler, such as from updateShoppingCart, are not caught there.
            toggleIsSelect.onValueChanged.AddListener((bool a) =>
            {
                if (toggleIsSelect.isOn)
                {
                    bchecked = "1";
                    if (uIShoppingCart != null)
                    {
                        // Selecting adds the whole line value: price 4.5 with amount 2 raises a
                        // total of 10 to 19, shown as "$19.00".
                        uIShoppingCart.totalPrice = uIShoppingCart.totalPrice + (productPrices * productAmounts);
                        if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                        {
                            // A whole total gets ".00" appended, so 9 shows as "$9.00"; other
                            // totals print to 15 significant digits and may show one decimal, as
                            // in "$9.5".
                            uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString()+".00";
                        }
                        else
                        {
                            uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString("G15");
                        }


                    }
                    // Runs whether or not a cart is linked, so selecting any row writes it to the
                    // server.
                    AddShoppingCart(productPrices.ToString(), productAmounts.ToString(), productUUID,productFileID,materialId);
                }
                else
                {
                    bchecked = "0";
                    if (uIShoppingCart != null)
                    {
                        // Deselecting removes the same price times amount that selecting added, so
                        // toggling on and off restores the total.
                        uIShoppingCart.totalPrice = uIShoppingCart.totalPrice - (productPrices * productAmounts);
                        if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                        {
                            uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString() + ".00";
                        }
                        else
                        {
                            uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString("G15");
                        }
                    }
                    Debugger.Log("ProductItem toggleIsSelect.isOn :" + toggleIsSelect.isOn);
                    // Deselection does not go through AddShoppingCart; it posts an update with
                    // bChecked set to "0" both in the query and in the form body.
                    string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                              + "&productUUID=" + productUUID + "&bChecked=" + bchecked;
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("userId", GameStart.CurrentUserId);
                    nvc.Add("sessionId", GameStart.SessionId);
                    nvc.Add("payInvokeGUID", productUUID);
                    nvc.Add("amount", productAmounts.ToString());
                    nvc.Add("bChecked", bchecked);
                    updateShoppingCart(serverUrl, nvc);
                }
            });

        }
        catch (Exception e) { }

        try
        {
            btnDownload.onClick.AddListener(() => {
                Debugger.Log("ProductItem btnDownload productAmounts:" + productAmounts);
                // Started by name, so renaming downloadMaterial without changing this string stops
                // the download from starting.
                StartCoroutine("downloadMaterial");


            });

        }
        catch (Exception e) { }

    }
 

    /// <summary>
    /// Coroutine that asks for a folder, opens a progress dialog and starts the file download with
    /// success, error and progress callbacks.
    /// </summary>
    private IEnumerator downloadMaterial()
    {
     

        // Blocks on the folder picker before any UI changes; the chosen folder becomes the target
        // directory.
        var folderPath = Elvinix_FileBrowserManager.SelectSingleFolder("Choose Folder .", ConstDef.DownloadTempFilePath);
        Downloader downloader = new Downloader();
        string postUrl = "https://www.shopserver.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + materialId.ToString() + "&thumbnail=" + true.ToString();
        postUrl = "https://www.shopserver.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + materialId.ToString() + "&thumbnail=" + true.ToString();
        string modelFilePath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/";
        // The file actually written is the chosen folder plus fileName; the earlier cache path is
        // overwritten here.
        modelFilePath = folderPath + "/"+fileName;
        Debugger.Log("ProductItem btnDownload modelFilePath:" + modelFilePath);

        SingletonMono<UIMgr>.Ins.Close(UIType.UIAnimTip2D);      
        AudioMgr.Ins.PlayClickAudio("Click");
        GameObject go = new GameObject("downloader");
        DownloadFileHttp httpDownloadBigFile = go.AddComponent<DownloadFileHttp>();
        // The dialog's cancel action is wired to the download component, so cancelling the dialog
        // stops the transfer.
        UnityAction action = httpDownloadBigFile.CancelDownloadFileFromServer;
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHintWithProgress, "Downloading  Assets .....", true, action);

        // Waits frame by frame until the progress dialog exists, because its UpdateProgress method
        // is passed below and GetUI would otherwise return null and the call would throw.
        while (SingletonMono<UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>() == null)
        {
            yield return new WaitForEndOfFrame();
        }
        httpDownloadBigFile.StartDownloadFileFromServer(1729ul, new HttpDownloadBigFileParam(postUrl, modelFilePath), delegate ()
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);

        }, (int errorcode) =>
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Downloading  assets  failed !");
            SingletonMono<UIMgr>.Ins.Close(UIType.UIOperateWaitHintWithProgress);
            // On failure a partly written file is removed so no incomplete file remains in the
            // chosen folder.
            if (File.Exists(modelFilePath))
            {
                File.Delete(modelFilePath);
            }
        }, SingletonMono<UIMgr>.Ins.GetUI<UIOperateWaitHintWithProgress>().UpdateProgress);
    }

    /// <summary>
    /// Raises quantity by one. The server is updated before the label and total, so if the request
    /// throws the count, label and total all keep the old value.
    /// </summary>
    private void addProductCount()
    {
        try
        {
            Debugger.Log("ProductItem addProductCount productAmounts:" + productAmounts);
            // The query string and the form body both carry the new amount, productAmounts plus
            // one; the field itself changes only after the post returns.
            string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                                + "&productUUID=" + productUUID + "&amount=" + (productAmounts + 1).ToString() + "&bChecked=" + bchecked;
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("userId", GameStart.CurrentUserId);
            nvc.Add("sessionId", GameStart.SessionId);
            nvc.Add("payInvokeGUID", productUUID);
            nvc.Add("amount", (productAmounts + 1).ToString());
            nvc.Add("bChecked", bchecked);
            updateShoppingCart(serverUrl, nvc);
            // Example: amount 2, price 4.5 and a selected row with total 9 post amount 3, then the
            // label shows 3 and the total becomes 13.5, shown as "$13.5".
            productAmounts = productAmounts + 1;
        

            txtproductAmount.text = productAmounts.ToString();
            if (uIShoppingCart != null && toggleIsSelect.isOn)
            {
                Debugger.Log("ProductItem addProductCount totalPrice:" + uIShoppingCart.totalPrice);
                Debugger.Log("ProductItem addProductCount productPrice:" + productPrices);
                // One more unit adds one unit price to the total when the row is selected.
                uIShoppingCart.totalPrice = uIShoppingCart.totalPrice + productPrices;
                
                Debugger.Log("ProductItem addProductCount  uIShoppingCart.totalPrice:" + uIShoppingCart.totalPrice);
                if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                {
                    uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString() + ".00";
                }
                else
                {
                    uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString("G15");
                }
            }
        }

        catch (Exception e)
        {
            Debugger.Log("ProductItem addProductCount  error! error :" + e.ToString());
        }
    }

    /// <summary>
    /// Lowers the quantity by one, never below 1, posting the new amount without a bChecked value.
    /// </summary>
    private void redProductCount()
    {
        try
        {
            Debugger.Log("ProductItem redProductCount productAmounts:" + productAmounts);
            // At amount 1 the button does nothing, so the minimum is 1; removing the row is left
            // to the delete button.
            if (productAmounts > 1)
            {
                // Unlike addProductCount, the field is lowered before the request, so if
                // updateShoppingCart throws the field is one lower while the label and total keep
                // the old values.
                productAmounts = productAmounts - 1;
                string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                                + "&productUUID=" + productUUID + "&amount=" + productAmounts.ToString() ;
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("userId", GameStart.CurrentUserId);
                nvc.Add("sessionId", GameStart.SessionId);
                nvc.Add("payInvokeGUID", productUUID);
                nvc.Add("amount", productAmounts.ToString());         
                updateShoppingCart(serverUrl, nvc);
                txtproductAmount.text = productAmounts.ToString();
                if (uIShoppingCart != null && toggleIsSelect.isOn)
                {
                    uIShoppingCart.totalPrice = uIShoppingCart.totalPrice - productPrices;
                    if (uIShoppingCart.totalPrice == (int)uIShoppingCart.totalPrice)
                    {
                        uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString()+".00";
                    }
                    else
                    {
                        uIShoppingCart.textPayTotalPrice.text = "$" + (uIShoppingCart.totalPrice).ToString("G15");
                    }
                }
            }         
        }
        catch (Exception e)
        {
            Debugger.Log("ProductItem redProductCount  error! error :" + e.ToString());
        }
    }

    /// <summary>
    /// Sends a form-encoded POST and waits for the full response; it has no try block, so network
    /// or HTTP errors reach the caller, which decides whether the local state changes.
    /// </summary>
    private void updateShoppingCart(string url, NameValueCollection postData)
    {
        // Only the part before '?' is logged, keeping the user and session ids out of the log.
        Debugger.Log("<color=cyan>ProductItem  updateShoppingCart==========url：" + url.Split('?')[0] + "</color>");
        // GetRequestStream and GetResponse are synchronous, so the calling frame stalls until the
        // server answers.
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
        req.Method = "POST";
        req.ContentType = "application/x-www-form-urlencoded";
        // Content length and body both use the encoded form string, so they match each
        // other.
        string body = BuildFormBody(postData);
        req.ContentLength = Encoding.UTF8.GetByteCount(body);
        using (StreamWriter sw = new StreamWriter(req.GetRequestStream()))
        {
            sw.Write(body);
        }
        using (HttpWebResponse responses = (HttpWebResponse)req.GetResponse())
        {
            using (StreamReader reader = new StreamReader(responses.GetResponseStream()))
            {
                string respData = reader.ReadToEnd();
                Debugger.Log("ProductItem responseData:" + respData);
            }
        }
        // The cart refreshes its payment view only after a response has been read.
        if (uIShoppingCart != null)
        {
            uIShoppingCart.changPayMethod();
        }
    }

    /// <summary>
    /// Joins every key and value as key=value pairs separated by '&amp;', percent-escaping both; a
    /// null value becomes empty, so {"a":"x y","b":null} gives "a=x%20y&amp;b=".
    /// </summary>
    private static string BuildFormBody(NameValueCollection postData)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string key in postData.AllKeys)
        {
            if (sb.Length > 0) sb.Append('&');
            sb.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(postData[key] ?? ""));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Posts an update carrying only the product id and returns true when the response's "data"
    /// field is non-empty.
    /// </summary>
    private bool updateproductCount()
    {

        bool flag = false;
        string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                              + "&productUUID=" + productUUID;
        Debugger.Log("ProductItem updateproductCount  serverUrl :" + serverUrl.Split('?')[0]);

        string responseString = "";
        try
        {
            // These settings are process-wide on ServicePointManager, so they also apply to later
            // requests from updateShoppingCart, which does not set them itself.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverUrl);
            req.Method = "POST";
            req.ContentType = "application/json";
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            string encoding = response.ContentEncoding;
            // With no Content-Encoding header the body is read as UTF-8.
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            responseString = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception e)
        {
            Debugger.Log(" deleteShoppingCartList error:ex!" + e.ToString());
        }


        Debugger.Log("ProductItem updateproductCount requestJosn:" + responseString);      
        // The parse sits outside both try blocks, so when the request failed and responseString is
        // still empty, or "data" is missing, the exception reaches the caller.
        string str = JObject.Parse(responseString)["data"].ToString();
        try
        {
            if (!string.IsNullOrEmpty(str))
            {
                flag = true;
              
            }
        }

        catch (Exception e)
        {
            Debugger.Log("ProductItem updateproductCount  error! error :" + e.ToString());
        }

        return flag;
    }

    /// <summary>
    /// Posts a delete for this product, then removes the row and asks the cart to refresh its
    /// payment view.
    /// </summary>
    private void deleteShoppingCartList()
    {     
        string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/delete?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                                + "&productUUID=" + productUUID;
        Debugger.Log("deleteShoppingCartList  serverUrl :" + serverUrl.Split('?')[0]);

        string responseString = "";
        try
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverUrl);
            req.Method = "POST";
            req.ContentType = "application/json";
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            string encoding = response.ContentEncoding;
            if (encoding == null || encoding.Length < 1)
            {
                encoding = "UTF-8";
            }
            responseString = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();
        }
        catch (Exception e)
        {
            Debugger.Log(" deleteShoppingCartList error:ex!" + e.ToString());
        }

        Debugger.Log(" deleteShoppingCartList requestJosn:" + responseString);
        string str = JObject.Parse(responseString)["data"].ToString();
        // Destroy takes effect at the end of the frame, so the cart call below still runs; it is
        // reached only when the response parses.
        Destroy(gameObject);
        if (uIShoppingCart != null)
        {
            uIShoppingCart.changPayMethod();
        }
    }




    /// <summary>
    /// Certificate callback for the HTTPS requests: it accepts a certificate only when there are no
    /// SSL policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    private void DownloadEditSpaceSingleMusicCallBack(AudioClip audioClip)
    {

    }
  


    IEnumerator IEPlayNextMusic(float time)
    {
        yield return new WaitForSeconds(time);
  
    }

    /// <summary>
    /// Moves the music player to the next track unless playback of edit-space music has been
    /// stopped in LocalData.
    /// </summary>
    void PlayUploadedAudioCallBack()
    {
        if (LocalData.isStopEditSpaceMusic)
        {
            return;
        }

        SingletonMono<UIMgr>.Ins.GetUI<UIPlayMusic>().PlayNextMusic(); ;
        Debugger.Log("Play end");
    }

    /// <summary>
    /// Fills the row from a picture model; price and amount fields used for totals are not touched,
    /// only the labels and productUUID.
    /// </summary>
    public void SetPlayItemInfo(PictDescribeAndUrlData pModel)
    {
        this.pModel = pModel;
        productUUID = pModel.productUUID;
        txtProductName.text = pModel.productName;
        txtProductPrice.text = pModel.productPrice;
    }


    /// <summary>
    /// Writes the line as selected. An empty price or a request that threw shows the failure tip;
    /// otherwise the success tip shows.
    /// </summary>
    void AddShoppingCart(string productPrice, string productAmount, string uuid,string productFileID,string fileID)
    {
        // An empty price skips every request and shows the failure tip directly.
        if (!string.IsNullOrEmpty(productPrice) )
        {
            try
            {
                // true means the query found no cart entry or failed, and the add endpoint is
                // used; false means an entry exists and the update endpoint is used.
                bool flag = isProductExistShoppingCart(uuid);
                Debugger.Log(" AddShoppingCart productAmount:" + productAmount+"    flag:"+ flag);
                if (flag)
                {
                    string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/add?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&amount=" + productAmount + "&productUUID=" + uuid + "&bChecked=1";
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("userId", GameStart.CurrentUserId);
                    nvc.Add("sessionId", GameStart.SessionId);
                    nvc.Add("productId", productFileID );
                    nvc.Add("materialId", fileID);
                    nvc.Add("amount", productAmount);
                    nvc.Add("bchecked", "1");
                    // The add and update branches send the same form, with materialId filled from
                    // the fileID parameter and the product file id sent as "productId".
                    updateShoppingCart(serverUrl, nvc);
                }
                else
                {
                    string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/update?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&amount=" + productAmount + "&productUUID=" + uuid + "&bChecked=1";
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("userId", GameStart.CurrentUserId);
                    nvc.Add("sessionId", GameStart.SessionId);
                    nvc.Add("productId", productFileID);
                    nvc.Add("materialId", fileID);
                    nvc.Add("amount", productAmount);
                    nvc.Add("bchecked", "1");
                    updateShoppingCart(serverUrl, nvc);
                }
            }
            catch (Exception e)
            {
                Debugger.Log(" AddShoppingCart  error ! error:" + e.ToString());
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to add to shopping cart.");
                return;
            }
            // Reached only when the post did not throw; the success tip and sound follow the
            // server write.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully  to add to shopping cart.");            
            AudioMgr.Ins.PlayClickAudio("Close");

        }    
        else
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to add to shopping cart.");
        }  

    }


    /// <summary>
    /// Queries the cart for this product and returns false only when the server reports an existing
    /// entry; every failure path yields true.
    /// </summary>
    private bool isProductExistShoppingCart(string uuid)
    {
       
        // Starts as true so a failed request, a parse error or an empty "data" field leads the
        // caller to the add endpoint.
        bool flag = true;
        try
        {
            string serverUrl = "https://www.shopserver.example/api/v1/shopping/cart/query?buyerId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&productUUID=" + uuid;
            Debugger.Log("isProductExistShoppingCart  serverUrl :" + serverUrl.Split('?')[0]);
            string responseString = "";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverUrl);
                req.Method = "POST";
                req.ContentType = "application/json";
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8";
                }
                responseString = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)).ReadToEnd();

                Debugger.Log(" isProductExistShoppingCart requestJosn:" + responseString);
                // "data" holds a JSON string, so it is read as text here and parsed again as its
                // own object below.
                string str = JObject.Parse(responseString)["data"].ToString();

                if (!string.IsNullOrEmpty(str))
                {
                    JObject jObject = JObject.Parse(str);
                    string operate = jObject["operate"].ToString();
                    // operate "0" counts as not in the cart; any other value, for example
                    // {"operate":"1","amount":"3"}, returns false and the stored amount is only
                    // logged.
                    if (operate.Equals("0"))
                    {
                        flag = true;
                    }
                    else
                    {
                        string amountOfDB = jObject["amount"].ToString();
                        Debugger.Log(" isProductExistShoppingCart amountOfDB:" + amountOfDB);
                        flag = false;
                    }

                }

            }
            catch (Exception e)
            {
                Debugger.Log(" isProductExistShoppingCart error:ex!" + e.ToString());
            }

        }
        catch (Exception e)
        {

            Debugger.Log(" isProductExistShoppingCart  error ! error:" + e.ToString());
            flag = true;
        }
        return flag;
    }

}
