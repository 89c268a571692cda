/*
 * Fills a scrolling list with one entry per space and picks the data source by
 * createdSpaceStateType: a paged server list for AllDeployed, the user's own spaces filtered by
 * status for MyDeployed and MyUndeployed, or the shared nearby-space dictionary for NearbySpaces.
 * OnEnable starts the matching load. Each response reaches a callback or coroutine that hides the
 * existing entries and then walks the records. For each record it reuses the entry already stored
 * under that spaceId, or instantiates the CreatedSpaceItem prefab, which is loaded through
 * YooAsset on first use and cached in AssetMgr. Entries are hidden rather than destroyed, so later
 * pages and refreshes reuse them, and covers are cached as PNG files per user and space. Other UI
 * calls the public methods to add one fetched space or remove one entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class CreatedSpaceContent : MonoBehaviour
{
    /// <summary>
    /// Components of every entry built so far, in creation order. Each builder adds to this list
    /// and to createdSpaceItemsDict together. Only RemoveUndeployedSpaceItemById takes an item out
    /// of both.
    /// </summary>
    public List<CreatedSpaceItem> createdSpaceItemsList = new List<CreatedSpaceItem>();

    /// <summary>
    /// Parent of all entries. OnEnable reads its child count to decide whether the loading
    /// indicator should show before any entry exists.
    /// </summary>
    public Transform createdSpacesContent;

    /// <summary>
    /// Maps spaceId to the entry's GameObject. Every builder checks it first, so a spaceId that
    /// comes back is reactivated or refilled instead of getting a second instance.
    /// </summary>
    public AYellowpaper.SerializedCollections.SerializedDictionary<string, GameObject> createdSpaceItemsDict =
        new AYellowpaper.SerializedCollections.SerializedDictionary<string, GameObject>();

    /// <summary>
    /// Chooses what OnEnable loads and which branch the builders take. This class only reads it and
    /// never assigns it, so its value comes from outside the class.
    /// </summary>
    public CreatedSpaceStateType createdSpaceStateType = CreatedSpaceStateType.MyUndeployed;
    /// <summary>
    /// 1-based page number for the AllDeployed list. It keeps its value across disable and enable,
    /// so reopening the panel requests the page last viewed.
    /// </summary>
    private int currPageIndex = 1;

    
    /// <summary>
    /// Shows the page position as "current/total", for example 2/3.
    /// </summary>
    public Text textPageIndex;
    public Button btnLastPage;
    public Button btnNextPage;

    /// <summary>
    /// Total number of pages. It stays 1 until the first AllDeployed response computes it from
    /// total and pageSize, and both page buttons wrap around at this bound.
    /// </summary>
    private int pageCount = 1;

    /// <summary>
    /// Loading indicator. It is shown while a page or list is requested and built, and hidden when
    /// building finishes.
    /// </summary>
    public GameObject refreshObj;



    /// <summary>
    /// Wires both page buttons and starts them disabled, so no page change can be clicked before an
    /// AllDeployed response has set pageCount.
    /// </summary>
    private void Awake()
    {
        btnLastPage.onClick.AddListener(delegate
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            //清理当前页面项目列表
            if (createdSpaceItemsDict.Count > 0)
            {
                // Hides the entries of the current page. They stay in createdSpaceItemsDict, so
                // coming back to that page reactivates them instead of instantiating new ones.
                foreach (var item in createdSpaceItemsDict)
                {
                    //将所有已加载的项目设置为不活跃，而不是删除它们
                    GameObject go = item.Value;
                    if (go.activeSelf)
                    {
                        go.SetActive(false);
                    }
                }
            }

            refreshObj.SetActive(true);
            // Both buttons stay locked until IEGetAllPlayersSpaceData finishes the requested page,
            // so further clicks cannot move currPageIndex while the request runs.
            btnLastPage.interactable = false;
            btnNextPage.interactable = false;


            // Steps back with wraparound. With pageCount 3, page 1 becomes 0 and is replaced by 3.
            currPageIndex--;
            if (currPageIndex < 1)
            {
                currPageIndex = pageCount;
            }

            textPageIndex.text = currPageIndex + "/" + pageCount;

            // The label is updated before the request, so it shows the target page while entries
            // load.
            GetCreatedSpacesDataByPageIndex(currPageIndex);
        });

        btnNextPage.onClick.AddListener(delegate
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            //先隐藏之前加载过的，再去相应码的页面请求，之后检测，如果已经加载过了，就显示物体
            //然后清理这个脚本的孩子们，他们是当前页面的
            if (createdSpaceItemsDict.Count > 0)
            {
                foreach (var item in createdSpaceItemsDict)
                {
                    //将所有已加载的项目设置为不活跃，而不是删除它们
                    GameObject go = item.Value;
                    if (go.activeSelf)
                    {
                        go.SetActive(false);
                    }
                }
            }

            refreshObj.SetActive(true);
            btnLastPage.interactable = false;
            btnNextPage.interactable = false;

            // Steps forward with wraparound. With pageCount 3, page 3 becomes 4 and is reset to 1.
            currPageIndex++;
            if (currPageIndex > pageCount)
            {
                currPageIndex = 1;
            }

            textPageIndex.text = currPageIndex + "/" + pageCount;

            GetCreatedSpacesDataByPageIndex(currPageIndex);
        });

        btnLastPage.interactable = false;
        btnNextPage.interactable = false;
    }

    /// <summary>
    /// Dispatches a page request by list type. Only AllDeployed sends one. MyDeployed, MyUndeployed
    /// and NearbySpaces reach no request here, because those lists are loaded whole elsewhere.
    /// </summary>
    private void GetCreatedSpacesDataByPageIndex(int pageIndex)
    {
        //我已发布的空间 显示请求得到的全部该账户的已发布空间数据
        //我未发布的空间 显示已经创建的空间数据，但还没发布
        switch (createdSpaceStateType)
        {
            case CreatedSpaceStateType.AllDeployed:
                CreateUIAllDeployedSpaceItems(pageIndex);
                break;
            case CreatedSpaceStateType.MyDeployed:
            case CreatedSpaceStateType.MyUndeployed:
                break;
        }
    }

    /// <summary>
    /// Runs on every activation, so each time the panel is shown it refetches its data. Entries
    /// from earlier activations stay under createdSpacesContent and are matched by spaceId.
    /// </summary>
    private void OnEnable()
    {
        // The indicator only shows when no entry has been built yet. When entries already exist,
        // it stays off while the refetch runs.
        if (createdSpacesContent.transform.childCount == 0)
        {
            refreshObj.SetActive(true);
        }
        else
        {
            refreshObj.SetActive(false);
        }


        if (createdSpaceStateType == CreatedSpaceStateType.AllDeployed)
        {
            // Locks paging until the response arrives. The request itself is sent from a coroutine
            // after a short delay.
            btnLastPage.interactable = false;
            btnNextPage.interactable = false;
            StartCoroutine(IEDelayGetAllDeployedSpacesData());
        }
        else if (createdSpaceStateType == CreatedSpaceStateType.NearbySpaces)
        {
            // Nearby data is not requested here. It is read from GameMgr's current nearby
            // dictionary.
            RefreshUINearbySpacesItems();
        }
        else
        {
            //我创建的空间 - 已发布/未发布
            CreateUICreatedSpaceItems();
        }
    }

    /// <summary>
    /// Requests one page of the deployed-space list. GetAllDeployedSpacesDataCallBack receives the
    /// response.
    /// </summary>
    private void CreateUIAllDeployedSpaceItems(int pageIndex)
    {
        ToolMgr.Ins.HttpGetAllDeployedSpacesData(pageIndex, GetAllDeployedSpacesDataCallBack);
    }

    /// <summary>
    /// Waits 0.15 seconds, then requests the page held in currPageIndex.
    /// </summary>
    private IEnumerator IEDelayGetAllDeployedSpacesData()
    {
        yield return new WaitForSeconds(0.15f);
        ToolMgr.Ins.HttpGetAllDeployedSpacesData(currPageIndex, GetAllDeployedSpacesDataCallBack);
    }

    
    /// <summary>
    /// Requests all spaces of the current user in one call, without paging. GetAllSpaceDataCallBack
    /// then builds the MyDeployed or MyUndeployed subset.
    /// </summary>
    private void CreateUICreatedSpaceItems()
    {
        ToolMgr.Ins.HttpGetMyAllSpaceData(GetAllSpaceDataCallBack);
    }


    
    //我已发布空间页面使用
    private void GetAllDeployedSpacesDataCallBack(AllDeployedSpacesData allDeployedSpacesData)
    {
        //清理当前页面项目列表
        if (createdSpaceItemsDict.Count > 0)
        {
            // Hides the previous page's entries before the new page is built. Entries whose
            // spaceId appears again are reactivated by IEGetAllPlayersSpaceData.
            foreach (var item in createdSpaceItemsDict)
            {
                //将所有已加载的项目设置为不活跃，而不是删除它们
                GameObject go = item.Value;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }

        // If spaceEditor is empty, nothing below runs. All entries stay hidden, and pageCount, the
        // label and the buttons keep their previous state.
        if (allDeployedSpacesData.data.spaceEditor.Count > 0)
        {
            // The paging numbers arrive as strings. int.Parse throws a FormatException if any of
            // them is not an integer.
            int currPage = int.Parse(allDeployedSpacesData.data.currentPage);
            int total = int.Parse(allDeployedSpacesData.data.total);
            int pageSize = int.Parse(allDeployedSpacesData.data.pageSize);
            // Float division followed by a ceiling counts a partial last page. Total 23 with
            // pageSize 10 gives 2.3, so 3 pages, while total 20 gives exactly 2.
            pageCount = Mathf.CeilToInt((float)total / pageSize);

            // The label uses the page number the server returned, not currPageIndex.
            textPageIndex.text = currPage + "/" + pageCount;
            // With a single page both buttons stay off, since wrapping from page 1 would only lead
            // back to page 1.
            if (pageCount > 1)
            {
                btnLastPage.interactable = true;
                btnNextPage.interactable = true;
            }
            else
            {
                btnLastPage.interactable = false;
                btnNextPage.interactable = false;
            }

            StartCoroutine(IEGetAllPlayersSpaceData(allDeployedSpacesData));
        }
    }

    /// <summary>
    /// Walks the page's records in order. A known spaceId is reactivated and refilled, and an
    /// unknown one gets a new instance. The coroutine only yields while the prefab is loaded for
    /// the first time.
    /// </summary>
    private IEnumerator IEGetAllPlayersSpaceData(AllDeployedSpacesData allDeployedSpacesData)
    {
        string itemName = "CreatedSpaceItem";
        // Shared asset cache. Once the prefab is stored in it, later entries are instantiated
        // without any yield.
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
        //获取所有的数据，对应领取创建物体
        GameObject created = null;
        for (int i = 0; i < allDeployedSpacesData.data.spaceEditor.Count; i++)
        {
            string spaceId = allDeployedSpacesData.data.spaceEditor[i].spaceId;
            if (!createdSpaceItemsDict.ContainsKey(spaceId))
            {
                if (dict.ContainsKey(itemName))
                {
                    //如果包含着资源了就直接克隆创建新物体到当前页
                    created = Instantiate(dict[itemName] as GameObject); //创建角色物体预设
                    created.name = itemName;
                }
                else
                {
                    // On first use the prefab is loaded asynchronously, and the coroutine resumes
                    // when the handle completes.
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                    yield return handle;
                    // Checked again after the yield because another coroutine may have cached the
                    // prefab in the meantime, and Dictionary.Add throws on a duplicate key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                    }

                    created = Instantiate(handle.AssetObject as GameObject); //创建物体预设
                    created.name = handle.AssetObject.name;
                }

                // With worldPositionStays false, the entry keeps local values under the content
                // parent and is appended after the existing children. New entries therefore follow
                // record order below older ones.
                created.transform.SetParent(createdSpacesContent, false);
                created.transform.localPosition = Vector3.zero;
                created.transform.localScale = Vector3.one;
                CreatedSpaceItem createdSpaceItem = created.GetComponent<CreatedSpaceItem>();
                createdSpaceItem.SetPlayerDataInfo(createdSpaceStateType, gameObject,
                    allDeployedSpacesData.data.spaceEditor[i].spaceId,
                    allDeployedSpacesData.data.spaceEditor[i].name,
                    allDeployedSpacesData.data.spaceEditor[i].description,
                    allDeployedSpacesData.data.spaceEditor[i].thumbnail);
                // The list and the dictionary are updated together, so later lookups and removals
                // see the same entry.
                createdSpaceItemsList.Add(createdSpaceItem);
                createdSpaceItemsDict.Add(allDeployedSpacesData.data.spaceEditor[i].spaceId, created);
            }
            else
            {
                // A known spaceId is shown again and refilled from the new record, so a changed
                // name, description or thumbnail replaces the old values.
                createdSpaceItemsDict[spaceId].SetActive(true);
                createdSpaceItemsDict[allDeployedSpacesData.data.spaceEditor[i].spaceId]
                    .GetComponent<CreatedSpaceItem>()
                    .SetPlayerDataInfo(createdSpaceStateType, gameObject,
                        allDeployedSpacesData.data.spaceEditor[i].spaceId,
                        allDeployedSpacesData.data.spaceEditor[i].name,
                        allDeployedSpacesData.data.spaceEditor[i].description,
                        allDeployedSpacesData.data.spaceEditor[i].thumbnail);
            }
        }

        // Reached only after every record is handled, so the indicator clears and paging unlocks
        // once the whole page is in place.
        refreshObj.SetActive(false);
        btnLastPage.interactable = true;
        btnNextPage.interactable = true;
    }

    //创建使用和编辑UI项目
    private void GetAllSpaceDataCallBack(NewServerSpacesData newServerSpacesData)
    {
        // The builder runs as a coroutine because it may have to yield while the prefab loads.
        StartCoroutine(IECreateUICreatedSpaceItems(newServerSpacesData));
    }

    /// <summary>
    /// Builds or refreshes entries from the user's full space list. Only spaces whose status
    /// matches the current state get a new entry: "2" for MyDeployed, and null, empty or "1" for
    /// MyUndeployed. An empty list builds nothing and only hides the loading indicator.
    /// </summary>
    private IEnumerator IECreateUICreatedSpaceItems(NewServerSpacesData newServerSpacesData)
    {
        // This is the full list of the user's spaces. data must not be null, since Count is read
        // without a check.
        List<NewSpaceData> datas = newServerSpacesData.data;
        if (datas.Count > 0)
        {
            //我的已发布空间 我决定先分开来，因为预制物里面有吸钉这些操作
            //1.我发布的
            //2.我未发布的，草稿
            string itemName = "CreatedSpaceItem";
            // isDeployedSpace is set to true in the MyDeployed branch whenever an entry is
            // created or refreshed. MyUndeployed entries are given false.
            bool isDeployedSpace = false;
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
            //获取所有的数据，对应领取创建物体
            GameObject created = null;

            // Only MyDeployed and MyUndeployed build anything. For other types the switch does
            // nothing and only the indicator is hidden.
            switch (createdSpaceStateType)
            {
                case CreatedSpaceStateType.MyDeployed:
                    for (int i = 0; i < datas.Count; i++)
                    {
                        string spaceId = datas[i].spaceId;
                        // The status filter applies only to unknown spaceIds. A spaceId already in
                        // createdSpaceItemsDict takes the else branch and is refreshed whatever
                        // its status.
                        if (!createdSpaceItemsDict.ContainsKey(spaceId))
                        {
                            if (datas[i].status == "2")
                            {
                                isDeployedSpace = true;
                                if (dict.ContainsKey(itemName))
                                {
                                    //如果包含着资源了就直接克隆创建新物体到当前页
                                    created = Instantiate(dict[itemName] as GameObject); //创建角色物体预设
                                    created.name = itemName;
                                }
                                else
                                {
                                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                                    yield return handle;
                                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                                    {
                                        AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                                    }

                                    created = Instantiate(handle.AssetObject as GameObject); //创建物体预设
                                    created.name = handle.AssetObject.name;
                                }

                                created.transform.SetParent(createdSpacesContent, false);
                                created.transform.localPosition = Vector3.zero;
                                created.transform.localScale = Vector3.one;
                                // Cover lookup order: a PNG already saved for this spaceId is used
                                // first. Otherwise the record's Base64 thumbnail is decoded, shown
                                // and saved, so the thumbnail text is only used until a file
                                // exists.
                                Texture2D t2d = null;
                                //先吧来的时候的封面看看，保存的时候也要保存
                                string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" +
                                                      GameStart.username;
                                if (!Directory.Exists(saveIconPath))
                                {
                                    Directory.CreateDirectory(saveIconPath);
                                }

                                //保存图标
                                Debugger.Log("Application.platform：" + Application.platform);
                                // One file per space, named SpaceIcon_<spaceId>.png. The nearby
                                // and single-item builders use the same path, so a cover saved by
                                // any of them is read by all.
                                string fpath = saveIconPath + "/SpaceIcon_" + datas[i].spaceId + ".png";
                                if (File.Exists(fpath))
                                {
                                    //已经有该封面文件，直接
                                    byte[] iconBytes = File.ReadAllBytes(fpath);
                                    // LoadImage resizes the texture to the decoded image, so
                                    // 100x100 here and 180x90 below are only starting sizes.
                                    t2d = new Texture2D(100, 100);
                                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                                }
                                else
                                {
                                    //只创建不保存
                                    if (!string.IsNullOrEmpty(datas[i].thumbnail))
                                    {
                                        t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                                        // Convert.FromBase64String throws a FormatException on
                                        // text that is not valid Base64, which stops this
                                        // coroutine.
                                        byte[] iconBytes = Convert.FromBase64String(datas[i].thumbnail);
                                        t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                                        // The decoded texture is re-encoded as PNG before saving,
                                        // so the file is PNG whatever format the thumbnail used.
                                        File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                                    }
                                }

                                // With neither a file nor a thumbnail, the sprite stays null and
                                // the entry receives null.
                                Sprite newSprite = null;
                                if (t2d != null)
                                {
                                    // The sprite covers the whole texture with a centred pivot.
                                    newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height),
                                        new Vector2(0.5f, 0.5f));
                                }


                                // Deployed titles join the record id and name, so id 12 and name
                                // Park give "12-Park". MyUndeployed entries use the name alone.
                                string createdTitle = datas[i].id + "-" + datas[i].name;
                                CreatedSpaceItem createdSpaceItem = created.GetComponent<CreatedSpaceItem>();
                                createdSpaceItem.SetCreatedSpaceInfo(createdSpaceStateType, gameObject, newSprite,
                                    createdTitle,
                                    datas[i].spaceId,
                                    datas[i].detail, datas[i], isDeployedSpace,
                                    this);
                                createdSpaceItemsList.Add(createdSpaceItem);
                                createdSpaceItemsDict.Add(datas[i].spaceId, created);
                            }
                        }
                        else
                        {
                            //刷新这个物体的数据信息
                            //保存封面的时候格式还是以下的格式

                            string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" +
                                                  GameStart.username;
                            // The refresh path repeats the same cover lookup, so a known entry
                            // gets a cover once a cache file or a thumbnail becomes available.
                            if (!Directory.Exists(saveIconPath))
                            {
                                Directory.CreateDirectory(saveIconPath);
                            }

                            //保存图标
                            Texture2D t2d = null;
                            Debugger.Log("Application.platform：" + Application.platform);
                            string fpath = saveIconPath + "/SpaceIcon_" + datas[i].spaceId + ".png";
                            if (File.Exists(fpath))
                            {
                                //已经有该封面文件，直接
                                byte[] iconBytes = File.ReadAllBytes(fpath);
                                t2d = new Texture2D(100, 100);
                                t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                            }
                            else
                            {
                                //只创建不保存
                                if (!string.IsNullOrEmpty(datas[i].thumbnail))
                                {
                                    t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                                    byte[] iconBytes = Convert.FromBase64String(datas[i].thumbnail);
                                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                                    File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                                }
                            }

                            Sprite newSprite = null;
                            if (t2d != null)
                            {
                                newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height),
                                    new Vector2(0.5f, 0.5f));
                            }


                            string createdTitle = datas[i].id + "-" + datas[i].name;
                            isDeployedSpace = true;
                            createdSpaceItemsDict[spaceId].GetComponent<CreatedSpaceItem>().SetCreatedSpaceInfo(
                                createdSpaceStateType,
                                gameObject, newSprite, createdTitle, datas[i].spaceId,
                                datas[i].detail, datas[i], isDeployedSpace,
                                this);
                        }
                    }

                    break;
                // Same flow as MyDeployed, but new entries pass the status check documented above,
                // are marked not deployed and are titled with the plain name.
                case CreatedSpaceStateType.MyUndeployed:
                    for (int i = 0; i < datas.Count; i++)
                    {
                        string spaceId = datas[i].spaceId;
                        if (!createdSpaceItemsDict.ContainsKey(spaceId))
                        {
                            if (string.IsNullOrEmpty(datas[i].status) || "1".Equals(datas[i].status))
                            {
                                isDeployedSpace = false;
                                if (dict.ContainsKey(itemName))
                                {
                                    //如果包含着资源了就直接克隆创建新物体到当前页
                                    created = Instantiate(dict[itemName] as GameObject); //创建角色物体预设
                                    created.name = itemName;
                                }
                                else
                                {
                                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                                    yield return handle;
                                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                                    {
                                        AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                                    }

                                    created = Instantiate(handle.AssetObject as GameObject); //创建物体预设
                                    created.name = handle.AssetObject.name;
                                }

                                created.transform.SetParent(createdSpacesContent, false);
                                created.transform.localPosition = Vector3.zero;
                                created.transform.localScale = Vector3.one;
                                Texture2D t2d = null;
                                //先吧来的时候的封面看看，保存的时候也要保存
                                string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" +
                                                      GameStart.username;
                                if (!Directory.Exists(saveIconPath))
                                {
                                    Directory.CreateDirectory(saveIconPath);
                                }

                                //保存图标
                                Debugger.Log("Application.platform：" + Application.platform);
                                string fpath = saveIconPath + "/SpaceIcon_" + datas[i].spaceId + ".png";
                                if (File.Exists(fpath))
                                {
                                    //已经有该封面文件，直接
                                    byte[] iconBytes = File.ReadAllBytes(fpath);
                                    t2d = new Texture2D(100, 100);
                                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                                }
                                else
                                {
                                    //只创建不保存
                                    if (!string.IsNullOrEmpty(datas[i].thumbnail))
                                    {
                                        t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                                        byte[] iconBytes = Convert.FromBase64String(datas[i].thumbnail);
                                        t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                                        File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                                    }
                                }

                                Sprite newSprite = null;
                                if (t2d != null)
                                {
                                    newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height),
                                        new Vector2(0.5f, 0.5f));
                                }

                                CreatedSpaceItem createdSpaceItem = created.GetComponent<CreatedSpaceItem>();
                                createdSpaceItem.SetCreatedSpaceInfo(createdSpaceStateType, gameObject, newSprite,
                                    datas[i].name,
                                    datas[i].spaceId,
                                    datas[i].detail, datas[i], isDeployedSpace,
                                    this);
                                createdSpaceItemsList.Add(createdSpaceItem);
                                createdSpaceItemsDict.Add(datas[i].spaceId, created);
                                // Logs the first music name. detail and musicModels must not be
                                // null here, since both are read without a check.
                                if (datas[i].detail.musicModels.Count > 0)
                                {
                                    Debugger.Log(i + "        " + datas[i].spaceId + "         list[i].detail MusicName" +
                                              datas[i].detail.musicModels[0].MusicName);
                                }
                            }
                        }
                        else
                        {
                            //刷新这个物体的数据信息
                            //保存封面的时候格式还是以下的格式

                            string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" +
                                                  GameStart.username;
                            if (!Directory.Exists(saveIconPath))
                            {
                                Directory.CreateDirectory(saveIconPath);
                            }

                            //保存图标
                            Texture2D t2d = null;
                            Debugger.Log("Application.platform：" + Application.platform);
                            string fpath = saveIconPath + "/SpaceIcon_" + datas[i].spaceId + ".png";
                            if (File.Exists(fpath))
                            {
                                //已经有该封面文件，直接
                                byte[] iconBytes = File.ReadAllBytes(fpath);
                                t2d = new Texture2D(100, 100);
                                t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                            }
                            else
                            {
                                //只创建不保存
                                if (!string.IsNullOrEmpty(datas[i].thumbnail))
                                {
                                    t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                                    byte[] iconBytes = Convert.FromBase64String(datas[i].thumbnail);
                                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                                    File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                                }
                            }

                            Sprite newSprite = null;
                            if (t2d != null)
                            {
                                newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height),
                                    new Vector2(0.5f, 0.5f));
                            }


                            createdSpaceItemsDict[spaceId].GetComponent<CreatedSpaceItem>().SetCreatedSpaceInfo(
                                createdSpaceStateType,
                                gameObject, newSprite, datas[i].name, datas[i].spaceId,
                                datas[i].detail, datas[i], isDeployedSpace,
                                this);
                        }
                    }


                    break;
            }

            // Both paths end with the indicator hidden. For an empty list, the final SetActive
            // after this block is the only step that runs.
            refreshObj.SetActive(false);
            itemName = null;
            dict = null;
        }

        refreshObj.SetActive(false);
        yield break;
    }

    //在我的发布，和我的未发布中使用
    public void RemoveUndeployedSpaceItemById(string spaceId)
    {
        // Acts only in the MyUndeployed view and removes only the first entry whose createdSpaceId
        // matches. Other views ignore the call.
        if (createdSpaceStateType == CreatedSpaceStateType.MyUndeployed &&
            createdSpaceItemsList.Count > 0)
        {
            for (int i = 0; i < createdSpaceItemsList.Count; i++)
            {
                if (createdSpaceItemsList[i].createdSpaceId == spaceId)
                {
                    // Destroy takes effect at the end of the frame, but the entry leaves both
                    // collections immediately, so a later add for the same spaceId builds a new
                    // entry.
                    Destroy(createdSpaceItemsList[i].gameObject);
                    createdSpaceItemsList.Remove(createdSpaceItemsList[i]);
                    createdSpaceItemsDict.Remove(spaceId);
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Fetches one space by id and lets GetSpaceDataCallBack place it by status. The call is
    /// ignored unless this panel is the MyUndeployed view.
    /// </summary>
    public void AddUnDeployedSpaceItemById(string spaceId)
    {
        if (createdSpaceStateType == CreatedSpaceStateType.MyUndeployed)
        {
            Debugger.Log("AddUnDeployedSpaceItemById======");
            ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack, null);
        }
    }

    /// <summary>
    /// Fetches one space for the MyDeployed view. It goes through the same status routing in
    /// GetSpaceDataCallBack.
    /// </summary>
    public void AddDeployedSpaceItemById(string spaceId)
    {
        if (createdSpaceStateType == CreatedSpaceStateType.MyDeployed)
        {
            ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack, null);
        }
    }

    /// <summary>
    /// 刷新附近项目列表
    /// </summary>
    public void RefreshUINearbySpacesItems()
    {
        // With no nearby spaces, every entry is hidden and the loading indicator is cleared
        // without building anything.
        if (GameMgr.Ins.currAroundSpacesDataDict.Count == 0)
        {
          
            if (createdSpaceItemsDict.Count > 0)
            {
                foreach (var item in createdSpaceItemsDict)
                {
                    GameObject go = item.Value;
                    if (go.activeSelf)
                    {
                        go.SetActive(false);
                    }
                }
            }

            refreshObj.SetActive(false);
        }
        else
        {
            // Builds from GameMgr.Ins.currAroundSpacesDataDict, the shared nearby data, without
            // any server request.
            StartCoroutine(nameof(IERefreshNearbySpacesItemsUI));
        }
    }

    /// <summary>
    /// Hides every entry, then reactivates or builds one for each nearby record. Entries of spaces
    /// that are no longer nearby stay hidden.
    /// </summary>
    private IEnumerator IERefreshNearbySpacesItemsUI()
    {
        if (createdSpaceItemsDict.Count > 0)
        {
            foreach (var item in createdSpaceItemsDict)
            {
                //将所有已加载的项目设置为不活跃，而不是删除它们
                GameObject go = item.Value;
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }

        //清理当前页面项目列表
        //先吧之前加载过的项目隐藏，检测看是否存在就显示，否则创建物体，同时将所有动态的散景图纹理下载完成之后再显示
        //保证刷新这个界面的时候都是有纹理的轮播图列表
        refreshObj.SetActive(true);
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        Dictionary<string, NewSpaceData> aroundSpacesDataDict = GameMgr.Ins.currAroundSpacesDataDict;
        // Enumerates the shared dictionary across possible yields. It must not be modified while
        // the prefab loads, or the enumerator throws when the coroutine resumes.
        foreach (var item in aroundSpacesDataDict)
        {
            string spaceId = item.Key;
            NewSpaceData model = item.Value;
            string spaceName = model.name;
            Debugger.Log("RefreshNearbySpacesItemsUI spaceId=======" + spaceId + "       spaceName=======" + spaceName);
            Texture2D t2d = null;
            if (!createdSpaceItemsDict.ContainsKey(spaceId))
            {
                string itemName = "CreatedSpaceItem";
                // The deployed flag comes from the record's spaceDeploy field, not from a status
                // string.
                bool isDeployedSpace = model.spaceDeploy;
                Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
                //获取所有的数据，对应领取创建物体
                GameObject created = null;
                if (dict.ContainsKey(itemName))
                {
                    //如果包含着资源了就直接克隆创建新物体到当前页
                    created = Instantiate(dict[itemName] as GameObject);
                    created.name = itemName;
                }
                else
                {
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                    yield return handle;
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                    }

                    created = Instantiate(handle.AssetObject as GameObject);
                    created.name = handle.AssetObject.name;
                }

                created.transform.SetParent(createdSpacesContent, false);
                created.transform.localPosition = Vector3.zero;
                created.transform.localScale = Vector3.one;

                Sprite newSprite = null;
                //先吧来的时候的封面看看，保存的时候也要保存
                string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" + GameStart.username;
                if (!Directory.Exists(saveIconPath))
                {
                    Directory.CreateDirectory(saveIconPath);
                }

                //保存图标
                string fpath = saveIconPath + "/SpaceIcon_" + spaceId + ".png";
                if (File.Exists(fpath))
                {
                    //已经有该封面文件，直接
                    byte[] iconBytes = File.ReadAllBytes(fpath);
                    t2d = new Texture2D(100, 100);
                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                }
                else
                {
                    //只创建不保存
                    if (!string.IsNullOrEmpty(model.thumbnail))
                    {
                        t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                        byte[] iconBytes = Convert.FromBase64String(model.thumbnail);
                        t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                        File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                    }
                }

                if (t2d != null)
                {
                    newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
                }


                // Nearby titles join spaceId, not id, with the name, so spaceId s7 and name Park
                // give "s7-Park".
                string createdTitle = spaceId + "-" + spaceName;
                CreatedSpaceItem createdSpaceItem = created.GetComponent<CreatedSpaceItem>();
                createdSpaceItem.SetCreatedSpaceInfo(createdSpaceStateType, gameObject, newSprite, createdTitle,
                    spaceId,
                    model.detail, model, isDeployedSpace,
                    this);
                // Nearby entries hide rightBottomBtnsObj when they are created. Nothing in this
                // class shows it again on reuse.
                createdSpaceItem.rightBottomBtnsObj.SetActive(false);
                createdSpaceItemsList.Add(createdSpaceItem);
                createdSpaceItemsDict.Add(spaceId, created);
            }
            else
            {
                createdSpaceItemsDict[spaceId].SetActive(true);
                // A reused entry only gets the fresh record in newSpaceData. Its title and cover
                // stay as they were first built.
                createdSpaceItemsDict[spaceId].GetComponent<CreatedSpaceItem>().newSpaceData = model;
            }

            t2d = null;
        }

        // Cleared only after every nearby record has been handled.
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Routes one fetched space by status. Null, empty or "1" goes to the undeployed builder and
    /// "2" to the deployed builder, while any other status or a null record adds nothing. It does
    /// not check createdSpaceStateType, since the public add methods do that before requesting.
    /// </summary>
    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        if (newSpaceData != null)
        {
            Debugger.Log("newSpaceData.status==============" + newSpaceData.status);

            if (string.IsNullOrEmpty(newSpaceData.status) || newSpaceData.status == "1")
            {
                //在我的未发布里面刷新或者添加UI
                StartCoroutine(IECreateUnDeployedSpaceItem(newSpaceData));
            }


            if (newSpaceData.status == "2")
            {
                //在我的已发布里面刷新或者添加UI
                StartCoroutine(IECreateDeployedSpaceItem(newSpaceData));
            }
        }
    }

    /// <summary>
    /// Adds one space or refreshes its existing entry. Unlike the full-list builder, the title
    /// always includes the id and the deployed flag comes from spaceDeploy.
    /// </summary>
    private IEnumerator IECreateUnDeployedSpaceItem(NewSpaceData newSpaceData)
    {
        string spaceId = newSpaceData.spaceId;
        if (!createdSpaceItemsDict.ContainsKey(spaceId))
        {
            string itemName = "CreatedSpaceItem";
            bool isDeployedSpace = newSpaceData.spaceDeploy;
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
            //获取所有的数据，对应领取创建物体
            GameObject created = null;
            if (dict.ContainsKey(itemName))
            {
                //如果包含着资源了就直接克隆创建新物体到当前页
                created = Instantiate(dict[itemName] as GameObject);
                created.name = itemName;
            }
            else
            {
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                yield return handle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                }

                created = Instantiate(handle.AssetObject as GameObject);
                created.name = handle.AssetObject.name;
            }

            created.transform.SetParent(createdSpacesContent, false);
            // Sibling index 0 puts the newly added entry first, above the entries built from the
            // full list.
            created.transform.SetSiblingIndex(0);

            created.transform.localPosition = Vector3.zero;
            created.transform.localScale = Vector3.one;
            Sprite newSprite = null;
            //先吧来的时候的封面看看，保存的时候也要保存
            string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" + GameStart.username;
            if (!Directory.Exists(saveIconPath))
            {
                Directory.CreateDirectory(saveIconPath);
            }

            Texture2D t2d = null;
            //保存图标
            string fpath = saveIconPath + "/SpaceIcon_" + newSpaceData.spaceId + ".png";
            if (File.Exists(fpath))
            {
                //已经有该封面文件，直接
                byte[] iconBytes = File.ReadAllBytes(fpath);
                t2d = new Texture2D(100, 100);
                t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
            }
            else
            {
                //只创建不保存
                if (!string.IsNullOrEmpty(newSpaceData.thumbnail))
                {
                    t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                    byte[] iconBytes = Convert.FromBase64String(newSpaceData.thumbnail);
                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                    File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                }
            }

            if (t2d != null)
            {
                newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
            }

            string createdTitle = newSpaceData.id + "-" + newSpaceData.name;
            CreatedSpaceItem createdSpaceItem = created.GetComponent<CreatedSpaceItem>();
            createdSpaceItem.SetCreatedSpaceInfo(createdSpaceStateType, gameObject, newSprite, createdTitle,
                newSpaceData.spaceId,
                newSpaceData.detail, newSpaceData, isDeployedSpace,
                this);
            createdSpaceItemsList.Add(createdSpaceItem);
            createdSpaceItemsDict.Add(spaceId, created);
            Debugger.Log("IECreateCreatedSpaceItem======");
        }
        else
        {
            //刷新这个物体的数据信息
            //保存封面的时候格式还是以下的格式

            Sprite newSprite = null;
            //先吧来的时候的封面看看，保存的时候也要保存
            string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" + GameStart.username;
            // The refresh reruns the creation-time cover lookup, so a newer thumbnail only appears
            // if no cache file exists yet for this spaceId.
            if (!Directory.Exists(saveIconPath))
            {
                Directory.CreateDirectory(saveIconPath);
            }

            //保存图标
            Texture2D t2d = null;

            string fpath = saveIconPath + "/SpaceIcon_" + newSpaceData.spaceId + ".png";
            if (File.Exists(fpath))
            {
                //已经有该封面文件，直接
                byte[] iconBytes = File.ReadAllBytes(fpath);
                t2d = new Texture2D(100, 100);
                t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
            }
            else
            {
                //只创建不保存
                if (!string.IsNullOrEmpty(newSpaceData.thumbnail))
                {
                    t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                    byte[] iconBytes = Convert.FromBase64String(newSpaceData.thumbnail);
                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                    File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                }
            }

            if (t2d != null)
            {
                newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
            }

            string createdTitle = newSpaceData.id + "-" + newSpaceData.name;
            bool isDeployedSpace = newSpaceData.spaceDeploy;
            createdSpaceItemsDict[spaceId].GetComponent<CreatedSpaceItem>().SetCreatedSpaceInfo(createdSpaceStateType,
                gameObject, newSprite, createdTitle, newSpaceData.spaceId,
                newSpaceData.detail, newSpaceData, isDeployedSpace,
                this);
        }
    }

    /// <summary>
    /// For a new spaceId this matches IECreateUnDeployedSpaceItem. For a known one, the cover
    /// becomes a template picture instead of the thumbnail.
    /// </summary>
    private IEnumerator IECreateDeployedSpaceItem(NewSpaceData newSpaceData)
    {
        string spaceId = newSpaceData.spaceId;
        if (!createdSpaceItemsDict.ContainsKey(spaceId))
        {
            string itemName = "CreatedSpaceItem";
            bool isDeployedSpace = newSpaceData.spaceDeploy;
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
            //获取所有的数据，对应领取创建物体
            GameObject created = null;
            if (dict.ContainsKey(itemName))
            {
                //如果包含着资源了就直接克隆创建新物体到当前页
                created = Instantiate(dict[itemName] as GameObject);
                created.name = itemName;
            }
            else
            {
                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(itemName);
                yield return handle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(itemName, handle.AssetObject);
                }

                created = Instantiate(handle.AssetObject as GameObject);
                created.name = handle.AssetObject.name;
            }

            created.transform.SetParent(createdSpacesContent, false);
            created.transform.SetSiblingIndex(0);

            created.transform.localPosition = Vector3.zero;
            created.transform.localScale = Vector3.one;
            Sprite newSprite = null;
            //先吧来的时候的封面看看，保存的时候也要保存
            string saveIconPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" + GameStart.username;
            if (!Directory.Exists(saveIconPath))
            {
                Directory.CreateDirectory(saveIconPath);
            }

            Texture2D t2d = null;
            //保存图标
            string fpath = saveIconPath + "/SpaceIcon_" + newSpaceData.spaceId + ".png";
            if (File.Exists(fpath))
            {
                //已经有该封面文件，直接
                byte[] iconBytes = File.ReadAllBytes(fpath);
                t2d = new Texture2D(100, 100);
                t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
            }
            else
            {
                //只创建不保存
                if (!string.IsNullOrEmpty(newSpaceData.thumbnail))
                {
                    t2d = new Texture2D(180, 90, TextureFormat.RGBA32, false);
                    byte[] iconBytes = Convert.FromBase64String(newSpaceData.thumbnail);
                    t2d.LoadImage(iconBytes); //可以改图片格式。是什么图片格式就显示什么图片格式
                    File.WriteAllBytes(fpath, t2d.EncodeToPNG());
                }
            }

            if (t2d != null)
            {
                newSprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
            }

            string createdTitle = newSpaceData.id + "-" + newSpaceData.name;
            CreatedSpaceItem createdSpaceItem = created.GetComponent<CreatedSpaceItem>();
            createdSpaceItem.SetCreatedSpaceInfo(createdSpaceStateType, gameObject, newSprite, createdTitle,
                newSpaceData.spaceId,
                newSpaceData.detail, newSpaceData, isDeployedSpace,
                this);
            createdSpaceItemsList.Add(createdSpaceItem);
            createdSpaceItemsDict.Add(spaceId, created);
            Debugger.Log("IECreateCreatedSpaceItem======");
        }
        else
        {
            Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
            // The picture key is "Picture-" plus detail.templateName, so template Forest gives
            // "Picture-Forest". The sprite is taken from the shared cache when present and loaded
            // through YooAsset otherwise.
            string picName = "Picture-" + newSpaceData.detail.templateName;
            Sprite newSprite = null;
            if (dict.ContainsKey(picName))
            {
                newSprite = dict[picName] as Sprite;
                newSprite.name = picName;
            }
            else
            {
                AssetHandle handle = YooAssets.LoadAssetAsync<Sprite>(picName);
                yield return handle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(picName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(picName, handle.AssetObject);
                }

                // If the loaded asset is not a Sprite, the cast yields null and setting its name
                // throws.
                newSprite = handle.AssetObject as Sprite;
                newSprite.name = handle.AssetObject.name;
            }

            string createdTitle = newSpaceData.id + "-" + newSpaceData.name;
            bool isDeployedSpace = newSpaceData.spaceDeploy;
            // The existing entry is refilled with the template sprite, the id-name title and the
            // record's spaceDeploy flag.
            createdSpaceItemsDict[spaceId].GetComponent<CreatedSpaceItem>().SetCreatedSpaceInfo(createdSpaceStateType,
                gameObject, newSprite, createdTitle, newSpaceData.spaceId,
                newSpaceData.detail, newSpaceData,
                isDeployedSpace,
                this);
        }
    }
}
