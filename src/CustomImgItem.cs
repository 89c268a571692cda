/*
 * Drives one entry in a custom-picture list: clicking it can start a picture upload, and dragging
 * it spawns a picture object into the space the user has entered, positioned by a raycast.
 * Dragging loads a prefab asynchronously and sizes its sprite and box collider so the longer side
 * is 2 units. It also stores the item's metadata on the object through ObjectCtrl. A picture not
 * cached on disk is downloaded, cached as PNG and applied later. The drag handlers and the load
 * callback share isDragging and customImgObj, so a drag that ends before loading finishes is still
 * placed. A successful delete removes the cached picture and thumbnail files and destroys the
 * item.
 */
using MS;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 自定义图片Item
/// </summary>
public class CustomImgItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region 属性

    /// <summary>
    /// 自定义图片
    /// </summary>
    public Image customImgIcon;
    /// <summary>
    /// 自定义图片按钮
    /// </summary>
    Button btnObject;
    /// <summary>
    /// 删除按钮
    /// </summary>
    public Button btnDelete;
    /// <summary>
    /// 自定义图片名称
    /// </summary>
    public Text txtCustomImgName;
    /// <summary>
    /// 对象类别
    /// </summary>
    public ObjectType objectType;
    /// <summary>
    /// 自定义照片对象
    /// </summary>
    GameObject customImgObj;
    /// <summary>
    /// Whether a drag that started a load is still in progress
    /// </summary>
    bool isDragging;
    /// <summary>
    /// 自定义图片最大长度
    /// </summary>
    float maxLength = 120;
    /// <summary>
    /// 文件ID
    /// </summary>
    public string fileId;
    /// <summary>
    /// 文件信息
    /// </summary>
    public FileData fileData = new FileData();
    /// <summary>
    /// 空间大厅图片URL
    /// </summary>
    public string imgURL = "";
    /// <summary>
    /// openSea
    /// </summary>
    public string openSeaURL = "";
    /// <summary>
    /// 介绍
    /// </summary>
    public string descrip;
    /// <summary>
    /// 超链接
    /// </summary>
    public string url;
    /// <summary>
    /// 搜索关键词
    /// </summary>
    public string seo;
    /// <summary>
    /// 产品价格
    /// </summary>
    public string productPrice;

    #endregion



    #region Unity回调

    /// <summary>
    /// Wires both buttons once. The icon click reads objectType at click time, so a later
    /// SetCustomImgInfo call still changes what a click does.
    /// </summary>
    void Awake()
    {
        btnObject = customImgIcon.GetComponent<Button>();
        btnObject.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Only the AddPicture entry reacts; clicking an existing picture entry does nothing
            // here.
            switch (objectType)
            {
                case ObjectType.CustomImg:
                    break;
                case ObjectType.AddPicture:
                    SingletonMono<UIMgr>.Ins.Close(global::UIType.UIAnimTip2D);
                    SingletonMono<UIMgr>.Ins.Open2DUI(global::UIType.UIOperateWaitHint, "Uploading, please wait......".ToString());
                    // The upload type is written to shared LocalData before the coroutine starts,
                    // so it is already set when the upload call runs.
                    LocalData.uploadFileInfo.uploadFileType = UploadFileType.CustomImg;
                    // The upload goes through a coroutine so that it runs 0.3 seconds after the
                    // click rather than inside the click handler.
                    StartCoroutine(IEDelayUploadFile());
                    break;
                default:
                    break;
            }
        });

        // Awake tolerates an unassigned delete button. The delete request sends whatever fileId
        // holds at click time.
        if (btnDelete!=null)
        {
            btnDelete.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                ToolMgr.Ins.DeleteSpaceFile(fileId, DeleteSpaceFileCallBack, DeleteSpaceFileErrorCallBack);
            });
        }

    }



    #endregion



    #region  业务

    /// <summary>
    /// Runs when the server delete fails; the item and its cached files stay as they were.
    /// </summary>
    private void DeleteSpaceFileErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(global::UIType.UIAnimTip2D, "Failed to delete the file, please try again".ToString());
    }

    IEnumerator IEDelayUploadFile()
    {
        yield return new WaitForSeconds(0.3f);
        ToolMgr.Ins.UploadCustomImg(FileType.Picture, UploadCustomImgCallBack, UploadCustomImgDataCallBack);
    }

    /// <summary>
    /// Receives the file-dialog result passed to UploadCustomImg, but does nothing with it.
    /// </summary>
    private void UploadCustomImgDataCallBack(OpenFileName ofn, FileType fileType)
    {
    }

    /// <summary>
    /// Adds a new list entry for the uploaded picture only when the UIAddCustomImg window exists,
    /// is active and its content panel is active; otherwise the result is dropped.
    /// </summary>
    void UploadCustomImgCallBack(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log("Upload " + fileType + " success");
        if (SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>() != null && SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf && SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>().uICustomImgContent.gameObject.activeSelf)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>().uICustomImgContent.CreateUICustomImgItem(fileType, fileData, id, texture2D);
        }
    }

    /// <summary>
    /// 删除空间文件回调
    /// </summary>
    private void DeleteSpaceFileCallBack()
    {
        // The cache layout is shared with the drag and download code: the temp path, then
        // UploadedPictures, the username, then Picture_ plus the user id and fileId as a PNG.
        // Thumbnails go in a parallel UploadedThumbnails folder.
        string uploadPictureUserPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(uploadPictureUserPath))
        {
            Directory.CreateDirectory(uploadPictureUserPath);
        }

        string uploadThumbnailUserPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(uploadThumbnailUserPath))
        {
            Directory.CreateDirectory(uploadThumbnailUserPath);
        }

        string uploadPicturePath = uploadPictureUserPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
        string uploadThumbnailPath = uploadThumbnailUserPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + fileId + ".png";

        // Each cached file is deleted only if present, so a picture that was never cached locally
        // still leads to the item being destroyed.
        if (File.Exists(uploadPicturePath))
        {
            File.Delete(uploadPicturePath);
        }

        if (File.Exists(uploadThumbnailPath))
        {
            File.Delete(uploadThumbnailPath);
        }

        // The list entry is removed only from the success callback, after the cache cleanup.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 设置自定义图片信息
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="objectName"></param>
    /// <param name="objectType"></param>
    public void SetCustomImgInfo(Sprite sprite, string objectName, ObjectType objectType, FileData fileData = null, string id = null)
    {
        // SetNativeSize first applies the sprite's pixel size. The RectTransform is then
        // overwritten with the pair SetRelativeLength returns for maxLength (120), read as width
        // and then height.
        customImgIcon.sprite = sprite;
        customImgIcon.SetNativeSize();
        Texture tempTexture = customImgIcon.sprite.texture;
        int[] size = ToolMgr.Ins.SetRelativeLength(maxLength, tempTexture);
        customImgIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        txtCustomImgName.text = objectName;
        this.objectType = objectType;
        fileId = id;
        // A null fileData keeps the previous fileData and text fields, so such a call updates only
        // the icon, name, type and id.
        if (fileData != null)
        {
            this.fileData = fileData;
            descrip = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
            productPrice = fileData.unitPrice;
        }
        // Only items with a server id can be deleted, so the delete button is hidden when the id
        // is null or empty.
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }

    #endregion



    #region 拖拽

    /// <summary>
    /// Does nothing for the AddPicture entry or when no space is entered. Clearing customImgObj
    /// drops the reference to any object placed by an earlier drag, so this drag's events cannot
    /// move it; the new object is assigned later in LoadObjectCompleteCallBack.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (objectType == ObjectType.AddPicture)
        {
            return;
        }

        if (LocalData.currEnterSpaceObj == null)
        {
            return;
        }

        string assetName = "CustomImgPrefab";

        customImgObj = null;
        isDragging = true;
        AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadObjectCompleteCallBack);
    }

    private void LoadObjectCompleteCallBack(Object assetObj)
    {
        // Loading finishes asynchronously, so OnDrag does nothing until this assignment has run,
        // and a drag that already ended is finished at the end of this method.
        customImgObj = Instantiate(assetObj as GameObject);
        customImgObj.name = assetObj.name;

        SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();

        // The object is parented under the space's custom-image root without keeping its world
        // position. OnDrag later sets its world position from the raycast.
        customImgObj.transform.SetParent(spaceTemplate.customImgRootObj.transform, false);

        // The list icon is shown at once on the first child as a placeholder, and the branches
        // below replace it.
        customImgObj.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = customImgIcon.sprite;
        string uploadPictureUserPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(uploadPictureUserPath))
        {
            Directory.CreateDirectory(uploadPictureUserPath);
        }
        // Three cases follow. With no fileId, the list icon is used directly. A cached PNG is
        // loaded synchronously. Otherwise the file is downloaded, and the sizing happens in
        // DownloadSpacePictFileCallBack.
        if (!string.IsNullOrEmpty(fileId))
        {
            string uploadPicturePath = uploadPictureUserPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
            if (File.Exists(uploadPicturePath))
            {
                byte[] bytes = File.ReadAllBytes(uploadPicturePath);
                // The 100x100 size is only initial, because LoadImage resizes the texture to the
                // PNG's dimensions.
                Texture2D texture2D = new Texture2D(100, 100);
                texture2D.LoadImage(bytes);
                Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                GameObject spriteObject = customImgObj.transform.GetChild(0).gameObject;
                SpriteRenderer spriteRenderer = spriteObject.GetComponent<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                float width = spriteRenderer.bounds.size.x; //获取宽度
                float height = spriteRenderer.bounds.size.y; //获取高度
                float modelWidth = 0;
                float modelHeight = 0;
                float modelScale = 0;
                // Scales the sprite so its longer side becomes 2 units and the other side keeps
                // the aspect ratio. For example, bounds of 4 x 2 give a scale of 0.5, modelWidth 2
                // and modelHeight 1. A square meets both conditions, and both branches give the
                // same result.
                if (width >= height)
                {
                    modelWidth = 2;
                    modelScale = modelWidth / width;
                    modelHeight = height * modelWidth / width;
                }
                if (height >= width)
                {
                    modelHeight = 2;
                    modelScale = modelHeight / height;
                    modelWidth = width * modelHeight / height;
                }
                spriteObject.transform.localScale = Vector3.one * modelScale;
                // Raising the sprite by half its height puts its bottom edge at the object's
                // origin, since the sprite pivot is centred; the collider is centred the same way.
                spriteObject.transform.localPosition = Vector3.up * modelHeight / 2;
                customImgObj.GetComponent<BoxCollider>().size = new Vector3(modelWidth, modelHeight, 0.01f);
                customImgObj.GetComponent<BoxCollider>().center = Vector3.up * modelHeight / 2;
                // The collider stays a trigger while dragging, and OnEndDrag makes it solid.
                customImgObj.GetComponent<BoxCollider>().isTrigger = true;
                // Stores the entered space's id and this item's metadata on the spawned object's
                // ObjectCtrl.
                customImgObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>().newSpaceData.spaceId, fileId, txtCustomImgName.text, descrip, url, seo, objectType, productPrice);
            }
            else
            {
                // This download is asynchronous. Until its callback runs, the object shows the
                // list icon with unsized collider.
                ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpacePictFileCallBack);
            }
        }
        else
        {
            // With no fileId, the list icon itself is used and sized with the same 2-unit rule.
            GameObject spriteObject = customImgObj.transform.GetChild(0).gameObject;
            SpriteRenderer spriteRenderer = spriteObject.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = customImgIcon.sprite;
            float width = spriteRenderer.bounds.size.x;
            float height = spriteRenderer.bounds.size.y;
            float modelWidth = 0;
            float modelHeight = 0;
            float modelScale = 0;
            if (width >= height)
            {
                modelWidth = 2;
                modelScale = modelWidth / width;
                modelHeight = height * modelWidth / width;
            }
            if (height >= width)
            {
                modelHeight = 2;
                modelScale = modelHeight / height;
                modelWidth = width * modelHeight / height;
            }
            spriteObject.transform.localScale = Vector3.one * modelScale;
            spriteObject.transform.localPosition = Vector3.up * modelHeight / 2;
            customImgObj.GetComponent<BoxCollider>().size = new Vector3(modelWidth, modelHeight, 0.01f);
            customImgObj.GetComponent<BoxCollider>().center = Vector3.up * modelHeight / 2;
            customImgObj.GetComponent<BoxCollider>().isTrigger = true;
            customImgObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>().newSpaceData.spaceId, fileId, txtCustomImgName.text, descrip, url, seo, objectType, productPrice);
        }

        // If the drag already ended during loading, OnEndDrag returned early because customImgObj
        // was still null. Calling both handlers here moves the object to the current mouse ray hit
        // and finishes it. Passing null works because neither handler reads eventData.
        if (!isDragging)
        {
            OnDrag(null);
            OnEndDrag(null);
        }
    }

    /// <summary>
    /// 下载空间图片文件回调
    /// </summary>
    /// <param name="fileType"></param>
    /// <param name="fileData"></param>
    /// <param name="id"></param>
    /// <param name="bytes"></param>
    private void DownloadSpacePictFileCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        // Returns when no spawned object is held, for example after a new drag cleared the field.
        if (customImgObj == null)
        {
            return;
        }

        // Copies the decoded image through a temporary RenderTexture into a second texture that is
        // then PNG-encoded for the cache. The previously active RenderTexture is restored and the
        // temporary one released.
        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytes);
        RenderTexture temporary = RenderTexture.GetTemporary(texture2D.width, texture2D.height);
        temporary.filterMode = FilterMode.Point;
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = temporary;
        Graphics.Blit(texture2D, temporary);
        Texture2D texture2D2 = new Texture2D(texture2D.width, texture2D.height);
        texture2D2.ReadPixels(new Rect(0, 0, texture2D.width, texture2D.height), 0, 0);
        texture2D2.Apply();
        RenderTexture.active = previousActive;
        RenderTexture.ReleaseTemporary(temporary);
        string uploadPictureUserPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        string uploadPicturePath = uploadPictureUserPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
        if (!Directory.Exists(uploadPictureUserPath))
        {
            Directory.CreateDirectory(uploadPictureUserPath);
        }
        // An existing cached file is never overwritten, and the copy texture is destroyed either
        // way.
        if (!File.Exists(uploadPicturePath))
        {
            File.WriteAllBytes(uploadPicturePath, texture2D2.EncodeToPNG());
        }
        Destroy(texture2D2);

        GameObject spriteObject = customImgObj.transform.GetChild(0).gameObject;
        // The sprite is built from the decoded texture and sized with the same 2-unit rule as the
        // cached branch.
        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        SpriteRenderer spriteRenderer = spriteObject.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        float width = spriteRenderer.bounds.size.x; //获取宽度
        float height = spriteRenderer.bounds.size.y; //获取高度
        float modelWidth = 0;
        float modelHeight = 0;
        float modelScale = 0;
        if (width >= height)
        {
            modelWidth = 2;
            modelScale = modelWidth / width;
            modelHeight = height * modelWidth / width;
        }
        if (height >= width)
        {
            modelHeight = 2;
            modelScale = modelHeight / height;
            modelWidth = width * modelHeight / height;
        }
        spriteObject.transform.localScale = Vector3.one * modelScale;
        spriteObject.transform.localPosition = Vector3.up * modelHeight / 2;
        customImgObj.GetComponent<BoxCollider>().size = new Vector3(modelWidth, modelHeight, 0.01f);
        customImgObj.GetComponent<BoxCollider>().center = Vector3.up * modelHeight / 2;
        customImgObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo(LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>().newSpaceData.spaceId, fileId, txtCustomImgName.text, descrip, url, seo, objectType, productPrice);
    }

    /// <summary>
    /// Follows Input.mousePosition rather than eventData, which is why it can be called with null.
    /// The object moves only when the ray hits something on layer 17 or 18; otherwise it stays
    /// where it was.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (LocalData.currEnterSpaceObj == null)
        {
            return;
        }

        if (customImgObj != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            LayerMask layerMask = (1 << 17) | (1 << 18);
            if (Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, layerMask))
            {
                customImgObj.transform.position = hitInfo.point;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Cleared before the early returns so that a pending load sees the drag as over and
        // completes the placement itself.
        isDragging = false;

        if (LocalData.currEnterSpaceObj == null)
        {
            return;
        }

        if (customImgObj == null)
        {
            return;
        }

        // Makes every collider on the object solid and moves the object to the ClickableObject
        // layer, which ends its drag state.
        Collider[] colliders = customImgObj.GetComponents<Collider>();
        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].isTrigger = false;
            }
        }
        customImgObj.layer = (int)LayerID.ClickableObject;
    }

    #endregion
}
