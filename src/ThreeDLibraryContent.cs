/*
 * Shows one category of a 3D asset library as a paged grid of item tiles inside a shared scroll
 * view, using paging and refresh controls borrowed from UIObjectModule. Enabling the component
 * registers it with that module and reloads the current page. Update3DLibraryData hides every
 * cached tile, disables the controls and asks ToolMgr for the page; the success callback stores
 * the JSON and starts IEDownload3DLibraryFile. That coroutine parses the page, reuses tiles cached
 * by record id or downloads a thumbnail and builds a new tile, then re-enables the controls. The
 * page counters, the tile cache and the stored JSON are shared across these steps, and the grid
 * object is moved under the first tile shown on each page.
 */
using AYellowpaper.SerializedCollections;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;

public class ThreeDLibraryContent : MonoBehaviour
{
    /// <summary>
    /// This enum value sets the category text sent with the page request and also filters new
    /// records: a record whose modeltype parses to a different value gets no tile.
    /// </summary>
    public ThreeDLibraryType threeDLibraryType;
    public GameObject contentGridsPrefab;
    /// <summary>
    /// Instantiated from contentGridsPrefab on first use and reused after that; it moves back and
    /// forth between this transform and the first visible tile.
    /// </summary>
    public GameObject contentGridsObj;
    private string firstItemFileName;
    /// <summary>
    /// Tiles keyed by record id, added only after a successful thumbnail download. Tiles are hidden
    /// rather than destroyed between pages, so an id seen before is shown again without a new
    /// request.
    /// </summary>
    public SerializedDictionary<string, GameObject> threeDLibraryItemsDict = new SerializedDictionary<string, GameObject>();
    /// <summary>
    /// Raw JSON of the last page response, passed from the HTTP callback to the coroutine, which is
    /// started by name with no argument.
    /// </summary>
    private string strThreeDLibraryData;
    public GameObject refeshPanelObj, flipPageObj;
    public Button btnRefresh;
    public Text textPageIndex;
    public Button btnLastPage, btnNextPage;
    public GameObject refreshObj;
    /// <summary>
    /// Both counters are 1-based; pageCount comes from the server's pages value and is raised to 1
    /// when that value is zero.
    /// </summary>
    private int pageCount = 1;
    private int currPageIndex = 1;

    private void Awake()
    {
        // Awake overwrites any inspector-assigned references with the module's shared controls, so
        // every instance of this component drives the same buttons and page label.
        UIObjectModule uiMgr = MS.UIMgr.Ins.GetUI<UIObjectModule>();
        refeshPanelObj = uiMgr.refeshPanelObj;
        flipPageObj = uiMgr.flipPageObj;
        btnRefresh = uiMgr.btnRefresh;
        btnLastPage = uiMgr.btnLastPage;
        btnNextPage = uiMgr.btnNextPage;
        textPageIndex = uiMgr.textPageIndex;
        refreshObj = uiMgr.refreshObj;
    }

    public void RefreshCurrPage3DLibraryData()
    {
        // Clamps the index into 1..pageCount before reloading, e.g. index 5 with 3 pages becomes
        // 3. pageCount is raised first so the upper clamp cannot produce 0.
        if (currPageIndex < 1)
        {
            currPageIndex = 1;
        }
        if (pageCount < 1)
        {
            pageCount = 1;
        }
        if (currPageIndex > pageCount)
        {
            currPageIndex = pageCount;
        }
        textPageIndex.text = currPageIndex.ToString() + "/" + pageCount.ToString();
        Update3DLibraryData();
    }

    public void UpdateLastPage3DLibraryData()
    {
        // Going back from the first page wraps to the last, e.g. 1/4 becomes 4/4.
        currPageIndex--;
        if (currPageIndex < 1)
        {
            currPageIndex = pageCount;
        }
        textPageIndex.text = currPageIndex.ToString() + "/" + pageCount.ToString();
        Update3DLibraryData();
    }

    public void UpdateNextPage3DLibraryData()
    {
        // Going forward past the last page wraps to the first, e.g. 4/4 becomes 1/4.
        currPageIndex++;
        if (currPageIndex > pageCount)
        {
            currPageIndex = 1;
        }
        textPageIndex.text = currPageIndex.ToString() + "/" + pageCount.ToString();
        Update3DLibraryData();
    }

    private void OnEnable()
    {
        UIObjectModule uiMgr = MS.UIMgr.Ins.GetUI<UIObjectModule>();
        // Registering this instance before the listeners are re-added lets the shared buttons act
        // on whichever category content was enabled most recently.
        uiMgr.currThreeDLibraryContent = this;
        uiMgr.ReAddThreeDLibraryBtnsListener();
        uiMgr.SetScrollRectContent(GetComponent<RectTransform>());

        refeshPanelObj.SetActive(true);
        flipPageObj.SetActive(true);
        RefreshCurrPage3DLibraryData();
    }

    public void Update3DLibraryData()
    {
        // The controls stay disabled until the response is handled, either by an error path in the
        // callbacks or at the end of the coroutine.
        btnRefresh.interactable = false;
        btnLastPage.interactable = false;
        btnNextPage.interactable = false;
        refreshObj.SetActive(true);

        if (contentGridsObj == null)
        {
            contentGridsObj = GameObject.Instantiate(contentGridsPrefab);
        }
        // Putting the grid back under this transform as its first child lets the coroutine hand it
        // to the first tile of the new page.
        contentGridsObj.transform.SetParent(transform, false);
        contentGridsObj.transform.SetAsFirstSibling();
        contentGridsObj.transform.localScale = Vector3.one;

        if (threeDLibraryItemsDict.Count > 0)
        {
            // Hiding every cached tile first means only tiles whose ids appear on the new page
            // become visible again.
            foreach (var item in threeDLibraryItemsDict)
            {
                GameObject temp = item.Value;
                if (temp.activeSelf)
                {
                    temp.SetActive(false);
                }
            }
        }
        string temp1 = "";
        // An enum name with an underscore becomes the spaced category text sent to the server,
        // e.g. A_B becomes "A _ B". Only the first two parts are kept.
        if (threeDLibraryType.ToString().Contains("_"))
        {
            string[] s = threeDLibraryType.ToString().Split('_');
            temp1 = s[0] + " _ " + s[1];
        }
        else
        {
            temp1 = threeDLibraryType.ToString();
        }

        ToolMgr.Ins.HttpGet3DLibraryData(temp1, currPageIndex, HttpGet3DLibraryDataCallBack, HttpGet3DLibraryDataErrorCallBack);
    }

    private void HttpGet3DLibraryDataCallBack(string data)
    {
        // An empty body is handled the same way as a request error: a tip is shown and the
        // controls are re-enabled so the user can retry.
        if (string.IsNullOrEmpty(data))
        {
            MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to retrieve server data, please click the refresh button to try again.");
            refreshObj.SetActive(false);
            btnRefresh.interactable = true;
            btnLastPage.interactable = true;
            btnNextPage.interactable = true;
            return;
        }
        strThreeDLibraryData = data;

        StartCoroutine("IEDownload3DLibraryFile");
    }

    public void HttpGet3DLibraryDataErrorCallBack()
    {
        MS.UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to retrieve server data, please click the refresh button to try again.");
        refreshObj.SetActive(false);
        btnRefresh.interactable = true;
        btnLastPage.interactable = true;
        btnNextPage.interactable = true;
    }

    IEnumerator IEDownload3DLibraryFile()
    {
        // Waiting zero seconds defers parsing until after this frame's call returns.
        yield return new WaitForSeconds(0f);

        ThreeDLibrary threeDLibraryData = JsonConvert.DeserializeObject<ThreeDLibrary>(strThreeDLibraryData);
        Debugger.Log("threeDLibraryData data.records.Count========" + threeDLibraryData.data.records.Count);
        pageCount = threeDLibraryData.data.pages;
       
        // A zero page count means the category has no results; it is shown as 1/1 and the index is
        // reset.
        if (pageCount == 0)
        {
            pageCount = 1;
            currPageIndex = 1;
        }

        textPageIndex.text = currPageIndex.ToString() + "/" + pageCount.ToString();

        if (threeDLibraryData.data.records.Count > 0)
        {
            for (int i = 0; i < threeDLibraryData.data.records.Count; i++)
            {
                GameObject tempObj = null;
                // A cached tile is shown again at position i, so tile order matches record order
                // on the page.
                if (threeDLibraryItemsDict.ContainsKey(threeDLibraryData.data.records[i].id))
                {
                    tempObj = threeDLibraryItemsDict[threeDLibraryData.data.records[i].id];
                    tempObj.SetActive(true);
                    tempObj.transform.SetSiblingIndex(i);
                    // The first item shown on the page takes the grid object under it, centred
                    // there; after that its parent is no longer this transform, so this
                    // runs at most once until Update3DLibraryData parents it back.
                    if (contentGridsObj != null && contentGridsObj.transform.parent == transform)
                    {
                        // The grid goes under the item just shown, which carries ThreeDLibraryItem;
                        // the log line reads its id directly.
                        Transform secondItemTf = tempObj.transform;
                        Debugger.Log("secondItemTf.id========" + secondItemTf.GetComponent<ThreeDLibraryItem>().id);
                        contentGridsObj.transform.SetParent(secondItemTf, false);
                        RectTransform contentRectTransform = contentGridsObj.GetComponent<RectTransform>();
                        contentRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                        contentRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                        contentRectTransform.localPosition = Vector3.zero;
                        contentGridsObj.transform.SetAsFirstSibling();
                        contentGridsObj.transform.localScale = Vector3.one;
                    }
                }
                else
                {
                    ThreeDLibraryInfo threeDLibraryInfo = threeDLibraryData.data.records[i];
                    // modeltype is mapped to an enum name by replacing '&' with '_' and removing
                    // spaces. Enum.Parse throws if the result does not name a member.
                    ThreeDLibraryType tempType = (ThreeDLibraryType)Enum.Parse(typeof(ThreeDLibraryType), threeDLibraryInfo.modeltype.Replace('&', '_').Replace(" ", ""));
                    if (threeDLibraryType == tempType)
                    {
                        // Requests the thumbnail for this record, identified by the current user,
                        // session and record id.
                        string url = "https://www.platform.example/api/v1/game/editor/material/download?" + "userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + threeDLibraryInfo.id + "&thumbnail=" + true;

                        using (UnityWebRequest request = UnityWebRequest.Get(url))
                        {
                            request.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                            request.SetRequestHeader("Access-Control-Max-Age", "3600");
                            request.SetRequestHeader("Access-Control-Allow-Origin", "*");
                            request.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                            request.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                            request.SetRequestHeader("Access-Control-Expose-Headers", "*");
                            // The auth header value comes from CommonFunction.RSAEncrypt applied
                            // to the NetData values.
                            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

                            // Thumbnails are downloaded one record at a time. A failed download is
                            // only logged, and that record gets no tile on this pass.
                            yield return request.SendWebRequest();
                            if (request.result != UnityWebRequest.Result.Success)
                            {
                                Debugger.Log(request.error);
                            }
                            else
                            {
                                Debugger.Log("load success:" + request.downloadHandler.text);
                                byte[] results = request.downloadHandler.data;
                                // LoadImage replaces the initial 90x90 size and format with those
                                // of the downloaded image.
                                Texture2D texture2D = new Texture2D(90, 90, TextureFormat.RGB24, false);
                                texture2D.LoadImage(results);
                                string id = threeDLibraryInfo.id;
                                string fileName = threeDLibraryInfo.fileName;
                                string modelType = threeDLibraryInfo.modeltype;

                                string assetFullName = "ThreeDLibraryItem";
                                Dictionary<string, UnityEngine.Object> assetObjsDict = MS.AssetMgr.Ins.assetObjsDict;

                                // The tile prefab is loaded through YooAsset once and kept in the
                                // shared asset dictionary. The second check after the yield skips
                                // adding it if another load stored it during the wait.
                                if (assetObjsDict.ContainsKey(assetFullName))
                                {
                                    tempObj = UnityEngine.Object.Instantiate(assetObjsDict[assetFullName] as GameObject);
                                    tempObj.name = assetFullName;
                                }
                                else
                                {
                                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(assetFullName);
                                    yield return handle;
                                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(assetFullName))
                                    {
                                        MS.AssetMgr.Ins.assetObjsDict.Add(assetFullName, handle.AssetObject);
                                    }
                                    tempObj = UnityEngine.Object.Instantiate(handle.AssetObject as GameObject);
                                    tempObj.name = handle.AssetObject.name;
                                }
                                // Sibling index i keeps a new tile in record order among the
                                // cached tiles placed in the same loop.
                                tempObj.transform.parent = transform;
                                tempObj.transform.localScale = Vector3.one;
                                tempObj.transform.SetSiblingIndex(i);

                                // A new tile takes the grid the same way a cached tile does, if
                                // the grid has not yet been handed out on this page.
                                if (contentGridsObj != null && contentGridsObj.transform.parent == transform)
                                {
                                    Transform secondItemTf = tempObj.transform;
                                    Debugger.Log("secondItemTf.id========" + secondItemTf.GetComponent<ThreeDLibraryItem>().id);
                                    contentGridsObj.transform.SetParent(secondItemTf, false);
                                    RectTransform contentRectTransform = contentGridsObj.GetComponent<RectTransform>();
                                    contentRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                                    contentRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                                    contentRectTransform.localPosition = Vector3.zero;
                                    contentGridsObj.transform.SetAsFirstSibling();
                                    contentGridsObj.transform.localScale = Vector3.one;
                                }
                                // The sprite covers the whole loaded texture, with its pivot at
                                // the centre.
                                Sprite itemIcon = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

                                tempObj.GetComponent<ThreeDLibraryItem>().SetThreeDLibraryItemInfo(itemIcon, threeDLibraryInfo, id, fileName, modelType);

                                // The check keeps the first tile stored for an id if the same id
                                // is downloaded again.
                                if (!threeDLibraryItemsDict.ContainsKey(id))
                                {
                                    threeDLibraryItemsDict.Add(id, tempObj);
                                }
                            }
                        }
                    }

                }
            }
        }
        // The paging buttons are enabled only when there is more than one page, because wrapping
        // on a single page would just reload it.
        if (pageCount <= 1)
        {
            btnLastPage.interactable = false;
            btnNextPage.interactable = false;
        }
        else
        {
            btnLastPage.interactable = true;
            btnNextPage.interactable = true;
        }
        btnRefresh.interactable = true;
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Returns the shared controls to an idle, enabled state and hides the panels so another
    /// category content can use them. Stopping the coroutine abandons any page load still in
    /// progress.
    /// </summary>
    private void OnDisable()
    {
        btnRefresh.interactable = true;
        btnLastPage.interactable = true;
        btnNextPage.interactable = true;
        refeshPanelObj.SetActive(false);
        flipPageObj.SetActive(false);
        refreshObj.SetActive(false);
        StopCoroutine("IEDownload3DLibraryFile");
    }

}
