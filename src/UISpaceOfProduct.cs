/*
 * Builds a paged list of the products used in the current space and lets the user move on to the
 * shopping cart. Open clears the item container, resets to page 1 and calls getSpaceFilesInfo.
 * That method gathers IDs from four collections of the current template data, looks each one up in
 * Constant.productDict, keeps the first occurrence of each ID and then calls setPageInfo.
 * setPageInfo destroys the shown items and creates one prefab per product on the current page
 * through setProductInfo; the previous and next buttons change currentPage and call it again.
 * productList, currentPage and productCount are the state these calls share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using Mapbox.Json.Linq;
using System;
using System.Security.Cryptography.X509Certificates;
using MS;

public class UISpaceOfProduct : UIBase
{
    public Button btnPayNow, btnClose;
    /// <summary>
    /// Instantiated once per shown product; it must carry a ProductItem component, because
    /// setProductInfo calls Init on it.
    /// </summary>
    public GameObject productItem1Prefab;
    //付款商品
    public GameObject productPayListItemObj;

    public Button btnLastPage;
    public Button btnNextPage;
    public GameObject pagingObj;
    public Text txtPage;

    /// <summary>
    /// Holds the IDs already added so that an ID appearing twice, in one template collection or
    /// across several, is added to productList only once.
    /// </summary>
    private List<string> productIdList = new List<string>();
    /// <summary>
    /// Products in collection order (custom images, art, pictures, space objects); setPageInfo
    /// slices it into pages.
    /// </summary>
    private List<SpaceProduct> productList = new List<SpaceProduct>();

    /// <summary>
    /// Pages are 1-based; Open resets this to 1 before rebuilding the list.
    /// </summary>
    private int currentPage = 1;//当前为第1页
    /// <summary>
    /// Set only by setPageInfo as the ceiling of productList.Count / pageSize; it stays 0 until a
    /// non-empty list is paged, so the next button does nothing before then.
    /// </summary>
    int productCount;//一共分为几页
    /// <summary>
    /// Snapshot of productList.Count taken in setPageInfo; the last-page loop uses it as its upper
    /// bound.
    /// </summary>
    int productLostCount = 0;//剩余商品数量
    int pageSize = 10;//每页显示商品总量

    private void Awake()
    {
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        // Opens the cart UI before this panel closes.
        btnPayNow.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            UIMgr.Ins.Open2DUI(UIType.UIShoppingCart);
            Close();
        });

        // Stops at page 1; setPageInfo rebuilds the shown items for the new page.
        btnLastPage.onClick.AddListener(() =>
        {
            Debugger.Log("btnLastPage  Click:");
            AudioMgr.Ins.PlayClickAudio("Click");
            if (currentPage > 1)
            {
                currentPage--;// 
                Debugger.Log("btnLastPage  productCount " + productCount + "currentPage:" + currentPage);
                //------------动态设置切换的商品
                setPageInfo();
            }


        });
        btnNextPage.onClick.AddListener(() =>
        {
            Debugger.Log("btnNextPage  Click:");
            AudioMgr.Ins.PlayClickAudio("Click");
            // productCount is the last page, so with 3 pages the button moves 1→2→3 and after that
            // does nothing.
            if (productCount > currentPage)
            {
                currentPage++;// 
                Debugger.Log("btnNextPage  productCount " + productCount + "currentPage:" + currentPage);

                //------------动态设置切换的商品
                setPageInfo();
            }

        });
    }



    /// <summary>
    /// 设置商品信息
    /// </summary>
    private void setPageInfo()
    {
        try
        {
            Debugger.Log(" setPageInfo 1.0  productList.Count:" + productList.Count);
            if (productList.Count > 0)
            {
                // Object.Destroy is deferred to the end of the frame, so childCount stays constant
                // during this loop and every old item is reached by index.
                for (int i = 0; i < productPayListItemObj.transform.childCount; i++)
                {
                    UnityEngine.Object.Destroy(productPayListItemObj.transform.GetChild(i).gameObject);

                }
                productLostCount = productList.Count;

                // Ceiling division: 23 products with pageSize 10 give 23 % 10 = 3, so 23 / 10 + 1
                // = 3 pages, while 20 products give exactly 2.
                if (productLostCount % pageSize == 0)
                {
                    productCount = productLostCount / pageSize;
                }
                else
                {
                    productCount = (productLostCount / pageSize) + 1;

                }
                Debugger.Log(" setPageInfo 1.1  productCount:" + productCount);
                Debugger.Log(" setPageInfo 1.2 currentPage:" + currentPage);
                if (currentPage > 1)
                {
                    // A middle page is always full: page 2 of 3 shows indices 10 to 19.
                    if (currentPage < productCount)
                    {
                        Debugger.Log(" setPageInfo 1.3 ------------ run here !");
                        for (int i = (currentPage - 1) * pageSize; i < currentPage * pageSize; i++)
                        {
                            Debugger.Log(" setPageInfo 1.3.1 ------------ i:" + i);
                            SpaceProduct product = productList[i];
                            setProductInfo(product.productName, product.unitPrice, product.uuid, product.materialId.ToString(), product.id.ToString(),
                                product.discount);

                        }
                        txtPage.text = currentPage + "/" + productCount;
                        Debugger.Log(" setPageInfo 1.3.2 ------------ run here !" + currentPage + "/" + productCount);
                    }
                    else if (currentPage == productCount)
                    {
                        // The last page takes the remainder: with 23 products, page 3 runs from
                        // index 20 to 22.
                        Debugger.Log(" setPageInfo 1.4 ------------ run here !nextPage:" + currentPage + " productCount:" + productCount + " i:" + ((currentPage - 1) * 12 - 1));
                        //产品剩余数量
                        for (int i = (currentPage - 1) * pageSize; i < productLostCount; i++)
                        {
                            Debugger.Log(" setPageInfo 1.4.1 ------------ i:" + i);
                            SpaceProduct product = productList[i];
                            setProductInfo(product.productName, product.unitPrice, product.uuid, product.materialId.ToString(), product.id.ToString(),
                                product.discount);
                        }
                        txtPage.text = currentPage + "/" + productCount;
                        Debugger.Log(" setPageInfo 1.4.2 ------------ run here !" + currentPage + "/" + productCount);
                    }
                    else
                    {
                        // currentPage is beyond the last page: no items are created and the page
                        // label keeps its old text.
                        Debugger.Log(" setPageInfo 2.4 ------------ run here !nextPage:" + currentPage + " productCount:" + productCount);
                    }
                }
                else if (currentPage == 1)
                {
                    Debugger.Log(" setPageInfo 1.5 ------------ run here ! currentPage:" + currentPage);
                    // Page 1 is bounded by both pageSize and the product count, so a list of 4
                    // shows 4 items and the label reads 1/1.
                    for (int i = 0; i < pageSize && i < productLostCount; i++)
                    {
                        Debugger.Log(" setPageInfo 1.5.1 +++++++++++i:" + i);
                        SpaceProduct product = productList[i];
                        setProductInfo(product.productName, product.unitPrice, product.uuid, product.materialId.ToString(), product.id.ToString(),
                                product.discount);
                    }
                    txtPage.text = currentPage + "/" + productCount;
                    Debugger.Log(" setPageInfo 1.5.2 ------------ run here !" + currentPage + "/" + productCount);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, such as a price that fails to parse in setProductInfo, ends the fill
            // here and leaves the items created so far in place.
            Debugger.Log("setPageInfo  error ! error :" + ex);
        }
    }

    /// <summary>
    /// Rebuilds productList from scratch on each call; it dereferences LocalData.currTemplateData
    /// and its four lists outside any try block.
    /// </summary>
    public void getSpaceFilesInfo()
    {
        Debugger.Log("getSpaceFilesInfo  Constant.productDict.Count：" + Constant.productDict.Count);
        productIdList.Clear();
        productList.Clear();
        if (Constant.productDict.Count > 0)
        {
            Debugger.Log("getSpaceFilesInfo  Constant.productDict.cout:" + Constant.productDict.Count);
        }

        Debugger.Log("getSpaceFilesInfo  LocalData.currTemplateData.customImg.cout:" + LocalData.currTemplateData.customImg.Count);
        if (LocalData.currTemplateData.customImg.Count > 0)
        {
            foreach (var item in LocalData.currTemplateData.customImg)
            {
                string productId = item.customImgID;
                Debugger.Log("getSpaceFilesInfo  customImgID:" + productId);
                // IDs missing from Constant.productDict are skipped, and an ID seen earlier in any
                // collection is not added again, so each product appears once, at its first
                // position.
                if (Constant.productDict.ContainsKey(productId) && !productIdList.Contains(productId))
                {
                    var product = Constant.productDict[productId];
                    Debugger.Log("getSpaceFilesInfo  model.unitPrice.ToString():" + product.unitPrice);

                    productList.Add(product);
                    productIdList.Add(productId);
                }
            }
        }

        Debugger.Log("getSpaceFilesInfo  LocalData.currTemplateData.art.cout:" + LocalData.currTemplateData.art.Count);
        if (LocalData.currTemplateData.art.Count > 0)
        {
            foreach (var item in LocalData.currTemplateData.art)
            {
                string productId = item.artID;
                Debugger.Log("getSpaceFilesInfo  artID:" + productId);
                if (Constant.productDict.ContainsKey(productId) && !productIdList.Contains(productId))
                {
                    var product = Constant.productDict[productId];
                    Debugger.Log("getSpaceFilesInfo  model.unitPrice.ToString():" + product.unitPrice);

                    productList.Add(product);
                    productIdList.Add(productId);
                }
            }
        }

        Debugger.Log("getSpaceFilesInfo  LocalData.currTemplateData.picture.cout:" + LocalData.currTemplateData.picture.Count);
        if (LocalData.currTemplateData.picture.Count > 0)
        {
            foreach (var item in LocalData.currTemplateData.picture)
            {
                string productId = item.pictureID;
                Debugger.Log("getSpaceFilesInfo  pictureID:" + productId);
                if (Constant.productDict.ContainsKey(productId) && !productIdList.Contains(productId))
                {
                    var product = Constant.productDict[productId];
                    Debugger.Log("getSpaceFilesInfo  model.unitPrice.ToString():" + product.unitPrice);

                    productList.Add(product);
                    productIdList.Add(productId);
                }
            }
        }

        Debugger.Log("getSpaceFilesInfo  LocalData.currTemplateData.spaceObj.cout:" + LocalData.currTemplateData.spaceObj.Count);
        if (LocalData.currTemplateData.spaceObj.Count > 0)
        {
            foreach (var item in LocalData.currTemplateData.spaceObj)
            {
                string productId = item.fileID;
                Debugger.Log("getSpaceFilesInfo  pictureID:" + productId);
                if (Constant.productDict.ContainsKey(productId) && !productIdList.Contains(productId))
                {
                    var product = Constant.productDict[productId];
                    Debugger.Log("getSpaceFilesInfo  model.unitPrice.ToString():" + product.unitPrice);

                    productList.Add(product);
                    productIdList.Add(productId);
                }
            }
        }

        // setPageInfo acts only on a non-empty list, so an empty result leaves the container as it
        // is; Open clears it beforehand.
        setPageInfo();
    }
    /// <summary>
    /// 设置商室内商品信息
    /// </summary>
    /// <param name="productName"></param>
    /// <param name="unitPrice"></param>
    /// <param name="productFileID"></param>
    private void setProductInfo(string productName, string unitPrice, string productUUID, string materialId, string productFileID, string discountValue)
    {
        PictDescribeAndUrlData objects=new PictDescribeAndUrlData();
        objects.productName = productName;
        objects.productPrice = unitPrice;
        objects.productUUID = productUUID;

        // Every item gets amount "1" and the checked flag "0"; the values are passed to
        // ProductItem.Init in its own parameter order.
        objects.productAmount = "1";

        string bChecked = "0";

        Debugger.Log(" GetSpaceProductsData bChecked:" + bChecked);
        // Double.Parse throws on a non-numeric price before the item is instantiated, and the
        // catch in setPageInfo then stops filling the page.
        Double unitPriceValue = Double.Parse(unitPrice);

        // Each item is parented to productPayListItemObj, the container that setPageInfo and Open
        // empty.
        GameObject productItemObj = Instantiate(productItem1Prefab, productPayListItemObj.transform);
        productItemObj.GetComponent<ProductItem>().Init(objects.productAmount, objects.productName, objects.productPrice, objects.productUUID, bChecked, materialId, productFileID
            , discountValue);
    }


    /// <summary>
    /// Clearing first and resetting to page 1 makes each opening start on the first page; base.Open
    /// runs last, after the list is filled.
    /// </summary>
    public override void Open(params object[] args)
    {
        for (int i = 0; i < productPayListItemObj.transform.childCount; i++)
        {
            Destroy(productPayListItemObj.transform.GetChild(i).gameObject);

        }
        currentPage = 1;
        getSpaceFilesInfo();
        base.Open(args);
    }

    /// <summary>
    /// 获取购物车列表
    /// </summary>
    private void getShoppingCartList()
    {
        string serverUrl = "https://www.spaceshop.example/api/v1/game/product/listSpaceProducts?userId=" + GameStart.CurrentUserId + "&spaceld=" + LocalData.currSpaceId + "&sessionId=" + GameStart.SessionId;
        serverUrl = "https://www.spaceshop.example/api/v1/game/product/listProducts?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        // Only the part before '?' is logged, which keeps the user and session IDs out of the log.
        Debugger.Log("GetSpaceProductsData  serverUrl :" + serverUrl.Split('?')[0]);
        string requestJson = "";
        try
        {
            string posturl = serverUrl;
            // ServicePointManager settings are process-wide, so this protocol and callback also
            // apply to later HttpWebRequest calls.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(posturl);
            request.Method = "GET";
            request.ContentType = "application/json";
            //发送请求并获取相应回应数据
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // 在这里对接收到的页面内容进行处理
            string charSet = response.ContentEncoding;

            // When the response has no ContentEncoding value, the stream is read as UTF-8.
            if (string.IsNullOrEmpty(charSet) || charSet.Length < 1)
            {
                charSet = "UTF-8";
            }

            requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charSet)).ReadToEnd();

            Debugger.Log(" GetSpaceProductsData requestJosn:" + requestJson);

            // The body must be an object whose data field holds a JSON array; a missing field
            // throws, and the catch logs it.
            string dataJson = JObject.Parse(requestJson)["data"].ToString();
            if (!string.IsNullOrEmpty(dataJson))
            {
                JArray spaceProductsData = JArray.Parse(dataJson);
                Debugger.Log(" GetSpaceProductsData shopingCartData:" + spaceProductsData.Count);
                foreach (JToken item in spaceProductsData)
                {
                    JObject dataObject = (JObject)item;
                    SpaceProduct product = new SpaceProduct();
                }

            }
        }
        catch (System.Exception ex)
        {
            Debugger.Log(" GetSpaceProductsData error:ex!" + ex);
        }
    }



    /// <summary>
    /// A certificate is accepted only when the platform reports no SSL policy errors.
    /// </summary>
    private bool CheckValidationResult(object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain,
        System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
