/*
 * Fills a Unity UI container with selectable art items: bundled pictures and videos, a user's
 * uploaded files listed by the server, NFT images, and e-book pages. It can also apply downloaded
 * page images to a selected photo-booth model. OnEnable or ReloadArt starts IECreateUIArtItems,
 * which branches on artType. Picture and video lists first add the bundled defaults and then ask
 * ToolMgr for the server file list, whose callback runs through DownloadSpaceFiles into
 * IECreateUIArtItem; e-books go through getAllEooks, getBookImages and downloadImage. Every item
 * is cloned from the shared "ArtItem" prefab, which is cached in AssetMgr.Ins.assetObjsDict after
 * its first YooAssets load, and is recorded in artItemsDict so later runs skip keys already
 * present.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using YooAsset;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Text;
using AYellowpaper.SerializedCollections;
using UnityEngine.Networking;
using MS;
using Debug = UnityEngine.Debug;


public class ArtContent : MonoBehaviour
{
    /// <summary>
    /// All three endpoints take userId and sessionId as query parameters. The first returns a
    /// "data" array of book guids, the second a book's page entries, and the third the image bytes
    /// of one page chosen by pageUuid.
    /// </summary>
    const string EBookListUrl = "https://www.metaworld.example/api/v1/game/ebook/userEBookInfo";
    const string EBookInfoUrl = "https://www.metaworld.example/api/v1/game/ebook/ebookInfo";
    const string EBookDownloadUrl = "https://www.metaworld.example/api/v1/game/ebook/download";

    /// <summary>
    /// Holds the ArtItem component of default and server items only; NFT and e-book items are
    /// recorded just in artItemsDict.
    /// </summary>
    public List<ArtItem> artItemsList = new List<ArtItem>();
    /// <summary>
    /// Keys mark what is already shown: the default asset name, the server file id, the NFT name,
    /// or the e-book page guid. Every creation path checks the key first, so rerunning a load adds
    /// only entries that are new.
    /// </summary>
    public SerializedDictionary<string, GameObject> artItemsDict = new SerializedDictionary<string, GameObject>();

    public ArtType artType;
    /// <summary>
    /// Progress of one DownloadSpaceFiles batch. The total is the number of files not yet listed,
    /// and the current count rises as each IECreateUIArtItem finishes; reaching the total turns the
    /// UISetSpaceInfo toggles back on.
    /// </summary>
    int currDownloadFilesCount;
    int totalDownloadFilesCount;
    /// <summary>
    /// OnEnable shows refreshObj only when the container's child count is exactly 1 or exactly 1 +
    /// defaultFileCount.
    /// </summary>
    public int defaultFileCount;
    public GameObject refreshObj;
    /// <summary>
    /// State shared with the photo-booth branch. downloadImage appends each new page texture here,
    /// appends its guid plus "|" to photoAllUrl and sets isNewValueAdded; the branch applies the
    /// textures and clears the flag. Texture names are the page guids and serve as the duplicate
    /// check.
    /// </summary>
    List<Texture2D> listTexture = new List<Texture2D>();
    string photoAllUrl = string.Empty;

    bool isNewValueAdded = false;

    /// <summary>
    /// With defaultFileCount 2: 1 or 3 children show refreshObj, 2 children hide it, and 4 or more
    /// hide it through both checks.
    /// </summary>
    private void OnEnable()
    {
        if (transform.childCount == 1 || transform.childCount == 1 + defaultFileCount)
        {
            refreshObj.SetActive(true);
        }
        else
        {
            refreshObj.SetActive(false);
        }
        if (transform.childCount > 1 + defaultFileCount)
        {
            refreshObj.SetActive(false);
        }
        // NFT lists are built from NetData.calriNiaNFTCollection only when it has entries and the
        // container holds fewer children than entries plus one. Every other type reruns the full
        // load coroutine.
        if (artType == ArtType.ArtNFTPict)
        {
            if (NetData.calriNiaNFTCollection.nfts.Count > 0 && transform.childCount < NetData.calriNiaNFTCollection.nfts.Count + 1)
            {
                CreateUIArtNFTPictItems(NetData.calriNiaNFTCollection);
            }
        }
        else
        {
            StartCoroutine("IECreateUIArtItems");
        }
    }

    /// <summary>
    /// Runs the same load as OnEnable; items already in artItemsDict are skipped, so only new files
    /// add children.
    /// </summary>
    public void ReloadArt()
    {
        StartCoroutine("IECreateUIArtItems");
    }

    /// <summary>
    /// Leaving an NFT list ends the MetaMaskController session and hides the canvas of any
    /// MetaMaskUnityUIHandler still in the scene. Other types do nothing here.
    /// </summary>
    private void OnDisable()
    {
        if (artType == ArtType.ArtNFTPict)
        {
            MetaMaskController.Ins.EndSession();
            var oldUIController = FindObjectOfType<MetaMask.Transports.Unity.UI.MetaMaskUnityUIHandler>();
            if (oldUIController != null)
            {
                oldUIController.GetComponent<Canvas>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Starts after a 0.1 s delay and switches the UISetSpaceInfo toggles off for the run.
    /// DownloadSpaceFiles or the last IECreateUIArtItem switches them back on; the e-book,
    /// photo-booth, NFT and add-video branches do not.
    /// </summary>
    IEnumerator IECreateUIArtItems()
    {
        yield return new WaitForSeconds(0.1f);
        // The UI is looked up on each use; if no UISetSpaceInfo is open, the toggle change is
        // skipped.
        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().SetTogglesState(false);
        }
        switch (artType)
        {
            case ArtType.Painting:
                // Bundled default pictures are keyed by their asset names. Each needs the ArtItem
                // prefab and a sprite, taken from AssetMgr's cache or loaded through YooAssets and
                // then cached.
                if (LocalData.defaultSpritesNames.Length > 0)
                {
                    for (int i = 0; i < LocalData.defaultSpritesNames.Length; i++)
                    {
                        if (!artItemsDict.ContainsKey(LocalData.defaultSpritesNames[i]))
                        {
                            string strItemAssetName = "ArtItem";
                            Dictionary<string, UnityEngine.Object> dictAssetObjs = AssetMgr.Ins.assetObjsDict;
                            GameObject objArtItem = null;
                            // A cached prefab is cloned at once. Otherwise the coroutine yields
                            // until the YooAssets handle completes, and the ContainsKey check
                            // before Add matters because another coroutine may have cached the
                            // prefab during that wait.
                            if (dictAssetObjs.ContainsKey(strItemAssetName))
                            {
                                objArtItem = GameObject.Instantiate(dictAssetObjs[strItemAssetName] as GameObject);
                                objArtItem.name = strItemAssetName;
                            }
                            else 
                            {
                                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(strItemAssetName, 0);
                                yield return handle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(strItemAssetName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(strItemAssetName, handle.AssetObject);
                                }
                                objArtItem = GameObject.Instantiate(handle.AssetObject as GameObject);
                                objArtItem.name = handle.AssetObject.name;
                            }
                            // SetParent keeps the world transform by default, which can rescale
                            // the clone, so localScale is reset to make every item match the
                            // container's scale.
                            objArtItem.transform.SetParent(transform);
                            objArtItem.transform.localScale = Vector3.one;

                            Sprite spritePict = null;
                            string pictSpriteName = LocalData.defaultSpritesNames[i];
                            // A cached sprite is cloned with Instantiate, while a freshly loaded
                            // sprite is the handle's own object. Either way its name becomes the
                            // default name, which is used as the item label.
                            if (dictAssetObjs.ContainsKey(pictSpriteName))
                            {
                                spritePict = GameObject.Instantiate(dictAssetObjs[pictSpriteName] as Sprite);
                                spritePict.name = pictSpriteName;
                            }
                            else
                            {
                                AssetHandle handle = YooAssets.LoadAssetAsync<Sprite>(pictSpriteName, 0);
                                yield return handle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictSpriteName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(pictSpriteName, handle.AssetObject);
                                }
                                spritePict = handle.AssetObject as Sprite;
                                spritePict.name = pictSpriteName;
                            }
                            // Default items carry no FileData and an empty id; artItemsDict keys
                            // them by the asset name instead.
                            objArtItem.GetComponent<ArtItem>().SetArtInfo(spritePict, spritePict.name, artType, null, "");
                            artItemsList.Add(objArtItem.GetComponent<ArtItem>());
                            artItemsDict.Add(LocalData.defaultSpritesNames[i], objArtItem);
                        }
                    }
                }
                // Server files are requested only after all defaults are in place;
                // GetSpaceFilesDataCallBack continues in DownloadSpaceFiles.
                ToolMgr.Ins.GetSpaceFilesData(FileType.Picture, GetSpaceFilesDataCallBack);
                break;
            case ArtType.Video:
                // Mirrors the picture branch but uses SetVideoInfo; the item image is the Sprite
                // asset that shares the default video's name.
                if (LocalData.defaultVideoNames.Length > 0)
                {
                    for (int i = 0; i < LocalData.defaultVideoNames.Length; i++)
                    {
                        if (!artItemsDict.ContainsKey(LocalData.defaultVideoNames[i]))
                        {
                            string strItemAssetName = "ArtItem";
                            Dictionary<string, UnityEngine.Object> dictAssetObjs = AssetMgr.Ins.assetObjsDict;
                            GameObject objArtItem = null;
                            if (dictAssetObjs.ContainsKey(strItemAssetName))
                            {
                                objArtItem = GameObject.Instantiate(dictAssetObjs[strItemAssetName] as GameObject);
                                objArtItem.name = strItemAssetName;
                            }
                            else
                            {
                                AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(strItemAssetName, 0);
                                yield return handle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(strItemAssetName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(strItemAssetName, handle.AssetObject);
                                }
                                objArtItem = GameObject.Instantiate(handle.AssetObject as GameObject);
                                objArtItem.name = handle.AssetObject.name;
                            }
                            objArtItem.transform.SetParent(transform);
                            objArtItem.transform.localScale = Vector3.one;

                            Sprite spritePict = null;
                            string pictSpriteName = LocalData.defaultVideoNames[i];
                            if (dictAssetObjs.ContainsKey(pictSpriteName))
                            {
                                spritePict = GameObject.Instantiate(dictAssetObjs[pictSpriteName] as Sprite);
                                spritePict.name = pictSpriteName;
                            }
                            else
                            {
                                AssetHandle handle = YooAssets.LoadAssetAsync<Sprite>(pictSpriteName, 0);
                                yield return handle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictSpriteName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(pictSpriteName, handle.AssetObject);
                                }
                                spritePict = handle.AssetObject as Sprite;
                                spritePict.name = pictSpriteName;
                            }
                            objArtItem.GetComponent<ArtItem>().SetVideoInfo(spritePict, spritePict.name, artType, null, "");
                            artItemsList.Add(objArtItem.GetComponent<ArtItem>());
                            artItemsDict.Add(LocalData.defaultVideoNames[i], objArtItem);
                        }
                    }
                }
                ToolMgr.Ins.GetSpaceFilesData(FileType.Video, GetSpaceFilesDataCallBack);
                break;
            // YouTube entries have no bundled defaults and come only from the server list.
            case ArtType.YoutubeVideo:
                ToolMgr.Ins.GetSpaceFilesData(FileType.YoutubeVideo, GetSpaceFilesDataCallBack);
                break;
            // getAllEooks blocks until the book list and each book's page list have been fetched,
            // so refreshObj is hidden only after those requests finish and the page downloads have
            // started.
            case ArtType.ArtEBook:
                getAllEooks();
                refreshObj.SetActive(false);
                break;
            case ArtType.PhotoBooth:

                // Loads the pages of the book whose id is the selected object's objInWorldId, if
                // that object is a PhotoBooth. Pages already cached on disk reach listTexture
                // before getBookImages returns, because downloadImage adds them without yielding.
                // Pages that need a download arrive later and are applied on a later run.
                string bookId = string.Empty;
                if (LocalData.currSelectedObj != null)
                {
                    ObjectCtrl objCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                    if (objCtrl != null && objCtrl.objInWorldId != null && objCtrl.objectType == ObjectType.PhotoBooth)
                    {
                        bookId = objCtrl.objInWorldId.ToString();
                    }
                }

                if (!string.IsNullOrEmpty(bookId))
                {
                    getBookImages(bookId, true);
                }

                // Textures are applied only if at least one new page was added since the last
                // application, as isNewValueAdded records.
                SkinnedMeshRenderer[] skinnedMeshes = LocalData.currSelectedObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                if (skinnedMeshes != null)
                {
                    if (listTexture.Count > 0 && isNewValueAdded)
                    {
                        // When there are no more textures than meshes, mesh n receives texture n.
                        // With 2 textures and 4 meshes, meshes 2 and 3 read past the end; the
                        // empty catch absorbs that, so those meshes keep their materials.
                        if (listTexture.Count <= skinnedMeshes.Length)
                        {
                            //获取一半的偶书，因为原模型问题，左右页数要平分
                            int tableIndex = 0;
                            foreach (SkinnedMeshRenderer skinnedMesh in skinnedMeshes)
                            {
                                try
                                {
                                    if (listTexture[tableIndex] != null)
                                    {
                                        // The new Standard material holding the page texture goes
                                        // first, ahead of the renderer's current materials. The
                                        // list is then trimmed to at most three before it replaces
                                        // sharedMaterials.
                                        Material mat = new Material(Shader.Find("Standard"));
                                        mat.name = "test1";
                                        mat.mainTexture = listTexture[tableIndex];
                                        List<Material> matList = new List<Material>();

                                        matList.Add(mat);
                                        foreach (var item in skinnedMesh.materials)
                                        {
                                            matList.Add(item);
                                        }
                                        // 如果元素超过3个，则删除后1个元素
                                        matList = CutDownMaterials(matList, 1);
                                        skinnedMesh.sharedMaterials = matList.ToArray();
                                    }
                                }
                                catch
                                {

                                }
                                tableIndex++;
                            }
                        }
                        else
                        {
                            // props is the number of textures per mesh after the remainder is set
                            // aside. For example, 7 textures on 3 meshes gives leftCount 1 and
                            // props 2. Each inner pass replaces the mesh's materials, so the last
                            // pass decides its first slot.
                            int leftCount = listTexture.Count % skinnedMeshes.Length;
                            //每个Mesh承接的内容
                            int props = 0;
                            if (listTexture.Count > skinnedMeshes.Length)
                            {
                                props = (listTexture.Count - leftCount) / skinnedMeshes.Length;
                            }
                            else
                            {
                                props = 1;
                            }
                            //获取一半的偶书，因为原模型问题，左右页数要平分
                            int tableIndex = 0;

                            foreach (SkinnedMeshRenderer skinnedMesh in skinnedMeshes)
                            {
                                try
                                {
                                    for (int i = 1; i <= props; i++)
                                    {
                                        if (listTexture[tableIndex * i] != null)
                                        {
                                            Material mat = new Material(Shader.Find("Standard"));
                                            mat.name = "test" + (tableIndex * i);
                                            mat.mainTexture = listTexture[tableIndex * i];
                                            List<Material> matList = new List<Material>();
                                            matList.Add(mat);

                                            foreach (var item in skinnedMesh.materials)
                                            {
                                                matList.Add(item);
                                            }
                                            // 如果元素超过3个，则删除后1个元素
                                            matList = CutDownMaterials(matList, 1);
                                            skinnedMesh.sharedMaterials = matList.ToArray();
                                        }
                                    }
                                }
                                catch
                                {

                                }
                                tableIndex++;
                            }
                            // The second pass reads index meshes * props + tableIndex, with
                            // tableIndex starting at 1 and stepping by one per mesh. It stops at
                            // the first null texture, and an index past the end throws into the
                            // catch, which moves on to the next mesh.
                            tableIndex = 1;
                            foreach (SkinnedMeshRenderer skinnedMesh in skinnedMeshes)
                            {
                                try
                                {
                                    if (listTexture[skinnedMeshes.Length * props + tableIndex] != null)
                                    {

                                        Material mat = new Material(Shader.Find("Standard"));
                                        mat.name = "test" + skinnedMeshes.Length * props + tableIndex;
                                        mat.mainTexture = listTexture[skinnedMeshes.Length * props + tableIndex];
                                        List<Material> matList = new List<Material>();
                                        matList.Add(mat);

                                        foreach (var item in skinnedMesh.materials)
                                        {
                                            matList.Add(item);
                                        }
                                        // 如果元素超过3个，则删除后1个元素
                                        matList = CutDownMaterials(matList, 1);
                                        skinnedMesh.sharedMaterials = matList.ToArray();
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                catch
                                {

                                }

                                tableIndex++;
                            }
                        }

                        isNewValueAdded = false;
                        // The stored value drops the trailing "|" that downloadImage appends after
                        // each guid, so "a|b|" becomes "a|b". isNewValueAdded being true means at
                        // least one guid was appended.
                        string trimmedAllUrl = photoAllUrl.Substring(0, photoAllUrl.Length - 1);
                        LocalData.currSelectedObj.GetComponent<ObjectCtrl>().allUrl = trimmedAllUrl;
                        Debugger.Log("photoAllUrl:" + trimmedAllUrl);
                    }
                }

                refreshObj.SetActive(false);
                break;
            case ArtType.ArtNFTPict:
                break;
            case ArtType.AddYoutubeVideo:
                break;
        }
    }

    /// <summary>
    /// 证书校验回调函数，仅在没有证书错误时通过
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }
    /// <summary>
    /// Drops materials from the end until three or fewer remain. With the callers' rcount of 1,
    /// only the count check ends the recursion: 5 materials become 3 after two removals.
    /// </summary>
    List<Material> CutDownMaterials(List<Material> materials, int rcount)
    {
        if (materials.Count <= 3 || rcount >= 3)
            return materials;
        materials.RemoveAt(materials.Count - 1);
        return CutDownMaterials(materials, rcount++);
    }

    /// <summary>
    /// The server list goes straight to DownloadSpaceFiles with thumbnails requested.
    /// </summary>
    void GetSpaceFilesDataCallBack(SpaceFiles spaceFiles)
    {
        Debugger.Log("Get space file success");
        Debugger.Log("Count" + spaceFiles.data.Count);
        ServerSpaceDataRequester serverSpaceDataRequester = new ServerSpaceDataRequester();
        DownloadSpaceFiles(spaceFiles, true);
    }
    /// <param name="isDownloadThumbnailFile">是否为下载文件缩略图</param>
    public void DownloadSpaceFiles(SpaceFiles spaceFiles, bool isDownloadThumbnailFile)
    {

        if (spaceFiles.data.Count > 0)
        {
            Debugger.Log("totalDownloadFilesCount====spaceFiles.data" + spaceFiles.data);

            List<FileData> fileDatas = spaceFiles.data;
            // Only files not yet in artItemsDict count toward the total, because skipped files
            // never increment currDownloadFilesCount.
            totalDownloadFilesCount = 0;
            foreach (FileData fd in fileDatas)
            {
                if (!artItemsDict.ContainsKey(fd.id))
                {
                    totalDownloadFilesCount++;
                }
            }
            Debugger.Log("totalDownloadFilesCount====" + totalDownloadFilesCount);

            currDownloadFilesCount = 0;
            for (int i = 0; i < fileDatas.Count; i++)
            {
                if (!artItemsDict.ContainsKey(fileDatas[i].id))
                {
                    FileType fileType = FileType.None;
                    // Thumbnails are cached per user name, one PNG per type, user id and file id.
                    // A fileType string other than the three handled leaves FileType.None and an
                    // empty path, so that file always goes to the download call.
                    string uploadedThumbnailPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                    if (!Directory.Exists(uploadedThumbnailPath))
                    {
                        Directory.CreateDirectory(uploadedThumbnailPath);
                    }
                    string uploadedThumbnailFullNameLoc = "";
                    switch (fileDatas[i].fileType)
                    {
                        case "Picture":
                            fileType = FileType.Picture;
                            uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + fileDatas[i].id + ".png";
                            break;
                        case "Video":
                            fileType = FileType.Video;
                            uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + fileDatas[i].id + ".png";
                            break;
                        case "YoutubeVideo":
                            fileType = FileType.YoutubeVideo;
                            uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + fileDatas[i].id + ".png";
                            break;
                    }

                    if (isDownloadThumbnailFile)
                    {
                        // A product entry with the same id supplies the unit price, which is
                        // copied onto the FileData before the item is created.
                        if (Constant.productDict.ContainsKey(fileDatas[i].id))
                        {
                            SpaceProduct model = Constant.productDict[fileDatas[i].id];
                            fileDatas[i].unitPrice = model.unitPrice.ToString();
                            Debugger.Log("DownloadSpaceFiles isDownloadThumbnailFile model.amountDollar.ToString():" + model.unitPrice.ToString());
                            Debugger.Log("DownloadSpaceFiles  spaceFiles.data[i]===productPrice===" + spaceFiles.data[i].unitPrice);
                        }


                        // A cached thumbnail is decoded without any network access; LoadImage
                        // replaces the 100 x 100 placeholder size with the image's own. Otherwise
                        // ToolMgr downloads the thumbnail and DownloadSpaceThumbnailCallBack
                        // continues along the same path.
                        if (File.Exists(uploadedThumbnailFullNameLoc))
                        {
                            byte[] bytes = File.ReadAllBytes(uploadedThumbnailFullNameLoc);
                            Texture2D texture2D = new Texture2D(100, 100);
                            texture2D.LoadImage(bytes);
                            CreateUIArtItem(fileType, fileDatas[i], fileDatas[i].id, texture2D);
                        }
                        else
                        {
                            //categoryname_user id_file id.ext
                            ToolMgr.Ins.DownloadSpaceFile(fileType, fileDatas[i], fileDatas[i].id, isDownloadThumbnailFile, DownloadSpaceThumbnailCallBack);
                        }
                    }
                }
            }

        }

        // When the list is empty or every file is already shown, no IECreateUIArtItem will count
        // up to the total, so the toggles are re-enabled here.
        if (spaceFiles.data.Count == 0 || totalDownloadFilesCount == 0)
        {
            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().SetTogglesState(true);
            }
        }

        // refreshObj is hidden as soon as the downloads are requested, not when they complete.
        refreshObj.SetActive(false);
    }

    //下载图片回调
    void DownloadSpaceThumbnailCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytes);
        CreateUIArtItem(fileType, fileData, id, texture2D);
    }

    //创建图像操作,Sprite转换
    public void CreateUIArtItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
 
        Debugger.Log("111111111111111");
        if (!artItemsDict.ContainsKey(id))
        {
            StartCoroutine(IECreateUIArtItem(fileType, fileData, id, texture2D));
        }
    }
    IEnumerator IECreateUIArtItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        // Builds one server item: a prefab clone, a sprite, and a setter and label chosen by file
        // type.
        yield return new WaitForSeconds(0.01f);
        GameObject objArtItem = null;
        string pictAssetName = "ArtItem";
        Dictionary<string, UnityEngine.Object> dictAssetObjs = AssetMgr.Ins.assetObjsDict;
        if (dictAssetObjs.ContainsKey(pictAssetName))
        {
            objArtItem = GameObject.Instantiate(dictAssetObjs[pictAssetName] as GameObject);
            objArtItem.name = pictAssetName;
        }
        else
        {

            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName, 0);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictAssetName, handle.AssetObject);
            }
            objArtItem = GameObject.Instantiate(handle.AssetObject as GameObject);
            objArtItem.name = handle.AssetObject.name;
        }
        objArtItem.transform.parent = transform;
        objArtItem.transform.localScale = Vector3.one;
        // The sprite covers the whole decoded texture with a centred pivot, so its size follows
        // the image rather than the placeholder.
        Sprite pictSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        //根绝文件类型判断显示文件名

        string strPictureName = "";
        string uploadedThumbnailPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(uploadedThumbnailPath))
        {
            Directory.CreateDirectory(uploadedThumbnailPath);
        }
        ArtType artType = ArtType.None;
        string uploadedThumbnailFullNameLoc = "";

        // Pictures and videos are labelled "Picture-<id>" or "Video-<id>", while YouTube items
        // receive no label from here. Each type also picks the cached thumbnail name that
        // DownloadSpaceFiles looks for.
        switch (fileType)
        {
            case FileType.Picture:
                strPictureName = "Picture";
                artType = ArtType.Painting;
                strPictureName = strPictureName + "-" + id;
                Debugger.Log("IECreateUIArtItem FileType.Picture !fileData.productPrice:" + fileData.unitPrice);
                Debugger.Log("ArtType.Painting fileData.fileName:=====" + fileData.fileName);
                Debugger.Log("ArtType.Painting fileData.Name:=====" + fileData.name);
                objArtItem.GetComponent<ArtItem>().SetArtInfo(pictSprite, strPictureName, artType, fileData, id);
                uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + id + ".png";
                break;
            case FileType.Video:
                strPictureName = "Video";
                artType = ArtType.Video;
                Debugger.Log("IECreateUIArtItem FileType.Video !fileData.Video:");
                strPictureName = strPictureName + "-" + id;
                Debugger.Log("ArtType.Video fileData.fileName:=====" + fileData.fileName);
                Debugger.Log("ArtType.Video fileData.Name:=====" + fileData.name);
                objArtItem.GetComponent<ArtItem>().SetVideoInfo(pictSprite, strPictureName, artType, fileData, id);
                uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + id + ".png";
                break;
            case FileType.YoutubeVideo:
                strPictureName = "YoutubeVideo";
                artType = ArtType.YoutubeVideo;
                objArtItem.GetComponent<ArtItem>().SetYoutubeVideoInfo(pictSprite, artType, fileData, id);
                uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" + id + ".png";
                break;
        }
        // The PNG is written only when absent, so the next DownloadSpaceFiles run for this id
        // reads it from disk instead of downloading it.
        if (!File.Exists(uploadedThumbnailFullNameLoc))
        {
            File.WriteAllBytes(uploadedThumbnailFullNameLoc, texture2D.EncodeToPNG());
        }


        // The count rises only after the item is built, so the toggles return once the batch's
        // last pending thumbnail has become an item; the id is registered last.
        artItemsList.Add(objArtItem.GetComponent<ArtItem>());
        currDownloadFilesCount++;
        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            Debugger.Log("currDownloadFilesCount====" + currDownloadFilesCount);
            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>()!=null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().SetTogglesState(true);
            }
        }
        artItemsDict.Add(id, objArtItem);
    }

    public void CreateUIArtNFTPictItems(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        StartCoroutine(IEGetHttpArtNFTImg(calriNiaNFTCollection));
    }

    /// <summary>
    /// NFT images are fetched one at a time, and each request is awaited before the next starts. A
    /// failed request is logged and that NFT is skipped. refreshObj is hidden only after the whole
    /// loop, and NFTs whose name is already a key are not requested.
    /// </summary>
    IEnumerator IEGetHttpArtNFTImg(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        for (int i = 0; i < calriNiaNFTCollection.nfts.Count; i++)
        {
            if (!artItemsDict.ContainsKey(calriNiaNFTCollection.nfts[i].name))
            {
                Debugger.Log(i.ToString() + "         image_url============" + calriNiaNFTCollection.nfts[i].image_url);
                Debugger.Log(i.ToString() + "         OpenSeaNFTBuyUrl============" + calriNiaNFTCollection.nfts[i].OpenSeaNFTBuyUrl);
                string uriPictNFTFile = calriNiaNFTCollection.nfts[i].image_url;
                using (var www = UnityWebRequest.Get(uriPictNFTFile))
                {
                    // Certificate checks go through WebRequestCertHandle, and the X-Calrinia-Auth
                    // header comes from CommonFunction.RSAEncrypt applied to the NetData key
                    // values. The same headers are sent on e-book page downloads.
                    www.certificateHandler = new WebRequestCertHandle();

                    // These Access-Control-* values are sent as request headers.
                    www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                    www.SetRequestHeader("Access-Control-Max-Age", "3600");
                    www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                    www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                    www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                    www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                    www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                    yield return www.SendWebRequest();
                    try
                    {
                        if (www.result != UnityWebRequest.Result.Success)
                        {
                            Debugger.Log(www.error);
                        }
                        else
                        {
                            byte[] bytesImg = www.downloadHandler.data;
                            // Decoding and item creation run in a separate coroutine, which may
                            // wait for the prefab load while this loop goes on to the next
                            // request.
                            StartCoroutine(IECreateUIArtNFTPictItem(bytesImg, calriNiaNFTCollection.nfts[i]));

                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.LogException(ex);
                    }
                }
            }
        }
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Decodes the image into a sprite and clones the ArtItem prefab as the other paths do. It
    /// passes the image URL and the OpenSeaNFTBuyUrl value to SetArtNFTPictInfo and keys the item
    /// by NFT name.
    /// </summary>
    IEnumerator IECreateUIArtNFTPictItem(byte[] bytesImg, CalriNiaNFT calriNiaNFT)
    {
        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytesImg);
        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        string artItemName = "ArtItem";
        GameObject objArtItem = null;
        Dictionary<string, UnityEngine.Object> dictAssetObjs = AssetMgr.Ins.assetObjsDict;
        if (dictAssetObjs.ContainsKey(artItemName))
        {
            objArtItem = GameObject.Instantiate(dictAssetObjs[artItemName] as GameObject);
            objArtItem.name = artItemName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(artItemName, 0);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artItemName))
            {
                AssetMgr.Ins.assetObjsDict.Add(artItemName, handle.AssetObject);
            }
            objArtItem = GameObject.Instantiate(handle.AssetObject as GameObject);
            objArtItem.name = handle.AssetObject.name;
        }
        objArtItem.transform.SetParent(this.transform);
        objArtItem.transform.localScale=Vector3.one;
        objArtItem.GetComponent<ArtItem>().SetArtNFTPictInfo(sprite, calriNiaNFT.name, ArtType.ArtNFTPict, calriNiaNFT.image_url, calriNiaNFT.OpenSeaNFTBuyUrl, "");
        artItemsDict.Add(calriNiaNFT.name, objArtItem);

    }

    /// <summary>
    /// Works like CreateUIArtItem: the key is the page guid and is added only when the coroutine
    /// finishes.
    /// </summary>
    public void CreateEBookUIObjectItem(FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log(" CreateEBookUIObjectItem ObjectItem  !");
        if (!artItemsDict.ContainsKey(id))
        {
            StartCoroutine(IECreateEBookUIObjectItem(fileData, id, texture2D));
        }
    }
    /// <summary>
    /// E-book items are keyed by id in artItemsDict, so repeated loads list each book once. The
    /// item is labelled with fileData.fileName, which is the first page's name.
    /// </summary>
    IEnumerator IECreateEBookUIObjectItem(FileData fileData, string id, Texture2D texture2D)
    {
        yield return new WaitForSeconds(0.01f);
        GameObject objArtItem = null;
        string pictAssetName = "ArtItem";
        Dictionary<string, UnityEngine.Object> dictAssetObjs = AssetMgr.Ins.assetObjsDict;
        if (dictAssetObjs.ContainsKey(pictAssetName))
        {
            objArtItem = GameObject.Instantiate(dictAssetObjs[pictAssetName] as GameObject);
            objArtItem.name = pictAssetName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName, 0);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictAssetName, handle.AssetObject);
            }
            objArtItem = GameObject.Instantiate(handle.AssetObject as GameObject);
            objArtItem.name = handle.AssetObject.name;
        }
        objArtItem.transform.parent = transform;
        objArtItem.transform.localScale = Vector3.one;
        Sprite pictSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        //根绝文件类型判断显示文件名
        string uploadedThumbnailPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(uploadedThumbnailPath))
        {
            Directory.CreateDirectory(uploadedThumbnailPath);
        }
        ArtType artType = ArtType.None;
        string strPictureName = "Picture";
        artType = ArtType.ArtEBook;
        strPictureName = strPictureName + "-" + id;
        Debugger.Log("IECreateUIArtItem FileType.Picture !fileData.productPrice:" + fileData.unitPrice);
        objArtItem.GetComponent<ArtItem>().SetArtInfo(pictSprite, fileData.fileName, artType, fileData, id);
        string uploadedThumbnailFullNameLoc = uploadedThumbnailPath + "/ArtEBook_" + GameStart.CurrentUserId + "_" + id + ".png";
        artItemsDict.Add(id, objArtItem);
    }

    /// <summary>
    /// Fetches the book list on the calling thread, so the frame blocks until the server answers.
    /// It also sets ServicePointManager's protocol and certificate callback, which affect every
    /// HttpWebRequest in the process. Each "data" entry with a non-empty guid goes to getBookImages
    /// in list mode, which downloads only the book's first page.
    /// </summary>
    void getAllEooks()
    {
        try
        {

            string apiURL = EBookListUrl + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
            Debugger.Log("getAllEooks  serverUrl :" + EBookListUrl + "?userId=" + GameStart.CurrentUserId);

            string httpResult = "";
            try
            {
                string url = apiURL;            
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; //使用TLS1.2
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);        //验证服务器证书回调自动验证
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    string encoding = response.ContentEncoding;
                    // An empty or missing Content-Encoding header falls back to UTF-8 for decoding
                    // the body.
                    if (encoding == null || encoding.Length < 1)
                    {
                        encoding = "UTF-8"; //默认编码
                    }

                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
                    {
                        httpResult = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                // If the request fails, httpResult stays empty; JObject.Parse then throws and the
                // outer catch logs it, so the run ends with no e-book items.
                Debugger.Log(" getBookImages error:ex!" + ex.ToString());
            }
            Debugger.Log(" getAllEooks requestJosn:" + httpResult);
            var responseNode = JObject.Parse(httpResult);
            string data = responseNode.GetValue("data").ToString();
            Debugger.Log(" getAllEBooks data:" + data);
            JArray bookInfoArray = JArray.Parse(data);
            if (bookInfoArray.Count > 0)
            {
                foreach (JToken jt in bookInfoArray)
                {
                    Debugger.Log("getAllEooks Ebook: " + jt);
                    JObject bookInfoJB = (JObject)jt;
                    // A missing "guid" property makes GetValue return null and ToString throw; the
                    // outer catch then ends the whole loop.
                    string bookId = bookInfoJB.GetValue("guid").ToString();
                    Debugger.Log("getAllEooks guid: " + bookId);

                    //call api
                    if (!string.IsNullOrEmpty(bookId))
                    {
                        getBookImages(bookId, false);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("getAllEooks  error ! error:" + ex);
        }
    }

    /// <summary>
    /// Loads one page image, preferring the PNG cached under UploadedPictures for this user and
    /// guid, and otherwise downloads it and writes that cache. A failed download leaves the blank
    /// 100 x 100 texture, which still becomes an item.
    /// </summary>
    IEnumerator downloadImage(string guid, string ebookName, string allFileFull)
    {
        Texture2D texture2D = new Texture2D(100, 100);
        string eBookImgPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(eBookImgPath))
        {
            Directory.CreateDirectory(eBookImgPath);
        }

        ////本地已存在图片
        string strIsHaveEBookFullName = eBookImgPath + "/EBook_" + GameStart.CurrentUserId + "_" + guid + ".png";
        if (File.Exists(strIsHaveEBookFullName))
        {
            byte[] bytes = File.ReadAllBytes(strIsHaveEBookFullName);
            Texture2D t2d = new Texture2D(100, 100);
            t2d.LoadImage(bytes);
            texture2D = t2d;
        }
        else
        {
            string uriEBookFile = EBookDownloadUrl + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" + guid;

            // The logged URL leaves out the session id that the real request carries.
            Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + EBookDownloadUrl + "?userId=" + GameStart.CurrentUserId + "&pageUuid=" + guid + "++++++++++++++</color>");
            using (var www = UnityWebRequest.Get(uriEBookFile))
            {
                www.certificateHandler = new WebRequestCertHandle();

                www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                www.SetRequestHeader("Access-Control-Max-Age", "3600");
                www.SetRequestHeader("Access-Control-Allow-Origin", "*");
                www.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                www.SetRequestHeader("Access-Control-Expose-Headers", "*");
                www.SetRequestHeader("content-type", "application/json");
                www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                // Turning off useHttpContinue sends the request without first waiting for a
                // 100-Continue reply.
                www.useHttpContinue = false;
                yield return www.SendWebRequest();
                try
                {
                    
                    if (www.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(www.error);
                    }
                    else
                    {
                        byte[] bytes = www.downloadHandler.data;
                        Texture2D t2d = new Texture2D(100, 100);
                        t2d.LoadImage(bytes);
                        texture2D = t2d;
                        //存储上传图片
                        string uploadedThumbnailFullNameLoc = eBookImgPath + "/EBook_" + GameStart.CurrentUserId + "_" + guid + ".png";
                        if (!File.Exists(uploadedThumbnailFullNameLoc))
                        {
                            File.WriteAllBytes(uploadedThumbnailFullNameLoc, t2d.EncodeToPNG());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debugger.LogException(ex);
                }
            }
        }
        // Naming the texture after the guid is what lets listTexture reject repeated pages.
        texture2D.name = guid;

        // A page is queued for the model only while a photo booth is selected. A guid already in
        // listTexture is not added again, so repeats leave isNewValueAdded and photoAllUrl
        // unchanged.
        ObjectCtrl objCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
        if (objCtrl != null && objCtrl.objectType == ObjectType.PhotoBooth)
        {
            if (!listTexture.Exists(te => te.name == guid))
            {
                isNewValueAdded = true;
                listTexture.Add(texture2D);
                photoAllUrl += guid + "|";
            }
        }

        // In list mode url holds all the book's page guids, e.g. "p1|p2|p3". In photo-booth mode
        // it holds the guids up to and including this page, each followed by "|".
        FileData fileData = new FileData();
        fileData.url = allFileFull;
        fileData.id = guid;
        fileData.fileType = "EBook";
        fileData.fileName = ebookName;

        CreateEBookUIObjectItem(fileData, fileData.id, texture2D);

    }

    /// <summary>
    /// Fetches a book's page entries on the calling thread with the same request setup as
    /// getAllEooks. Each entry supplies a pageUuid, and the first also supplies pageName, which
    /// names every page of the book.
    /// </summary>
    void getBookImages(string guid, bool isPhotoBooth)
    {
        try
        {

            string apiURL = EBookInfoUrl + "?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&guid=" + guid;
            Debugger.Log("getBookImages  serverUrl :" + EBookInfoUrl + "?userId=" + GameStart.CurrentUserId + "&guid=" + guid);

            string httpResult = "";
            try
            {
                string url = apiURL;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; //使用TLS1.2
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);        //验证服务器证书回调自动验证
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    string encoding = response.ContentEncoding;
                    if (encoding == null || encoding.Length < 1)
                    {
                        encoding = "UTF-8"; //默认编码
                    }

                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
                    {
                        httpResult = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Log(" getBookImages error:ex!" + ex.ToString());
            }
            Debugger.Log(" getBookImages requestJosn:" + httpResult);
            var responseNode = JObject.Parse(httpResult);
            string data = responseNode.GetValue("data").ToString();
            Debugger.Log(" getBookImages data:" + data);
            JArray bookInfoArray = JArray.Parse(data);
            if (bookInfoArray.Count > 0)
            {
                string allPicFull = "";
                string firstguid = "";
                string firstName = "";
                bool isFirst = true;
                // For pages p1, p2 and p3, allPicFull grows to "p1|p2|p3|" and is trimmed to
                // "p1|p2|p3". In photo-booth mode each page downloads as it is read, with the
                // string so far ("p1|", then "p1|p2|"); in list mode only p1 downloads, with the
                // trimmed string.
                foreach (JToken jt in bookInfoArray)
                {
                    Debugger.Log("getBookImages Ebook: " + jt);
                    JObject bookInfoJB = (JObject)jt;
                    string pageUuid = bookInfoJB.GetValue("pageUuid").ToString();
                    Debugger.Log("getBookImages guid: " + guid);
                    allPicFull += pageUuid + "|";
                    if (isFirst)
                    {
                        isFirst = false;
                        firstguid = pageUuid;
                        firstName = bookInfoJB.GetValue("pageName").ToString();
                    }
                    if (isPhotoBooth)
                    {
                        StartCoroutine(downloadImage(pageUuid, firstName, allPicFull));
                    }

                }
                // Reached only for a non-empty array, so there is always a trailing "|" to drop.
                allPicFull = allPicFull.Substring(0, allPicFull.Length - 1);
                //call api

                if (!isPhotoBooth)
                {
                    StartCoroutine(downloadImage(firstguid, firstName, allPicFull));
                }
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("appAfterPay  error ! error:" + ex);
        }
    }
}
