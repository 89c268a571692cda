/*
 * Shows the signed-in buyer's order history as a panel of product items fetched from the shop
 * server. Opening the panel or pressing a status filter calls getPayClientList. That method asks
 * for the order list with the chosen payStatus, calls getPayClientInfo once per order to append
 * that order's products to productList, and then calls setPageInfo to draw them twelve per page
 * under shippingProductListObj. The pending filter follows a separate path: getUnpaidRecordsList
 * calls getPayClientListDetail, which draws every product at once and leaves productList empty, so
 * the page buttons do nothing. Every request is a blocking POST with all parameters in the URL,
 * and every failure is logged and swallowed.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using DG.Tweening;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A UIBase panel whose public button, prefab and container references are used without null
/// checks. Awake adds listeners to every button, so each button reference must be set before Awake
/// runs.
/// </summary>
public class UIShippingRecord : UIBase
{
    // 实体 ==========begin====

    #region 组件

    [Header("商品列表")] public GameObject shippingProductListObj;
    public Button btnShippingListClose;
    public Button btnAllList;
    public Button btnPendingList;
    public Button btnPaidList;
    public Button btnCancelledList;
    /// <summary>
    /// Prefab instantiated once for each displayed product. Its ProductItem component receives
    /// eight values read from a detail row: amount, name, unit price, UUID, create time, material
    /// id, file name and the virtual flag.
    /// </summary>
    public GameObject productItem1Prefab;
    public GameObject emptyGamePrefab;
    /// <summary>
    /// Sent as the payStatus query parameter. It starts at 0, and the filter buttons set it to 0, 3
    /// or 5. Open reuses it, so reopening the panel repeats the last of those filters. The pending
    /// button leaves it unchanged.
    /// </summary>
    private int payStatus = 0; //订单状态,选填 0:全部 1:待支付 2:支付成功 3:已失效 4:已支付 5:已取消
    public ScrollRect scrollRect;

    #endregion


    #region 列表取数据

    /// <summary>
    /// 查询列表
    /// </summary>
    public void getPayClientList(int payStatus)
    {
        // Starting a new list drops earlier products and restarts paging, so setPageInfo shows
        // page one of the fresh result.
        productList.Clear();
        currentPage = 1;
        try
        {
            // Unity defers Destroy until the end of the frame, so the children stay in place
            // during this loop and childCount does not shrink under the index.
            for (int i = 0; i < shippingProductListObj.transform.childCount; i++)
            {
                Destroy(shippingProductListObj.transform.GetChild(i).gameObject);
            }
            // offset=0 with limit=1000 requests up to 1000 orders in one call. Paging is then done
            // locally by setPageInfo over what comes back.
            string serverUrl = "https://www.shop.example/api/v1/order/client/buyer/list?" +
                               "buyerId=" + GameStart.CurrentUserId +
                               "&sessionId=" + GameStart.SessionId +
                               "&payStatus=" + payStatus +
                               "&offset=0&limit=1000&queryType=1";
            // Logged through hideSessionId so the session id in the query string appears as ***.
            Debugger.Log("getPayClientList  serverUrl :" + hideSessionId(serverUrl));

            string requestJson = "";
            try
            {
                string url = serverUrl;
                // Both settings are static on ServicePointManager, so they apply to every
                // HttpWebRequest in the process, not only this one. Each request method in this
                // class sets them again before sending.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                var request = (HttpWebRequest)WebRequest.Create(url);

                // The body is empty; buyerId, sessionId and the filters travel only in the URL.
                request.Method = "POST";

                request.ContentType = "application/json";

                //发送请求
                var response = (HttpWebResponse)request.GetResponse();

                // ContentEncoding comes from the response's Content-Encoding header. When the
                // server sends none, the stream is decoded as UTF-8.
                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }

                // GetResponse above blocks the calling thread until the server answers, and
                // ReadToEnd then pulls the whole body into one string.
                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))
                    .ReadToEnd();
            }
            catch (System.Exception ex)
            {
                // A network or HTTP error is only logged here, and requestJson stays empty. The
                // JObject.Parse below then throws on the empty text, control moves to the outer
                // catch, and setPageInfo is skipped. The container has already been cleared and
                // txtPage keeps its old label.
                Debugger.Log(" getPayClientList error:ex!" + ex);
            }

            Debugger.Log(" getPayClientList requestJosn:" + requestJson);
            // The body must be an object with a data member. If data is absent, the indexer
            // returns null, ToString throws, and the outer catch handles it.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getPayClientList data:" + data);
            // An empty data string skips the order loop but still reaches setPageInfo, which does
            // nothing while productList is empty.
            if (!string.IsNullOrEmpty(data))
            {
                // For this endpoint data is an object whose records member holds the order array.
                // The unpaid-records endpoint returns the array directly as data.
                string payClientList = JObject.Parse(data)["records"].ToString();
                Debugger.Log(" getPayClientList payClientList:" + payClientList);
                JArray payClientListArray = JArray.Parse(payClientList);
                Debugger.Log(" getPayClientList payClientListArray.Count:" + payClientListArray.Count);
                for (int i = 0; i < payClientListArray.Count; i++)
                {
                    string payClientModel = payClientListArray[i].ToString();
                    Debugger.Log(" getPayClientList payClientModel:" + payClientModel);
                    JObject payClientModelInfo = JObject.Parse(payClientModel);
                    string orderId = payClientModelInfo["orderId"].ToString(); //orderId = payInvokeGUID
                    string updateTime = payClientModelInfo["updateTime"].ToString();
                    Debugger.Log(" getPayClientList orderId:" + orderId + " updateTime:" + updateTime);

                    // Each order costs one more blocking request. getPayClientInfo appends that
                    // order's products to productList, so after the loop the list holds the
                    // products of all orders in server order. A record without orderId or
                    // updateTime throws above, ends the loop and skips setPageInfo.
                    getPayClientInfo(orderId, updateTime);
                }
            }

            // Drawing happens once, after every order's products have been gathered.
            setPageInfo();
        }
        catch (System.Exception ex)
        {
            Debugger.Log("getPayClientList  error ! error :" + ex);
        }

        Debugger.Log(" get ShippingRecord------------------------------------------------------end  !");
    }

    /// <summary>
    /// Redraws the current page from productList without any request. When productList is empty it
    /// does nothing at all, leaving the container and txtPage as they were.
    /// </summary>
    private void setPageInfo()
    {
        try
        {
            Debugger.Log(" setPageInfo 1.0  productList.Count:" + productList.Count);
            if (productList.Count > 0)
            {
                for (int i = 0; i < shippingProductListObj.transform.childCount; i++)
                {
                    // Clears whatever the container holds, including items from an earlier page or
                    // view, before the current page is drawn.
                    Destroy(shippingProductListObj.transform.GetChild(i).gameObject);
                }

                // productLostCount caches the total product count; it is the end bound of the last
                // page.
                productLostCount = productList.Count;
                // productCount is the page count: the total divided by pageSize, rounded up. For
                // example, 24 products give 24 / 12 = 2 pages with no remainder, and 25 give 25 /
                // 12 + 1 = 3.
                if ((productLostCount % pageSize) == 0)
                {
                    productCount = productLostCount / pageSize;
                }
                else
                {
                    productCount = (productLostCount / pageSize) + 1;
                }

                Debugger.Log(" setPageInfo 1.1  productCount:" + productCount);
                Debugger.Log(" setPageInfo 1.2 currentPage:" + currentPage);
                // currentPage is reset to 1 whenever a list is fetched, so a shorter list starts
                // on its first page.
                if (currentPage > 1)
                {
                    // A page before the last is always full. With 25 products, page 2 draws
                    // indices (2 - 1) * 12 = 12 through 2 * 12 - 1 = 23.
                    if (currentPage < productCount)
                    {
                        Debugger.Log(" setPageInfo 1.3 ------------ run here !");
                        for (int i = (currentPage - 1) * pageSize; i < currentPage * pageSize; i++)
                        {
                            Debugger.Log(" setPageInfo 1.3.1 ------------ i:" + i);
                            ProductModel item = productList[i];
                            //初始化1类型商品
                            GameObject productItem =
                                Instantiate(productItem1Prefab, shippingProductListObj.transform);
                            productItem.GetComponent<ProductItem>().Init(item.ProductAmount, item.ProductName,
                                item.ProductPrice, item.ProductUUID, item.CreateTime,
                                item.MaterialId, item.FileName, item.IsVirtualProd);
                        }

                        txtPage.text = currentPage + "/" + productCount;
                        Debugger.Log(" setPageInfo 1.3.2 ------------ run here !" + currentPage + "/" + productCount);
                    }
                    else if (currentPage == productCount)
                    {
                        Debugger.Log(" setPageInfo 1.4 ------------ run here !nextPage:" + currentPage +
                                     " productCount:" + productCount +
                                     " i:" + ((currentPage - 1) * pageSize));
                        // The last page runs to the end of the list rather than a full pageSize.
                        // With 25 products, page 3 starts at (3 - 1) * 12 = 24 and draws only
                        // index 24.
                        for (int i = ((currentPage - 1) * pageSize); i < productLostCount; i++)
                        {
                            Debugger.Log(" setPageInfo 1.4.1 ------------ i:" + i);
                            ProductModel item = productList[i];
                            //初始化1类型商品
                            GameObject productItem =
                                Instantiate(productItem1Prefab, shippingProductListObj.transform);
                            productItem.GetComponent<ProductItem>().Init(item.ProductAmount, item.ProductName,
                                item.ProductPrice, item.ProductUUID, item.CreateTime,
                                item.MaterialId, item.FileName, item.IsVirtualProd);
                        }

                        txtPage.text = currentPage + "/" + productCount;
                        Debugger.Log(" setPageInfo 1.4.2 ------------ run here !" + currentPage + "/" + productCount);
                    }
                    else
                    {
                        // When currentPage is above productCount, this branch only logs. The
                        // container was already emptied above, so no items appear.
                        Debugger.Log(" setPageInfo 2.4 ------------ run here !nextPage:" + currentPage +
                                     " productCount:" + productCount);
                    }
                }
                else if (currentPage == 1)
                {
                    //加载1~12个
                    Debugger.Log(" setPageInfo 1.5 ------------ run here ! currentPage:" + currentPage);
                    // Page one stops at pageSize or the product count, whichever is reached first.
                    // For example, 5 products draw indices 0 to 4 and the label reads 1/1.
                    for (int i = 0; i < pageSize && i < productLostCount; i++)
                    {
                        Debugger.Log(" setPageInfo 1.5.1 +++++++++++i:" + i);
                        ProductModel item = productList[i];
                        //初始化1类型商品
                        GameObject productItem = Instantiate(productItem1Prefab, shippingProductListObj.transform);
                        productItem.GetComponent<ProductItem>().Init(item.ProductAmount, item.ProductName,
                            item.ProductPrice, item.ProductUUID, item.CreateTime,
                            item.MaterialId, item.FileName, item.IsVirtualProd);
                    }

                    txtPage.text = currentPage + "/" + productCount;
                    Debugger.Log(" setPageInfo 1.5.2 ------------ run here !" + currentPage + "/" + productCount);
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any error while drawing is logged; items drawn before the error stay in the
            // container.
            Debugger.Log("setPageInfo  error ! error :" + ex);
        }
    }

    /// <summary>
    /// 查询订单支付详情
    /// </summary>
    /// <param name="orderId"></param>
    public void getPayClientInfo(string orderId, string updateTime)
    {
        // Errors are contained per order. A failed request or a row with a missing field is logged
        // and the method returns, keeping any rows of this order already added. getPayClientList
        // then continues with the next order.
        try
        {
            // The orderId from the list response becomes the query key for this order's detail
            // rows.
            string serverUrl = "https://www.shop.example/api/v1/order/client/list/detail?" +
                               "buyerId=" + GameStart.CurrentUserId +
                               "&sessionId=" + GameStart.SessionId +
                               "&orderId=" + orderId +
                               "&offset=0&limit=1000";
            Debugger.Log("getPayClientInfo  serverUrl :" + hideSessionId(serverUrl));

            string requestJson = "";
            try
            {
                string url = serverUrl;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";
                request.ContentType = "application/json";

                //发送请求
                var response = (HttpWebResponse)request.GetResponse();

                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }

                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))
                    .ReadToEnd();
            }
            catch (System.Exception ex)
            {
                Debugger.Log(" getPayClientInfo error:ex!" + ex);
            }

            Debugger.Log(" getPayClientInfo requestJosn:" + requestJson);
            // Here data is the detail array itself and is parsed directly as a JArray, not read
            // from a records member.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getPayClientInfo data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                Debugger.Log(" getPayClientInfo data 1.0 ");

                JArray payClientInfoListArray = JArray.Parse(data);
                Debugger.Log(" getPayClientInfo data 1.1  Count:" + payClientInfoListArray.Count);

                // A new ProductModel for each row, so each list entry is a separate object.
                ProductModel item;
                for (int i = 0; i < payClientInfoListArray.Count; i++)
                {
                    item = new ProductModel();
                    Debugger.Log(" getPayClientInfo data 1.2 ");
                    string payClientInfoModel = payClientInfoListArray[i].ToString();
                    Debugger.Log(" getPayClientInfo data 1.3 ");
                    JObject payClientInfoModelString = JObject.Parse(payClientInfoModel);
                    Debugger.Log(" getPayClientInfo data 1.4");
                    // Every field is read with the indexer and ToString. A row missing any of
                    // these keys throws and ends the loop for this order.
                    string productAmount = payClientInfoModelString["amount"].ToString();
                    item.ProductAmount = productAmount;
                    Debugger.Log(" getPayClientInfo data 1.5 !productAmount:" + productAmount);
                    string productName = payClientInfoModelString["productName"].ToString();
                    item.ProductName = productName;
                    Debugger.Log(" getPayClientInfo data 1.6 productName:" + productName);
                    string productPrice = payClientInfoModelString["unitPrice"].ToString();
                    item.ProductPrice = productPrice;
                    Debugger.Log(" getPayClientInfo data 1.7 productPrice:" + productPrice);
                    string productUUID = payClientInfoModelString["productUUID"].ToString();
                    item.ProductUUID = productUUID;
                    Debugger.Log(" getPayClientInfo data 1.8 productUUID:" + productUUID);
                    string createTime = payClientInfoModelString["createTime"].ToString();
                    item.CreateTime = createTime;
                    Debugger.Log(" getPayClientInfo data 1.9 createTime:" + createTime);
                    string materialId = payClientInfoModelString["materialId"].ToString();
                    Debugger.Log(" getPayClientInfo data 1.10 materialId:" + materialId);
                    item.MaterialId = materialId;
                    string fileName = payClientInfoModelString["fileName"].ToString();
                    Debugger.Log(" getPayClientInfo data 1.11 fileName:" + fileName);
                    item.FileName = fileName;
                    string virtualProdStr = payClientInfoModelString["virtualProd"].ToString();
                    // IsVirtualProd is true only when virtualProd reads exactly "0". Any other
                    // value, such as "1", gives false.
                    bool isVirtualProd = virtualProdStr.Equals("0");
                    Debugger.Log(" getPayClientInfo data 1.12 isVirtualProd:" + isVirtualProd + " virtualProd:" +
                                 payClientInfoModelString["virtualProd"].ToString());
                    item.IsVirtualProd = isVirtualProd;

                    //初始化1类型商品
                    GameObject productItem = Instantiate(productItem1Prefab, shippingProductListObj.transform);

                    //list
                    productList.Add(item);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debugger.Log("getPayClientInfo  error ! error :" + ex);
        }
    }

    /// <summary>
    /// Certificate callback that every request method here installs for the whole process. A
    /// connection passes only when the platform reports no SSL policy errors, so a name mismatch,
    /// an untrusted chain or a missing certificate fails the request and lands in that method's
    /// inner catch.
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Replaces every occurrence of the session id text in url with *** for logging. Concatenating
    /// with "" turns a null SessionId into an empty string. The empty check is needed because
    /// String.Replace throws on an empty search string.
    /// </summary>
    private static string hideSessionId(string url)
    {
        string sessionId = "" + GameStart.SessionId;
        if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(sessionId))
        {
            return url;
        }

        return url.Replace(sessionId, "***");
    }

    #endregion

    #region 剩余的

    /// <summary>
    /// 用户查看交货记录
    /// 一、 主路径
    /// 1、 pending order list：/api/v1/game/pay/client/unpaidRecords?buyerId=&sessionId=&searchDays=360
    /// 2、 paid, shipping（需要联系航天） delivered, cancellable
    /// /api/v1/order/client/buyer/list?buyerId=&sessionId=&payStatus=2&offset=0&limit=1000&queryType=1
    /// Ps.If need to query order details, pass in the payInvokeGUID field of the above return and query by batch
    /// /api/v1/order/client/buyer/listAndDetail2?buyerId=&sessionId=&payInvokeGUID=
    /// 或者
    /// /api/v1/game/pay/client/record/detail?buyerId=&sessionId=&payInvokeGUID=
    /// Note 1 (pending payment related order processing logic): pending payment requires handling of failed orders due to no payment within 30 minutes.The query interface requires filtering of returned data;
    /// </summary>
    /// <summary>
    /// 剩余的结构
    /// </summary>
    public Button btnLastPage;
    public Button btnNextPage;
    public GameObject pagingObj;
    public Text txtPage;

    /// <summary>
    /// Number of pages of productList, set by setPageInfo. It stays 0 until a non-empty list is
    /// drawn, and the pending filter resets it to 0; at 0 the next-page button cannot advance.
    /// </summary>
    private int productCount = 0;
    /// <summary>
    /// Total products on the last draw, kept alongside productCount so the last page knows where to
    /// stop.
    /// </summary>
    private int productLostCount = 0;
    /// <summary>
    /// Products gathered by getPayClientInfo for the current status filter, in server order.
    /// setPageInfo pages through it, and both list methods clear it before fetching.
    /// </summary>
    private List<ProductModel> productList = new List<ProductModel>();
    /// <summary>
    /// One-based page index. The page buttons keep it between 1 and productCount.
    /// </summary>
    private int currentPage = 1; //当前页标记
    /// <summary>
    /// Items per page. Changing it changes both the page count and the index range each page draws.
    /// </summary>
    private int pageSize = 12;


    /// <summary>
    /// Each opening clears the container and reloads from the server with the current payStatus, so
    /// the panel shows fresh data rather than what it held when last closed.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        //清空数据
        for (int i = 0; i < shippingProductListObj.transform.childCount; i++)
        {
            Destroy(shippingProductListObj.transform.GetChild(i).gameObject);
        }

        getPayClientList(payStatus);
    }

    /// <summary>
    /// Listeners are added once here, so repeated Open calls do not add duplicates. Each filter
    /// click refetches synchronously and replaces the displayed items.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //商品列表
        btnShippingListClose.onClick.AddListener(() =>
        {
            Debugger.Log("btnShippingListClose  Click:");
            // The close button plays the "Close" click sound, while the other buttons play
            // "Click".
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        btnAllList.onClick.AddListener(() =>
        {
            Debugger.Log("btnAllList  Click:");
            // payStatus is stored before the fetch so a later Open repeats this filter.
            payStatus = 0;
            AudioMgr.Ins.PlayClickAudio("Click");
            getPayClientList(payStatus);
        });

        btnPendingList.onClick.AddListener(() =>
        {
            Debugger.Log("btnPendingList  Click:");
            AudioMgr.Ins.PlayClickAudio("Click");
            // The pending filter uses the unpaid-records endpoint. It leaves payStatus as it was
            // and empties the paged list, so the page buttons do not redraw it.
            getUnpaidRecordsList();
        });

        btnPaidList.onClick.AddListener(() =>
        {
            Debugger.Log("btnPaidList  Click:");
            // This button requests status 3, and that value then persists in payStatus for later
            // Open calls.
            payStatus = 3;
            AudioMgr.Ins.PlayClickAudio("Click");
            getPayClientList(payStatus);
        });

        btnCancelledList.onClick.AddListener(() =>
        {
            Debugger.Log("btnCancelledList  Click:");
            // Status 5 is requested and stored the same way.
            payStatus = 5;
            AudioMgr.Ins.PlayClickAudio("Click");
            getPayClientList(payStatus);
        });

        btnLastPage.onClick.AddListener(() =>
        {
            Debugger.Log("btnLastPage  Click:");
            AudioMgr.Ins.PlayClickAudio("Click");
            // Going back is allowed only above page one. setPageInfo then redraws from the cached
            // productList without a new request.
            if (currentPage > 1)
            {
                currentPage--;
                Debugger.Log("btnLastPage  productCount " + productCount + "currentPage:" + currentPage);
                setPageInfo();
            }
        });

        btnNextPage.onClick.AddListener(() =>
        {
            Debugger.Log("btnNextPage  Click:");
            AudioMgr.Ins.PlayClickAudio("Click");
            // Moving forward is allowed only while pages remain. After the pending filter
            // productCount is 0, so this branch cannot run.
            if (productCount > currentPage)
            {
                currentPage++;
                Debugger.Log("btnNextPage  productCount " + productCount + "currentPage:" + currentPage);
                setPageInfo();
            }
        });
    }

    /// <summary>
    /// 查询交货记录
    /// </summary>
    public void getUnpaidRecordsList()
    {
        // Children are removed here and the paged list is emptied, so a later page click does not
        // redraw the previous paged list over these entries.
        productList.Clear();
        // Paging state is reset here as well as the list, so the pending view starts from a clean
        // state.
        currentPage = 1;
        // With the page count also at zero, neither page button condition can hold at page 1 of 0,
        // so neither button acts in this view.
        productCount = 0;
        for (int i = 0; i < shippingProductListObj.transform.childCount; i++)
        {
            Destroy(shippingProductListObj.transform.GetChild(i).gameObject);
        }

        // The request and error path match getPayClientList: a failed call leaves requestJson
        // empty, and the parse below throws into the outer catch.
        try
        {
            // searchDays=360 is passed in place of the payStatus, offset and limit parameters used
            // by the buyer list endpoint.
            string serverUrl = "https://www.shop.example/api/v1/game/pay/client/unpaidRecords?" +
                               "buyerId=" + GameStart.CurrentUserId +
                               "&sessionId=" + GameStart.SessionId +
                               "&searchDays=360";
            Debugger.Log("UnpaidRecords  serverUrl :" + hideSessionId(serverUrl));

            string requestJson = "";
            try
            {
                string url = serverUrl;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";

                request.ContentType = "application/json";

                //发送请求
                var response = (HttpWebResponse)request.GetResponse();

                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }

                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))
                    .ReadToEnd();
            }
            catch (System.Exception ex)
            {
                Debugger.Log(" UnpaidRecords error:ex!" + ex);
            }

            Debugger.Log(" UnpaidRecords requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" UnpaidRecords data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                // For this endpoint data is the record array itself, with no records wrapper.
                JArray payClientListArray = JArray.Parse(data);
                Debugger.Log(" UnpaidRecords payClientListArray.Count:" + payClientListArray.Count);
                for (int i = 0; i < payClientListArray.Count; i++)
                {
                    string payClientModel = payClientListArray[i].ToString();
                    Debugger.Log(" UnpaidRecords payClientModel:" + payClientModel);
                    JObject unpaidRecordsInfo = JObject.Parse(payClientModel);
                    // payInvokeGUID is required. A record without it throws here and ends the
                    // loop, so later records are not shown.
                    string orderId = unpaidRecordsInfo["payInvokeGUID"].ToString();
                    string updateTime = "";
                    // updateTime is optional. A missing key makes the indexer return null,
                    // ToString throws, and the empty catch keeps the "" default.
                    try
                    {
                        updateTime = unpaidRecordsInfo["updateTime"].ToString();
                    }
                    catch
                    {
                    }

                    Debugger.Log(" UnpaidRecords orderId:" + orderId + " updateTime:" + updateTime);

                    // Each record's products are drawn immediately by getPayClientListDetail, one
                    // blocking request per record. Nothing is added to productList, so this view
                    // is not paged: every item appears at once, and txtPage keeps whatever label
                    // the previous view left.
                    getPayClientListDetail(orderId);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debugger.Log("UnpaidRecords  error ! error :" + ex);
        }
    }


    /// <summary>
    /// Fetches the orders under one payment GUID and draws every product they contain straight into
    /// the container, bypassing productList and setPageInfo.
    /// </summary>
    public void getPayClientListDetail(string payInvokeGUID)
    {
        try
        {
            // This endpoint is keyed by payInvokeGUID rather than orderId and returns orders with
            // nested detail rows.
            string serverUrl = "https://www.shop.example/api/v1/order/client/buyer/listAndDetail2?" +
                               "buyerId=" + GameStart.CurrentUserId +
                               "&sessionId=" + GameStart.SessionId +
                               "&payInvokeGUID=" + payInvokeGUID;
            Debugger.Log("getPayClientListDetail  serverUrl :" + hideSessionId(serverUrl));

            string requestJson = "";
            try
            {
                string url = serverUrl;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";

                request.ContentType = "application/json";

                //发送请求
                var response = (HttpWebResponse)request.GetResponse();

                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }

                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))
                    .ReadToEnd();
            }
            catch (System.Exception ex)
            {
                Debugger.Log(" getPayClientListDetail error:ex!" + ex);
            }

            Debugger.Log(" getPayClientListDetail requestJosn:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getPayClientListDetail data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                // data is an array of orders. Each order carries its products in a nested
                // detailList array, hence the two loops.
                JArray payClientListArray = JArray.Parse(data);
                Debugger.Log(" getPayClientListDetail payClientListArray.Count:" + payClientListArray.Count);
                for (int i = 0; i < payClientListArray.Count; i++)
                {
                    string payClientModelList = payClientListArray[i].ToString();
                    Debugger.Log(" getPayClientListDetail payClientModelList:" + payClientModelList);
                    // An order without detailList throws here and stops drawing for this GUID,
                    // including any orders after it.
                    string payClientModelListString = JObject.Parse(payClientModelList)["detailList"].ToString();
                    Debugger.Log(" getPayClientListDetail payClientModelListString:" + payClientModelListString);
                    JArray payClientModelListArray = JArray.Parse(payClientModelListString);
                    for (int j = 0; j < payClientModelListArray.Count; j++)
                    {
                        Debugger.Log(" getPayClientInfo data 1.2 ");
                        string payClientInfoModel = payClientModelListArray[j].ToString();
                        Debugger.Log(" getPayClientInfo data 1.3 payClientModel：" + payClientInfoModel);
                        JObject payClientInfoModelString = JObject.Parse(payClientInfoModel);
                        Debugger.Log(" getPayClientInfo data 1.4");
                        string productAmount = payClientInfoModelString["amount"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.5 !productAmount:" + productAmount);
                        string productName = payClientInfoModelString["productName"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.6 productName:" + productName);
                        string productPrice = payClientInfoModelString["unitPrice"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.7 productPrice:" + productPrice);
                        string productUUID = payClientInfoModelString["productUUID"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.8 productUUID:" + productUUID);
                        string createTime = payClientInfoModelString["createTime"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.9 createTime:" + createTime);
                        string materialId = payClientInfoModelString["materialId"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.10 materialId:" + materialId);
                        string fileName = payClientInfoModelString["fileName"].ToString();
                        Debugger.Log(" getPayClientInfo data 1.11 fileName:" + fileName);
                        string virtualProdStr = payClientInfoModelString["virtualProd"].ToString();
                        // Same rule as in getPayClientInfo: the flag is true only for the exact
                        // string "0".
                        bool isVirtualProd = virtualProdStr.Equals("0");
                        Debugger.Log(" getPayClientInfo data 1.12 isVirtualProd:" + isVirtualProd);

                        //初始化1类型商品
                        GameObject productItem =
                            Instantiate(productItem1Prefab, shippingProductListObj.transform);
                        // Init receives the same eight values, in the same order, that setPageInfo
                        // passes from a ProductModel, so items drawn by either path show the same
                        // fields.
                        productItem.GetComponent<ProductItem>().Init(productAmount, productName, productPrice,
                            productUUID, createTime,
                            materialId, fileName, isVirtualProd);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // An error ends drawing only for this GUID. Items already instantiated stay on screen,
            // and getUnpaidRecordsList continues with the next record.
            Debugger.Log("getPayClientListDetail  error ! error :" + ex);
        }
    }

    /// <summary>
    /// 查询交货订单详情
    /// </summary>
    /// <param name="orderId"></param>
    public void getUnpaidRecordsInfo(string orderId, string updateTime)
    {
        // Fetches detail rows for one payment GUID from the record/detail endpoint and draws each
        // directly into the container. It works like getPayClientListDetail, except that data is a
        // flat array of rows rather than orders with a detailList.
        try
        {
            string serverUrl = "https://www.shop.example/api/v1/game/pay/client/record/detail?" +
                               "buyerId=" + GameStart.CurrentUserId +
                               "&sessionId=" + GameStart.SessionId +
                               "&payInvokeGUID=" + orderId;

            // The session id is masked the same way as in the other request methods.
            Debugger.Log("getUnpaidRecordsInfo  serverUrl :" + hideSessionId(serverUrl));

            string requestJson = "";
            try
            {
                string url = serverUrl;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";
                request.ContentType = "getUnpaidRecordsInfo/json";

                //发送请求
                var response = (HttpWebResponse)request.GetResponse();

                string encoding = response.ContentEncoding;
                if (encoding == null || encoding.Length < 1)
                {
                    encoding = "UTF-8"; //默认编码
                }

                requestJson = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding))
                    .ReadToEnd();
            }
            catch (System.Exception ex)
            {
                Debugger.Log(" getUnpaidRecordsInfo error:ex!" + ex);
            }

            Debugger.Log(" getUnpaidRecordsInfo requestJosn:" + requestJson);
            // As in the other methods, an empty requestJson or a missing data member throws here
            // and is handled by the outer catch.
            string data = JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getUnpaidRecordsInfo data:" + data);
            if (!string.IsNullOrEmpty(data))
            {
                Debugger.Log(" getUnpaidRecordsInfo data 1.0 ");

                // Each element is one product row, read with the same keys as getPayClientInfo.
                JArray payClientInfoListArray = JArray.Parse(data);
                Debugger.Log(" getUnpaidRecordsInfo data 1.1  Count:" + payClientInfoListArray.Count);

                for (int i = 0; i < payClientInfoListArray.Count; i++)
                {
                    Debugger.Log(" getUnpaidRecordsInfo data 1.2 ");
                    string payClientInfoModel = payClientInfoListArray[i].ToString();
                    Debugger.Log(" getUnpaidRecordsInfo data 1.3 ");
                    JObject payClientInfoModelString = JObject.Parse(payClientInfoModel);
                    Debugger.Log(" getUnpaidRecordsInfo data 1.4");
                    string productAmount = payClientInfoModelString["amount"].ToString();
                    Debugger.Log(" getUnpaidRecordsInfo data 1.5 !productAmount:" + productAmount);
                    string productName = payClientInfoModelString["productName"].ToString();
                    Debugger.Log(" getUnpaidRecordsInfo data 1.6 productName:" + productName);
                    string productPrice = payClientInfoModelString["unitPrice"].ToString();
                    Debugger.Log(" getUnpaidRecordsInfo data 1.7 productPrice:" + productPrice);
                    string productUUID = payClientInfoModelString["productUUID"].ToString();
                    Debugger.Log(" getUnpaidRecordsInfo data 1.8 productUUID:" + productUUID);
                    string createTime = payClientInfoModelString["createTime"].ToString();
                    Debugger.Log(" getUnpaidRecordsInfo data 1.9 createTime:" + createTime);
                    string materialId = payClientInfoModelString["materialId"].ToString();
                    Debugger.Log(" getPayClientInfo data 1.10 materialId:" + materialId);
                    string fileName = payClientInfoModelString["fileName"].ToString();
                    Debugger.Log(" getPayClientInfo data 1.11 fileName:" + fileName);
                    string virtualProdStr = payClientInfoModelString["virtualProd"].ToString();
                    // The virtual flag follows the same "0"-only rule as the other detail readers.
                    bool isVirtualProd = virtualProdStr.Equals("0");
                    Debugger.Log(" getPayClientInfo data 1.12 isVirtualProd:" + isVirtualProd);

                    //初始化1类型商品
                    GameObject productItem =
                        Instantiate(productItem1Prefab, shippingProductListObj.transform);
                    // Items are initialised at once, so they are not paged and are not recorded in
                    // productList.
                    productItem.GetComponent<ProductItem>().Init(productAmount, productName, productPrice,
                        productUUID, createTime,
                        materialId, fileName, isVirtualProd);
                }
            }
        }
        catch (System.Exception ex)
        {
            // Errors are logged; rows drawn before the failure remain in the container.
            Debugger.Log("getUnpaidRecordsInfo  error ! error :" + ex);
        }
    }

    #endregion

    #region  生命周期

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion
}
