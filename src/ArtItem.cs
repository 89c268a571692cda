/*
 * Drives one entry in an art picker list. Its icon button either starts an add flow or places the
 * entry's art onto LocalData.currSelectedObj. Add flows include uploading a picture or video,
 * calling MetaMaskController.Connect, searching a YouTube address, and opening the e-book or photo
 * panels. Callers fill the entry through a Set...Info method, and 0.2 s after Awake the icon's
 * texture is copied into artTexture, which placement uses as the default surface image. Placement
 * loads a prefab through AssetMgr, swaps it into the slot's ArtRoot and fills its first child from
 * a cached file or a download; a board prefab then loads and reads the artObj and artBoardSize
 * left behind. The delete button removes the server file, then the cached file, thumbnail and list
 * key, and destroys the entry.
 */
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using MS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Vector3 = UnityEngine.Vector3;
using Object = UnityEngine.Object;
using Mapbox.Json;
using MetaMask;
using MetaMask.Transports.Unity.UI;
using Newtonsoft.Json;
using UnityEngine.Networking;
using Math = System.Math;

/// <summary>
/// A MonoBehaviour on each list entry; the art fields below are the values later copied onto the
/// placed object's ObjectCtrl through SetSpaceObjInfo.
/// </summary>
public class ArtItem : MonoBehaviour
{
    public Image imgArtIcon;
    /// <summary>
    /// Taken from the icon's own GameObject in Awake; DelayGetArtTex reads the texture from the
    /// Image on that same object.
    /// </summary>
    private Button btnArt;

    public Button btnDelete;

    public string artName;

    public Text txtTitleName;
    public Text txtFileName;

    /// <summary>
    /// Chooses what a click does, which branch placement takes and which cache paths deletion
    /// builds. The click handler reads it at click time, so the value set by a Set...Info call is
    /// the one that counts.
    /// </summary>
    public ArtType artType;
    /// <summary>
    /// The art object being filled: a fresh prefab instance after loading, or the selected object
    /// itself in ReEditArt. Download, video and board callbacks read this field when they fire, so
    /// they act on whichever object was set last.
    /// </summary>
    private GameObject artObj;
    /// <summary>
    /// Copied from the icon sprite by DelayGetArtTex. Used as the default surface texture, for
    /// measuring the board and for the built-in video file name.
    /// </summary>
    private Texture artTexture;

    /// <summary>
    /// Filled by ToolMgr.GetObjSize during placement and read by the board callback, which compares
    /// its first two entries.
    /// </summary>
    private List<double> artBoardSize = new List<double>();

    /// <summary>
    /// Server id of the file. It is empty for built-in entries, which hides the delete button and
    /// skips the cache lookup during placement.
    /// </summary>
    public string fileId;
    /// <summary>
    /// Starts as a new FileData and is only replaced by a non-null argument. A later call with null
    /// fileData therefore keeps the earlier data and the describe, url, seo and price values copied
    /// from it.
    /// </summary>
    public FileData fileData = new FileData();


    public string describe;
    /// <summary>
    /// For e-books, deleteBookImages splits this value on '|' into page ids. For YouTube entries it
    /// holds the video address passed to VideoPreparePlay.
    /// </summary>
    public string url;
    public string seo;
    public string productPrice;

    private float maxLength = 100;

    /// <summary>
    /// Only SetArtNFTPictInfo sets these two. Placement passes them on to SetObjNFTPictInfo.
    /// </summary>
    public string imgURL = "";
    public string openSeaURL = "";

    private string bookGuid;

    private ArtContent master;

    private void Awake()
    {
        // Awake runs when the entry is instantiated, before any caller can run a Set...Info
        // method. This title check therefore sees the artType serialized on the prefab, not one
        // set later.
        if (artType == ArtType.PhotoBooth)
        {
            txtTitleName.text = "Select Photo" ;
        }
        btnArt = imgArtIcon.GetComponent<Button>();
        // The handler is wired once. It reads artType and the other fields only when the icon is
        // clicked.
        btnArt.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            LocalData.currUIType = SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().Type;//置顶ui信息栏；
            Debugger.Log(" ArtItem   !artType:" + artType.ToString());
            switch (artType)
            {
                // AddModel, Text, EPPT and EDescription entries do nothing on click.
                case ArtType.AddModel:
                    break;
                // Closes any tip and shows a wait hint. It also marks the pending upload as art in
                // LocalData.uploadFileInfo before the delayed upload starts.
                case ArtType.AddPainting:
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIAnimTip2D);
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
                    LocalData.uploadFileInfo.uploadFileType = UploadFileType.Art;
                    StartCoroutine(IEDelayUploadFile(artType));
                    break;
                // Connects through the wallet controller, then re-enables the canvas of the first
                // MetaMaskUnityUIHandler found, if there is one.
                case ArtType.AddArtNFTPict:
                    MetaMaskController.Ins.Connect();
                    var mmdui = FindObjectOfType<MetaMaskUnityUIHandler>();
                    if (mmdui != null)
                    {
                        mmdui.GetComponent<Canvas>().enabled = true;
                    }
                    break;
                // Shows the same wait hint as AddPainting but leaves
                // LocalData.uploadFileInfo.uploadFileType as it was.
                case ArtType.AddVideo:
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIAnimTip2D);
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint, "Uploading, please wait......");
                    StartCoroutine(IEDelayUploadFile(artType));
                    break;
                // Painting, ArtNFTPict, Video and YoutubeVideo entries all go through CreateArt.
                // The switch in the load callback tells them apart.
                case ArtType.Painting:
                    CreateArt();
                    break;
                case ArtType.ArtNFTPict:
                    CreateArt();
                    break;
                case ArtType.Video:
                    CreateArt();
                    break;
                case ArtType.AddYoutubeVideo:
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISearchYoutubeVideoByUrl, null);
                    break;
                case ArtType.YoutubeVideo:
                    CreateArt();
                    break;
                // E-books take their own path: adding opens the upload panel, and selecting places
                // the e-book prefab.
                case ArtType.AddArtEBook:
                    OnClickAddEBook();
                    break;
                case ArtType.ArtEBook:
                    OnClickSelectEBook();
                    break;
                case ArtType.PhotoBooth:
                    OnClickAddPhotos();
                    break;
                case ArtType.Text:
                    break;
                case ArtType.EPPT:
                    break;
                case ArtType.EDescription:
                    break;
            }
        });
        // The delete button is optional on the prefab. Without it no delete listener is added, but
        // the Set...Info methods still dereference btnDelete.
        if (btnDelete != null)
        {
            btnDelete.onClick.AddListener(() =>
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                // E-book files are deleted page by page from url; other types go through
                // ToolMgr.DeleteSpaceFile. A successful delete on either path ends in
                // DeleteSpaceFileCallBack.
                if (artType == ArtType.ArtEBook)
                {
                    StartCoroutine(deleteBookImages(fileId, DeleteSpaceFileCallBack));
                }
                else
                {
                    ToolMgr.Ins.DeleteSpaceFile(fileId, DeleteSpaceFileCallBack ,DeleteSpaceFileErrorCallBack);
                }
            });
        }
        // Invoke finds the method by its string name, so renaming DelayGetArtTex breaks this call
        // without a compile error. The 0.2 s delay gives a caller time to set the sprite through a
        // Set...Info method before the texture is read.
        Invoke("DelayGetArtTex", 0.2f);
    }

    /// <summary>
    /// Only shows a retry tip. The entry, its cached files and its list key stay as they are.
    /// </summary>
    private void DeleteSpaceFileErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to delete the file, please try again");
    }
    
    /// <summary>
    /// Waits 0.3 s after the click, with the wait hint opened by the handler already up, then maps
    /// the entry type to a file type. AddPainting gives Picture and AddVideo gives Video; any other
    /// value is passed on as FileType.None.
    /// </summary>
    IEnumerator IEDelayUploadFile(ArtType artType)
    {
        yield return new WaitForSeconds(0.3f);
        FileType uFileType = FileType.None;
        if (artType == ArtType.AddPainting)
        {
            uFileType = FileType.Picture;
        }
        if (artType == ArtType.AddVideo)
        {
            uFileType = FileType.Video;
        }
        // ToolMgr reports success through UploadFileCallBack, passing the new file's data, id and
        // thumbnail texture.
        ToolMgr.Ins.UploadFile(uFileType, UploadFileCallBack);
    }

    /// <summary>
    /// Upload success handler. The new file goes to the picture list or the video list of the
    /// UISetSpaceInfo panel according to fileType; other file types are only logged.
    /// </summary>
    private void UploadFileCallBack(FileType fileType ,FileData fileData, string id,Texture2D texture2D)
    {
        Debugger.Log("Upload "+fileType+" success");
        if (fileType == FileType.Picture)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.CreateUIArtItem(fileType, fileData,id,texture2D);
        }
        if (fileType == FileType.Video)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().uIArtVideoContent.CreateUIArtItem(fileType, fileData,id,texture2D);
        }
    }
    
    /// <summary>
    /// Deletion success handler: removes the cached original for Painting and Video entries, then
    /// the thumbnail and the list key, shows a tip and destroys this entry. Other art types build
    /// no cache path in either switch.
    /// </summary>
    private void DeleteSpaceFileCallBack()
    {
        string path = "";
        switch (artType)
        {
            case ArtType.Painting:
                // Example: user name u1, user id 42 and fileId f7 give
                // .../UploadedPictures/u1/Picture_42_f7.png. Placement and the picture download
                // callback build the same name.
                string uploadPicPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/"+GameStart.username;
                if (!Directory.Exists(uploadPicPath))
                {
                    Directory.CreateDirectory(uploadPicPath);
                }
                path = uploadPicPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                break;
            case ArtType.Video:
                string uploadVideoPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/" +GameStart.username;
                if (!Directory.Exists(uploadVideoPath))
                {
                    Directory.CreateDirectory(uploadVideoPath);
                }
                path = uploadVideoPath + "/Video_" + GameStart.CurrentUserId + "_" + fileId + ".mp4";
                break;
        }
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        //删除上传图片的缩略图
        string filePath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/"+GameStart.username;
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
        string thumbnailPath = "";
        switch (artType)
        {
            case ArtType.Painting:
                // Thumbnail names use a space after the type word, unlike the originals. For the
                // example above the thumbnail is .../UploadedThumbnails/u1/Picture
                // thumbnail_42_f7.png.
                thumbnailPath = filePath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                // Drops this entry's key from the picture list's dictionary. A missing key is
                // skipped, so a second call does no harm to the dictionary.
                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.artItemsDict.ContainsKey(fileId))
                {
                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().uIArtPictContent.artItemsDict.Remove(fileId);
                }
                break;
            case ArtType.Video:
                thumbnailPath = filePath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().uIArtVideoContent.artItemsDict.ContainsKey(fileId))
                {
                    SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceInfo>().uIArtVideoContent.artItemsDict.Remove(fileId);
                }
                break;
        }
        if (File.Exists(thumbnailPath))
        {
            File.Delete(thumbnailPath);
        }        
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Successfully deleted this file.");
        // Destroy takes effect at the end of the frame, so code running later in the same frame
        // still sees this entry.
        Destroy(gameObject);
        
    }
    /// <summary>
    /// Reads the texture of whatever sprite the icon holds at this moment. It throws if no sprite
    /// has been set by then, and later sprite changes are not picked up.
    /// </summary>
    private void DelayGetArtTex()
    {
        artTexture = btnArt.GetComponent<Image>().sprite.texture;
    }
    
    /// <summary>
    /// Fills the entry for a picture, video or YouTube item, either from the server or built in. It
    /// sets and resizes the icon, copies the fileData fields, picks the label, and shows the delete
    /// button only when id is non-empty.
    /// </summary>
    public void SetArtInfo(Sprite sprite, string artName, ArtType artType, FileData fileData,string id)
    {
        // SetNativeSize first gives the image its sprite's pixel size. The sizeDelta from
        // ToolMgr.SetRelativeLength then replaces that size.
        imgArtIcon.sprite = sprite;
        imgArtIcon.SetNativeSize();
        Texture texture = imgArtIcon.sprite.texture;
        // The returned pair is used as the icon's width and height, in that order.
        int[] size = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgArtIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        this.artName = artName;
        this.artType = artType;
        fileId = id;
        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
            productPrice = fileData.unitPrice;
        }
        // Label rules: Painting and Video use fileData.fileName, and YoutubeVideo uses the
        // address; each falls back to artName when empty. Any other type with data keeps an empty
        // label, for example ArtNFTPict or ArtEBook.
        string fileName = "";

        if (this.fileData == null)
        {
            Debugger.Log("SetArtInfo=========11111111111111111111");
            fileName = artName;
        }
        else
        {
            if (artType == ArtType.Painting || artType == ArtType.Video)
            {
                if (string.IsNullOrEmpty(this.fileData.fileName))
                {
                    Debugger.Log("SetArtInfo=========33333333333333333333333");
                    fileName = artName;
                }
                else
                {
                    fileName = this.fileData.fileName;
                    Debugger.Log("SetArtInfo=========44444444444444444444444444" + this.fileData.fileName);
                }
            }
            if (artType == ArtType.YoutubeVideo)
            {
                if (string.IsNullOrEmpty(this.fileData.url))
                {
                    fileName = artName;
                }
                else
                {
                    fileName = this.fileData.url;
                }
            }
            
        }
        if (this.fileData != null)
        {
            Debugger.Log("fileData.fileName======="+this.fileData.fileName+"       fileName======="+fileName);
        }
        
        txtFileName.text = fileName;
        // Built-in entries come with no id and so cannot be deleted from the list.
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Identical to the five-argument overload in icon sizing, label rules and delete-button rule.
    /// It also stores bookGuid.
    /// </summary>
    public void SetArtInfo(Sprite sprite, string artName, ArtType artType, FileData fileData, string id, string bookGuid)
    {
        imgArtIcon.sprite = sprite;
        imgArtIcon.SetNativeSize();
        Texture texture = imgArtIcon.sprite.texture;
        int[] size = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgArtIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        this.artName = artName;
        this.artType = artType;
        fileId = id;
        if (fileData != null)
        {
            this.fileData = fileData;
            describe = fileData.description;
            url = fileData.url;
            seo = fileData.seo;
            productPrice = fileData.unitPrice;
        }
        string fileName = "";

        if (this.fileData == null)
        {
            Debugger.Log("SetArtInfo=========11111111111111111111");
            fileName = artName;
        }
        else
        {
            if (artType == ArtType.Painting || artType == ArtType.Video)
            {
                if (string.IsNullOrEmpty(this.fileData.fileName))
                {
                    Debugger.Log("SetArtInfo=========33333333333333333333333");
                    fileName = artName;
                }
                else
                {
                    fileName = this.fileData.fileName;
                    Debugger.Log("SetArtInfo=========44444444444444444444444444" + this.fileData.fileName);
                }
            }
            if (artType == ArtType.YoutubeVideo)
            {
                if (string.IsNullOrEmpty(this.fileData.url))
                {
                    fileName = artName;
                }
                else
                {
                    fileName = this.fileData.url;
                }
            }
            
        }
        if (this.fileData != null)
        {
            Debugger.Log("fileData.fileName======="+this.fileData.fileName+"       fileName======="+fileName);
        }
        
        txtFileName.text = fileName;
        
        this.bookGuid = bookGuid;
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// NFT entries carry no FileData. The label is artName, and imgURL and openSeaURL are kept for
    /// SetObjNFTPictInfo at placement. With the default empty id the delete button is hidden.
    /// </summary>
    public void SetArtNFTPictInfo(Sprite sprite, string artName, ArtType artType, string imgURL, string openSeaURL, string id = "")
    {
        imgArtIcon.sprite = sprite;
        imgArtIcon.SetNativeSize();
        Texture texture = imgArtIcon.sprite.texture;
        int[] size = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgArtIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        this.artName = artName;
        txtFileName.text = artName;
        this.artType = artType;
        this.imgURL = imgURL;
        this.openSeaURL = openSeaURL;
        fileId = id;
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Unlike SetArtInfo, this leaves the fileData field and the describe, url, seo and price
    /// fields untouched. The fileData argument is only read to choose the label.
    /// </summary>
    public void SetVideoInfo(Sprite sprite, string artName, ArtType artType, FileData fileData, string id)
    {
        imgArtIcon.sprite = sprite;
        imgArtIcon.SetNativeSize();
        Texture texture = imgArtIcon.sprite.texture;
        int[] size = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgArtIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        this.artName = artName;
        this.artType = artType;
        fileId = id;
        string fileName = "";

        if (fileData == null)
        {
            fileName = artName;
        }
        else
        {
            if (string.IsNullOrEmpty(fileData.fileName))
            {
                fileName = artName;
            }
            else
            {
                fileName = fileData.fileName;
            }
        }
        txtFileName.text = fileName;
        
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// fileData must not be null, because its url is read at once. That address becomes the name,
    /// the label and the url that VideoPreparePlay uses at placement.
    /// </summary>
    public void SetYoutubeVideoInfo(Sprite sprite, ArtType artType, FileData fileData, string id)
    {
        imgArtIcon.sprite = sprite;
        imgArtIcon.SetNativeSize();
        Texture texture = imgArtIcon.sprite.texture;
        int[] size = ToolMgr.Ins.SetRelativeLength(maxLength, texture);
        imgArtIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);
        this.artName = fileData.url;
        txtFileName.text = fileData.url;
        url = fileData.url;
        this.artType = artType;
        fileId = id;
        if (string.IsNullOrEmpty(id))
        {
            btnDelete.gameObject.SetActive(false);
        }
        else
        {
            btnDelete.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Places this entry's art on the current selection. An ArtCtrl slot gets a new ArtPrefab
    /// loaded asynchronously, and an ObjectCtrl of a display type is re-edited in place. An object
    /// with both components gets both treatments.
    /// </summary>
    private void CreateArt()
    {
        if (LocalData.currSelectedObj == null)
        {
            return;
        }
        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
        {
            string objAssetFile = "ArtPrefab";
            // Hides the slot's placeholder children, when they exist, before the new art arrives.
            if (LocalData.currSelectedObj.transform.Find("ArtRoot/AddArt")!=null)
            {
                LocalData.currSelectedObj.transform.Find("ArtRoot/AddArt").gameObject.SetActive(false);
            }
            if (LocalData.currSelectedObj.transform.Find("Art")!=null)
            {
                LocalData.currSelectedObj.transform.Find("Art").gameObject.SetActive(false);
            }
            // Transform.Find with a plain name searches only direct children of the selection.
            if (LocalData.currSelectedObj.transform.Find(objAssetFile) != null)
            {
                Destroy(LocalData.currSelectedObj.transform.Find(objAssetFile).gameObject);
            }
            // The rest of placement runs in LoadArtAssetCompletedCallBack once AssetMgr has the
            // asset.
            AssetMgr.Ins.LoadAsset<GameObject>(objAssetFile, LoadArtAssetCompletedCallBack);
        }

        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
            // Only these object types are re-edited; a selected object of any other type is left
            // unchanged.
            if (objectCtrl.objectType == ObjectType.Painting || objectCtrl.objectType == ObjectType.ArtNFTPict
                        || objectCtrl.objectType == ObjectType.Video || objectCtrl.objectType == ObjectType.YoutubeVideo
                        ||  objectCtrl.objectType==ObjectType.ArtEBook)
            {
                ReEditArt();
            }
        }
    }
    
    /// <summary>
    /// Builds placed art: instantiates the prefab, swaps it into the slot's ArtRoot, fills its
    /// surface by artType and then requests the board asset.
    /// </summary>
    private void LoadArtAssetCompletedCallBack(Object assetObj)
    {
        artObj = Instantiate(assetObj as GameObject);
        // Naming the instance after the asset drops the "(Clone)" suffix that Instantiate adds, so
        // name lookups such as the board check find it.
        artObj.name = assetObj.name;

        GameObject artPM = LocalData.currSelectedObj;
        if (artPM.GetComponent<MeshRenderer>() != null)
        {
            // Hides the slot's own mesh so that only the placed art shows.
            artPM.GetComponent<MeshRenderer>().enabled = false;
        }
        Transform artRoot = artPM.transform.Find("ArtRoot");
        ArtCtrl artCtrl = artPM.GetComponent<ArtCtrl>();
        // Every existing child of ArtRoot, including earlier placed art, is deactivated before the
        // new instance is added. Only the new instance stays visible.
        if (artRoot.transform.childCount > 0)
        {
            for (int i = 0; i < artRoot.transform.childCount; i++)
            {
                artRoot.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        artObj.transform.SetParent(artRoot, false);
        artObj.transform.localPosition = Vector3.zero;
        artObj.transform.localEulerAngles = Vector3.zero;
        // Example: an artScale of 1.5 gives a local scale of (1.5, 1.5, 1.5).
        artObj.transform.localScale = Vector3.one * artCtrl.artScale;
        artCtrl.targetObj = artObj;
        
        // The prefab's first child is the display surface that receives the material or the video.
        GameObject obj = artObj.transform.GetChild(0).gameObject;
        string objectType = artType.ToString();
        // The ArtType name must also name an ObjectType, so Painting maps to ObjectType.Painting.
        // A name missing from ObjectType makes Enum.Parse throw ArgumentException, which ends the
        // callback.
        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), objectType);
        ObjectCtrl _objectItem = artObj.GetComponent<ObjectCtrl>();
        // Links the art to its slot. The board callback sizes the board from the surface only when
        // artRootPar is set.
        _objectItem.artRootPar = LocalData.currSelectedObj.transform;
        switch (artType)
        {
            case ArtType.Painting:
                Debugger.Log("ArtItem  LoadArtAssetCompletedCallBack Painting !seo: " + seo);
                Debugger.Log("ArtItem  LoadArtAssetCompletedCallBack Painting !url: " + this.url);
                Debugger.Log("ArtItem  LoadArtAssetCompletedCallBack Painting !productPrice: " + this.productPrice);
                // The surface starts with the icon texture and is replaced below by the full
                // cached picture when one exists.
                Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));
                material.SetColor("_MainTint" , Color.white);
                obj.GetComponent<MeshRenderer>().material = material;
                material.mainTexture = artTexture;
                string imagePath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                if (!Directory.Exists(imagePath))
                {
                    Directory.CreateDirectory(imagePath);
                }
                if (!string.IsNullOrEmpty(fileId))
                {
                    string path = imagePath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                    // A cached copy is used at once. Otherwise the file is downloaded, and
                    // DownloadSpacePictFileCallBack finishes the setup later and writes the cache
                    // for next time.
                    if (File.Exists(path))
                    {
                        byte[] bytes = File.ReadAllBytes(path);
                        // The 100 by 100 size is only a starting value, because LoadImage resizes
                        // the texture to the decoded image.
                        Texture2D t2 = new Texture2D(100, 100);
                        t2.LoadImage(bytes);
                        material.mainTexture = t2;
                        ToolMgr.Ins.GetObjSize(obj, imgArtIcon.sprite.texture, true, 0.005f);
                        obj.transform.localPosition = Vector3.zero;
                        artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                        artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                    }
                    else
                    {
                        ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpacePictFileCallBack);
                    }
                }
                else
                {
                    // Built-in pictures have no server file. They keep the icon texture and only
                    // get their info set.
                    artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                    artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                }
                break;
            case ArtType.ArtNFTPict:
                // NFT pictures show the icon texture and keep their two links on the ObjectCtrl.
                _objectItem.SetObjNFTPictInfo(fileId, artName, type, imgURL, openSeaURL);
                obj.GetComponent<MeshRenderer>().material.mainTexture = artTexture;
                break;
            case ArtType.Video:
                artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                string filePath = "";
                string videoPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/"+GameStart.username;
                if (!Directory.Exists(videoPath))
                {
                    Directory.CreateDirectory(videoPath);
                }
                if (!string.IsNullOrEmpty(fileId))
                {
                    filePath = videoPath+"/Video_"+GameStart.CurrentUserId+"_"+fileId+".mp4";
                    // A cached video plays from disk at once, muted on audio track 0 and looping.
                    // It is drawn into the ObjectCtrl's render texture, which then becomes the
                    // material's main texture.
                    if (File.Exists(filePath))
                    {
                        Material materialVideo = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                        obj.GetComponent<MeshRenderer>().material = materialVideo;
                        VideoPlayer videoPlayer = obj.GetComponent<VideoPlayer>();
                        videoPlayer.source = VideoSource.Url;
                        videoPlayer.url = filePath;
                        videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
                        videoPlayer.Play();
                        videoPlayer.SetDirectAudioMute(0, true);
                        videoPlayer.isLooping = true;
                        videoPlayer.targetTexture = _objectItem.videoRenderTexture;
                        obj.GetComponent<MeshRenderer>().material.mainTexture = videoPlayer.targetTexture;
                        _objectItem.CreateUIInfoObj();
                    }
                    else
                    {
                        // On a cache miss the file is downloaded, and
                        // DownloadSpaceVideoFileCallBack writes it to this path and starts
                        // playback.
                        ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpaceVideoFileCallBack);
                        
                    }
                }
                else
                {

                    // Built-in videos come from StreamingAssets by texture name. An icon texture
                    // named Ocean plays .../DefaultVideo/Ocean.mp4.
                    filePath = Application.streamingAssetsPath + "/DefaultVideo/"+artTexture.name+".mp4";
                    Material materialVideo = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                    obj.GetComponent<MeshRenderer>().material = materialVideo;
                    VideoPlayer videoPlayer = obj.GetComponent<VideoPlayer>();
                    videoPlayer.source = VideoSource.Url;
                    videoPlayer.url = filePath;
                    videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
                    videoPlayer.Play();
                    videoPlayer.SetDirectAudioMute(0, true);
                    videoPlayer.isLooping = true;
                    videoPlayer.targetTexture = _objectItem.videoRenderTexture;
                    obj.GetComponent<MeshRenderer>().material.mainTexture = videoPlayer.targetTexture;
                    _objectItem.CreateUIInfoObj();
                }
                break;
            case ArtType.YoutubeVideo:
                artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                Material materialVideo2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                obj.GetComponent<MeshRenderer>().material = materialVideo2;
                // The YouTube player prepares the stored address, then calls
                // SearchVideoSuccessedCallBack, which puts the player's texture on the surface and
                // starts it.
                obj.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay( url ,SearchVideoSuccessedCallBack);
                break;
            // Text, AddModel and ArtEBook get no surface setup here, but the board below is still
            // loaded for them.
            case ArtType.Text:
                break;
            case ArtType.AddModel:
                break;
            case ArtType.ArtEBook:
                break;
        }

        // artBoardSize is measured from artTexture before the board asset arrives. The board
        // callback reads it when it runs.
        artBoardSize = ToolMgr.Ins.GetObjSize(obj, artTexture, false, 0.005f);
        string boardAssetFile = "DrawBoardPrefab1";
        AssetMgr.Ins.LoadAsset<GameObject>(boardAssetFile, LoadDrawBoardObjCompletedCallBack);
    }
    
    /// <summary>
    /// Places an e-book. In EBookPrefab the first child is the page surface and the second is the
    /// board, so no separate board asset is loaded.
    /// </summary>
    void LoadArtEZBookAssetCompletedCallBack(Object assetObj)
    {
        artObj = Instantiate(assetObj as GameObject);
        artObj.name = assetObj.name;
        Debugger.Log("ArtItem 1.0   LoadArtEZBookAssetCompletedCallBack  !artObj.name: "+artObj.name);
        // picturesRoot is created once, under whatever object is selected at that time, and is
        // shared by later e-books.
        if (LocalData.picturesRoot == null)
        {
            LocalData.picturesRoot = new GameObject("PicturesRoot");
            LocalData.picturesRoot.transform.parent = LocalData.currSelectedObj.transform;
            LocalData.picturesRoot.transform.localPosition = Vector3.zero;
            LocalData.picturesRoot.transform.localEulerAngles = Vector3.zero;
            LocalData.picturesRoot.transform.localScale = Vector3.one;
        }

        // This parent is replaced a few lines below by ArtRoot, so the instance only passes
        // through picturesRoot.
        artObj.transform.SetParent(LocalData.picturesRoot.transform, false);
        GameObject picObj = artObj.transform.GetChild(0).gameObject;
        GameObject boardObj = artObj.transform.GetChild(1).gameObject;
        
        GameObject artPM = LocalData.currSelectedObj;
        if (artPM.GetComponent<MeshRenderer>() != null)
        {
            artPM.GetComponent<MeshRenderer>().enabled = false;
        }
        Transform artRoot = artPM.transform.Find("ArtRoot");
        ArtCtrl artCtrl = artPM.GetComponent<ArtCtrl>();
        if (artRoot.transform.childCount > 0)
        {
            for (int i = 0; i < artRoot.transform.childCount; i++)
            {
                artRoot.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        artObj.transform.SetParent(artRoot, false);
        artObj.transform.localPosition = Vector3.zero;
        artObj.transform.localEulerAngles = Vector3.zero;
        artObj.transform.localScale = Vector3.one * artCtrl.artScale;
        artCtrl.targetObj = artObj;
        
        GameObject obj = artObj.transform.GetChild(0).gameObject;
        string objectType = artType.ToString();
        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), objectType);
        ObjectCtrl _objectItem = artObj.GetComponent<ObjectCtrl>();

        // The info is set before any texture work, so the object keeps it even when no cached page
        // image exists.
        _objectItem.SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
        _objectItem.authorID = GameStart.CurrentUserId;
        
        Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));
        material.SetColor("_MainTint" , Color.white);
        obj.GetComponent<MeshRenderer>().material = material;
        material.mainTexture = artTexture;
        string imagePath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(imagePath))
        {
            Directory.CreateDirectory(imagePath);
        }
        // Without a cached EBook_<user id>_<fileId>.png the surface keeps the icon texture. No
        // download is started on this path.
        if (!string.IsNullOrEmpty(fileId))
        {
            string path = imagePath + "/EBook_" + GameStart.CurrentUserId + "_" + fileId + ".png";
            if (File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                Texture2D t2 = new Texture2D(100, 100);
                t2.LoadImage(bytes);
                // The main texture is set three times. The last assignment wins, so the surface
                // shows the cached image t2.
                material.mainTexture = t2;
                
                material.mainTexture = imgArtIcon.sprite.texture;
                obj.GetComponent<MeshRenderer>().material =  material;
                
                obj.GetComponent<MeshRenderer>().material.mainTexture = t2;
                // The factor here is 0.05, ten times the one used for paintings.
                ToolMgr.Ins.GetObjSize(obj, imgArtIcon.sprite.texture, false, 0.05f);
                boardObj.transform.localEulerAngles = obj.transform.localEulerAngles;
                // The board follows the page's rotation and is slightly thinner in x and larger in
                // y and z. A page scale of (1, 0.6, 0.8) gives a board scale of (0.99, 0.61,
                // 0.81).
                boardObj.transform.localScale = new Vector3(obj.transform.localScale.x-0.01f, obj.transform.localScale.y+0.01f, obj.transform.localScale.z+0.01f);
                obj.transform.localPosition = Vector3.zero;
                boardObj.transform.localPosition = Vector3.zero;
            }
        }
    }
    
    /// <summary>
    /// Re-edits art that is already placed. The selected object itself becomes artObj, its surface
    /// is refilled by artType as on first placement, and its board is rebuilt.
    /// </summary>
    private void ReEditArt()
    {
        artObj = LocalData.currSelectedObj;
        GameObject obj = artObj.transform.GetChild(0).gameObject;
        string objectType = artType.ToString();
        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), objectType);
        ObjectCtrl _objectItem = artObj.GetComponent<ObjectCtrl>();
        switch (artType)
        {
            case ArtType.Painting:
                Debugger.Log("ArtItem  LoadArtAssetCompletedCallBack Painting !seo: " + seo);
                Debugger.Log("ArtItem  LoadArtAssetCompletedCallBack Painting !url: " + this.url);
                Debugger.Log("ArtItem  LoadArtAssetCompletedCallBack Painting !productPrice: " + this.productPrice);
                _objectItem.SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                _objectItem.authorID = GameStart.CurrentUserId;
                Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));
                material.SetColor("_MainTint" , Color.white);
                obj.GetComponent<MeshRenderer>().material = material;
                material.mainTexture = artTexture;
                string imagePath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
                if (!Directory.Exists(imagePath))
                {
                    Directory.CreateDirectory(imagePath);
                }
                // Unlike first placement, an empty fileId leaves the painting with the icon
                // texture and sets no info beyond the call above.
                if (!string.IsNullOrEmpty(fileId))
                {
                    string path = imagePath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
                    if (File.Exists(path))
                    {
                        byte[] bytes = File.ReadAllBytes(path);
                        Texture2D t2 = new Texture2D(100, 100);
                        t2.LoadImage(bytes);
                        material.mainTexture = t2;
                        ToolMgr.Ins.GetObjSize(obj, imgArtIcon.sprite.texture, true, 0.005f);
                        obj.transform.localPosition = Vector3.zero;
                        _objectItem.SetSpaceObjInfo("" ,fileId,GameStart.CurrentUserId, artName, describe, url, seo, type);
                        artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("",fileId, artName, describe, url, seo, type, productPrice);
                        artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                    }
                    else
                    {
                        ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpacePictFileCallBack);
                    }
                }
                break;
            case ArtType.ArtNFTPict:
                _objectItem.SetObjNFTPictInfo(fileId, artName, type, imgURL, openSeaURL);
                obj.GetComponent<MeshRenderer>().material.mainTexture = artTexture;
                break;
            // The Video and YoutubeVideo branches repeat the first-placement steps on the existing
            // object.
            case ArtType.Video:
                artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                string filePath = "";
                string videoPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/"+GameStart.username;
                if (!Directory.Exists(videoPath))
                {
                    Directory.CreateDirectory(videoPath);
                }
                if (!string.IsNullOrEmpty(fileId))
                {
                    filePath = videoPath + "/Video_" + GameStart.CurrentUserId + "_" + fileId + ".mp4";
                    if (File.Exists(filePath))
                    {
                        Material materialVideo = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                        obj.GetComponent<MeshRenderer>().material = materialVideo;
                        VideoPlayer videoPlayer = obj.GetComponent<VideoPlayer>();
                        videoPlayer.source = VideoSource.Url;
                        videoPlayer.url = filePath;
                        videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
                        videoPlayer.Play();
                        videoPlayer.SetDirectAudioMute(0, true);
                        videoPlayer.isLooping = true;
                        videoPlayer.targetTexture = _objectItem.videoRenderTexture;
                        obj.GetComponent<MeshRenderer>().material.mainTexture = videoPlayer.targetTexture;
                        _objectItem.CreateUIInfoObj();
                    }
                    else
                    {
                        ToolMgr.Ins.DownloadSpaceFile(FileType.Picture, fileData, fileId, false, DownloadSpaceVideoFileCallBack);
                    }
                }
                else
                {

                    filePath = Application.streamingAssetsPath + "/DefaultVideo/"+artTexture.name+".mp4";
                    Material materialVideo = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                    obj.GetComponent<MeshRenderer>().material = materialVideo;
                    VideoPlayer videoPlayer = obj.GetComponent<VideoPlayer>();
                    videoPlayer.source = VideoSource.Url;
                    videoPlayer.url = filePath;
                    videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
                    videoPlayer.Play();
                    videoPlayer.SetDirectAudioMute(0, true);
                    videoPlayer.isLooping = true;
                    videoPlayer.targetTexture = _objectItem.videoRenderTexture;
                    obj.GetComponent<MeshRenderer>().material.mainTexture = videoPlayer.targetTexture;
                    _objectItem.CreateUIInfoObj();
                }
                break;
            case ArtType.YoutubeVideo:
                artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("", fileId, artName, describe, url, seo, type, productPrice);
                artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
                Material materialVideo2 = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
                obj.GetComponent<MeshRenderer>().material = materialVideo2;
                obj.GetComponent<YoutubePlayer.SimpleYoutubeVideo>().VideoPreparePlay( url ,SearchVideoSuccessedCallBack);
                break;
        }
        
        // The board is reloaded under the edited object, as when art is first placed, and
        // replaces the earlier board.
        artBoardSize = ToolMgr.Ins.GetObjSize(obj, artTexture, false, 0.005f);
        string boardAssetFile = "DrawBoardPrefab1";
        if (artObj.transform.Find(boardAssetFile) != null)
        {
            Destroy(artObj.transform.Find(boardAssetFile).gameObject);
        }
        AssetMgr.Ins.LoadAsset<GameObject>(boardAssetFile, LoadDrawBoardObjCompletedCallBack);
    }

    //通过YoutubeVideo 获取视频内容
    private void SearchVideoSuccessedCallBack(GameObject obj)
    {
        // obj is the surface handed back by the YouTube player. artObj is read when the callback
        // runs, so it must still be the object that started the request.
        artObj.GetComponent<ObjectCtrl>().CreateUIInfoObj();
        // The material takes the player's current texture before Play starts it.
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        obj.GetComponent<VideoPlayer>().Play();
    }
    void SearchVideoErrorCallBack(VideoPlayer videoPlayer)
    {
        
    }
    
    /// <summary>
    /// Finishes a picture placement after the download. It decodes the bytes, saves a cached PNG
    /// for later placements and puts the decoded texture on the surface.
    /// </summary>
    private void DownloadSpacePictFileCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        // Unity's == treats a destroyed object as null, so a placed object that was removed also
        // ends the callback here.
        if (artObj == null)
        {
            return;
        }
        
        Texture2D tex = new Texture2D(100, 100);
        tex.LoadImage(bytes);
        
        // The picture is copied through a temporary render texture and read back with ReadPixels,
        // which reads from RenderTexture.active. That read-back copy, not the decoded tex, is what
        // gets saved.
        RenderTexture renderTexture = RenderTexture.GetTemporary(tex.width, tex.height);
        renderTexture.filterMode = FilterMode.Point;
        RenderTexture.active = renderTexture;
        Graphics.Blit(tex, renderTexture);

        Texture2D platform_tex = new Texture2D(tex.width, tex.height);
        platform_tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        platform_tex.Apply();

        string uploadPicPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(uploadPicPath))
        {
            Directory.CreateDirectory(uploadPicPath);
        }
        // The cache path uses the fileId field, while the info set below uses the id argument.
        string path = uploadPicPath + "/Picture_" + GameStart.CurrentUserId + "_" + fileId + ".png";
        // An existing cached file is left as it is, not overwritten.
        if (!File.Exists(path))
        {
            File.WriteAllBytes(path, platform_tex.EncodeToPNG());
        }
        
        GameObject obj = artObj.transform.GetChild(0).gameObject;
        Material material = new Material(Shader.Find("Custom/NewSurfaceShader"));
        material.SetColor("_MainTint" , Color.white);
        obj.GetComponent<MeshRenderer>().material = material;
        material.mainTexture = tex;
        
        // Sized from the icon texture, as in the cached-file branch of placement.
        ToolMgr.Ins.GetObjSize(obj, imgArtIcon.sprite.texture, true, 0.005f);
        
        string objectType = artType.ToString();
        ObjectType type = (ObjectType)Enum.Parse(typeof(ObjectType), objectType);
        obj.transform.localPosition = Vector3.zero;
        artObj.GetComponent<ObjectCtrl>().SetSpaceObjInfo("" ,id, artName, describe, url, seo, type, productPrice);
        artObj.GetComponent<ObjectCtrl>().authorID = GameStart.CurrentUserId;
    }
    
    /// <summary>
    /// Finishes a video placement after the download. It writes the bytes to the cache path built
    /// from fileId, then plays the file on the surface as the cached branch does.
    /// </summary>
    private void DownloadSpaceVideoFileCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        string videoPath = "";
        videoPath = ConstDef.DownloadTempFilePath + "/UploadedVideos/"+GameStart.username;
        if (!Directory.Exists(videoPath))
        {
            Directory.CreateDirectory(videoPath);
        }
        string path = videoPath+"/Video_"+GameStart.CurrentUserId+"_"+fileId+".mp4";
        
        // FileMode.Create replaces any earlier file of the same name.
        using (FileStream fileStream =  new FileStream(path, FileMode.Create))
        {
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();
        }
        GameObject obj = artObj.transform.GetChild(0).gameObject;
        Material material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
        obj.GetComponent<MeshRenderer>().material = material;
        ObjectCtrl _objectItem = artObj.GetComponent<ObjectCtrl>();
        VideoPlayer videoPlayer = obj.GetComponent<VideoPlayer>();
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = path;
        videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;
        videoPlayer.SetDirectAudioMute(0, true);
        videoPlayer.isLooping = true;
        videoPlayer.Play();
        videoPlayer.targetTexture = _objectItem.videoRenderTexture;
        obj.GetComponent<MeshRenderer>().material.mainTexture = videoPlayer.targetTexture;
        _objectItem.CreateUIInfoObj();
    }
    
    /// <summary>
    /// Attaches the loaded board under artObj and scales it to the surface. It turns the board's
    /// first child when the first measured size exceeds the second.
    /// </summary>
    private void LoadDrawBoardObjCompletedCallBack(Object assetObj)
    {
        GameObject obj = Instantiate(assetObj as GameObject);
        obj.name = assetObj.name;
        obj.transform.SetParent(artObj.transform, false);
        obj.transform.localEulerAngles = Vector3.zero;
        ObjectCtrl _objectItem = artObj.GetComponent<ObjectCtrl>();

        // When artRootPar is set, the board keeps an x scale of 1 and copies y and z from the
        // surface. For example, a surface scale of (0.02, 1.6, 0.9) gives (1, 1.6, 0.9). Otherwise
        // the board gets scale one.
        if (_objectItem.artRootPar != null)
        {
            ArtCtrl ac = _objectItem.artRootPar.GetComponent<ArtCtrl>();
            Transform artContainer = artObj.transform.GetChild(0);
            float sy = artContainer.localScale.y;
            float sz = artContainer.localScale.z;
            obj.transform.localScale = new Vector3(1, sy, sz);
        }
        else
        {
            obj.transform.localScale = Vector3.one;
        }

        // Each known board name gets its own offset. Only DrawBoardPrefab1 is requested in this
        // class, and it sits at the origin.
        if (obj.name == "DrawBoardPrefab1")
        {
            obj.transform.localPosition = Vector3.zero;
        }
        if (obj.name == "DrawBoardPrefab2")
        {
            obj.transform.localPosition = new Vector3(-0.005f, 0, 0);
        }
        if (obj.name == "DrawBoardPrefab3")
        {
            obj.transform.localPosition = new Vector3(0, 0, 0);
        }

        // A non-empty artBoardSize must hold at least two entries, because the second is read.
        if (artBoardSize.Count>0)
        {
            if (artBoardSize[0] > artBoardSize[1])
            {
                obj.transform.GetChild(0).transform.localEulerAngles = new Vector3(-90, 0, 0);
            }
        }
    }
 
    private void OnClickSelectEBook()
    {
        CreateEBookArt();
    }
    
    /// <summary>
    /// Works like CreateArt but for e-books. It only acts on an ArtCtrl slot and has no re-edit
    /// path.
    /// </summary>
    private void CreateEBookArt()
    {
        if (LocalData.currSelectedObj == null)
        {
            return;
        }
        if (LocalData.currSelectedObj.GetComponent<ArtCtrl>()!=null)
        {
            string objAssetFile = "EBookPrefab";
            if (LocalData.currSelectedObj.transform.Find("ArtRoot/AddArt")!=null)
            {
                LocalData.currSelectedObj.transform.Find("ArtRoot/AddArt").gameObject.SetActive(false);
            }
            if (LocalData.currSelectedObj.transform.Find("Art")!=null)
            {
                LocalData.currSelectedObj.transform.Find("Art").gameObject.SetActive(false);
            }
            if (LocalData.currSelectedObj.transform.Find(objAssetFile) != null)
            {
                Destroy(LocalData.currSelectedObj.transform.Find(objAssetFile).gameObject);
            }
            // artType is set before loading so that Enum.Parse in the callback resolves ArtEBook.
            // ObjectType needs a member of that name.
            artType = ArtType.ArtEBook;
            Debugger.Log(" ObjectItem CreateEBookArt  !");
            AssetMgr.Ins.LoadAsset<GameObject>(objAssetFile, LoadArtEZBookAssetCompletedCallBack);
        }
    }
    
    private void OnClickAddEBook()
    {
        Debugger.Log(" ObjectItem OnClickAddEBook  !");
        // The panel receives "art" as its open argument. OnClickAddPhotos passes "photo" to its
        // own panel in the same way.
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UploadEBookPanel, "art");
    }
    
    private void OnClickAddPhotos()
    {
        Debugger.Log(" ObjectItem OnClickAddEBook  !");
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UploadPhotoBooth, "photo");
    }

    
    /// <summary>
    /// Reads an image from a fixed local path and, when the file exists, turns it into a sprite. It
    /// then loads the ObjectItem prefab through YooAsset and adds a new ObjectItem next to this
    /// entry. A missing file only writes a message to the console.
    /// </summary>
    IEnumerator setEBookInfo()
    {
        string filePath = "D\\:1745916456502.png";
        filePath = Path.GetFullPath("D:\\1745916456502.png");
        Debugger.Log(" ObjectItem setEBookInfo  !");
        if (File.Exists(filePath))
        {
            Debugger.Log(" ObjectItem setEBookInfo  !filePath:" + filePath);
            byte[] bytes = File.ReadAllBytes(filePath);
            Texture2D tex = new Texture2D(120, 120);
            tex.LoadImage(bytes);
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            var pictAssetName = "ObjectItem";
             
            var assetOperation = YooAsset.YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
       
            yield return assetOperation;
            // The loaded asset is added to AssetMgr's dictionary only the first time, so repeated
            // runs do not hit a duplicate key.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictAssetName, assetOperation.AssetObject);
            }
            GameObject obj = Instantiate(assetOperation.AssetObject as GameObject);
            obj.name = "202506";
            // Parents the new item to this entry's parent, so it joins the same list.
            obj.transform.parent = transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<ObjectItem>().SetObjectInfo(sprite, "202506", ObjectType.EBook, null, "", "");

        }
        else
        {
            Console.WriteLine("文件不存在！");
        }
    }

    /// <summary>
    /// Starts the normal picture upload, then separately builds a thumbnail from a fixed local file
    /// and saves it. It hands the data to the describe-and-url panel through
    /// LocalData.uploadFileInfo and turns off local control.
    /// </summary>
    IEnumerator IEDelayUploadEBook()
    {
        yield return new WaitForSeconds(0.3f);
        ToolMgr.Ins.UploadFile(FileType.Picture, UploadFileCallBack);
        string filePath = Path.GetFullPath("D:\\1745916456502.png");
        OpenFileName ofn = new OpenFileName();
        // The size fields mirror the struct and its buffers: 256 characters for file and 64 for
        // fileTitle.
        ofn.structSize = Marshal.SizeOf(ofn);
        // The filter pairs a label with its patterns, separated by a NUL character.
        ofn.filter = "图片文件(*.jpg*.png*.jpeg)\0*.jpg;*.png;*.jpeg";
        ofn.file = new string(new char[256]);
        ofn.maxFile = ofn.file.Length;
        ofn.fileTitle = new string(new char[64]);
        ofn.maxFileTitle = ofn.fileTitle.Length;

        // The file is opened read-only and read whole into one array. The int cast on the length
        // limits the read to files below 2 GB.
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        byte[] filebytes = new byte[fileStream.Length];
        fileStream.Read(filebytes, 0, (int)fileStream.Length); //读取后，filebytes保存文件全部数据
        fileStream.Close();
        fileStream.Dispose();
        int width = 100;
        int height = 100;
        Texture2D tex2 = new Texture2D(width, height);
        tex2.LoadImage(filebytes);
        Sprite sprite = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), new Vector2(0.5f, 0.5f));
        // Fits the thumbnail to 120 on its longer side, so an 800 by 600 image gives 120 by 90.
        int[] size = SetRelativeLength(120, sprite.texture);
        tex2.filterMode = FilterMode.Point;
        // Blit scales the image into a render texture of thumbnail size, and ReadPixels copies
        // that into thumbnail.
        RenderTexture renderTexture = RenderTexture.GetTemporary(size[0], size[1]);
        renderTexture.filterMode = FilterMode.Point;
        RenderTexture.active = renderTexture;
        Graphics.Blit(tex2, renderTexture);

        Texture2D thumbnail = new Texture2D(size[0], size[1]);
        thumbnail.ReadPixels(new Rect(0, 0, size[0], size[1]), 0, 0);
        thumbnail.Apply();

        // The thumbnail name is "Picture thumbnail_" followed by the part of fileTitle before the
        // first dot.
        string[] msgArr = ofn.fileTitle.Split('.');
        string fileName = "Picture thumbnail_" + msgArr[0];
        string uploadPicPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        string thumbnailPath = uploadPicPath + "/" + fileName + ".png";
        if (!Directory.Exists(uploadPicPath))
        {
            Directory.CreateDirectory(uploadPicPath);
        }
        // A thumbnail that already has this name is kept as it is.
        if (!File.Exists(thumbnailPath))
        {
            File.WriteAllBytes(thumbnailPath, thumbnail.EncodeToPNG());

        }
        Debugger.Log("thumbnailPath======="+thumbnailPath);
        fileStream.Close(); //释放之前要关闭文件
        Debugger.Log("SavePicture  start  !");
        // uploadFileInfo carries the thumbnail, the raw bytes, the file struct and the EBook type
        // to the UISetPictDescribeAndUrl panel opened next.
        LocalData.uploadFileInfo.texture2D = thumbnail;
        LocalData.uploadFileInfo.fileBytes = filebytes;
        LocalData.uploadFileInfo.openFileName = ofn;
        LocalData.uploadFileInfo.fileType = FileType.EBook;
        LocalData.uploadFileInfo.thumbnailPath = thumbnailPath;
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetPictDescribeAndUrl, null);
        // Sets the local interaction flags. It also sends the same values through the local
        // MirrorPlayer's Cmd methods when a local player with that component exists.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer != null)
        {
            if (localPlayer.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer myPlayer = localPlayer.GetComponent<MirrorPlayer>();
                myPlayer.CmdSetOtherInteracBool(true);
                myPlayer.CmdSetCanCtrlUserBool(false);
            }
        }
        
    }

    /// <summary>
    /// Deletes an e-book page by page. It splits url on '|' and posts one delete request per page
    /// id, calling the callback for each response whose message is OK. An empty url sends nothing
    /// and never calls the callback.
    /// </summary>
    IEnumerator deleteBookImages(string guids, Action DeleteSpaceFileCallBack)
    {
        // Yields once, so the requests start on the next frame rather than inside the click
        // handler.
        yield return null;
        if (!string.IsNullOrEmpty(url))
        {
            // Example: url "p1|p2" sends two requests, with pageUuid=p1 and then pageUuid=p2. If
            // both answer OK, DeleteSpaceFileCallBack runs twice.
            string[] guidList = url.Split('|');
            Debugger.Log("deleteBookImages  url :" + url + "   guidList.Length:" + guidList.Length);
            foreach (var pageUuid in guidList)
            {
                try
                {
                    // The query carries the user id, the session id and the page id, with
                    // deleteAllBook=1.
                    string serverUrl = "https://www.artspace.example/api/v1/game/ebook/delete?userId="+GameStart.CurrentUserId+ "&sessionId="+GameStart.SessionId+"&guid=null&deleteAllBook=1&pageUuid="+pageUuid;
                    // Only the part before '?' is logged, so the ids in the query stay out of the
                    // log.
                    Debugger.Log("deleteBookImages  serverUrl :" + serverUrl.Split('?')[0]);
                    string requestJson = "";
                    try
                    {
                        string url = serverUrl;
                        // Both settings are static on ServicePointManager. They hold for every
                        // later HttpWebRequest in the process, not just this one.
                        ServicePointManager.SecurityProtocol = (SecurityProtocolType)(48 | 192 | 768 | 3072);
                        // CheckValidationResult accepts a certificate only when no SSL policy
                        // errors are reported.
                        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                        // 设置参数  
                        //设置请求的方法  
                        httpWebRequest.Method = "POST";
                        httpWebRequest.ContentType = "application/json";
                        // GetResponse blocks until the server answers, so each page's request
                        // holds up the frame it runs in.
                        HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                        string strEncoding = httpWebResponse.ContentEncoding;
                        // A missing Content-Encoding header falls back to UTF-8 for reading the
                        // body.
                        if (strEncoding == null || strEncoding.Length < 1)
                        {
                            strEncoding = "UTF-8"; //默认编码
                        }

                        requestJson = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.GetEncoding(strEncoding)).ReadToEnd();
                    }
                    catch (Exception ex)
                    {
                        Debugger.Log(" deleteBookImages error:ex!" + ex);
                    }
                    Debugger.Log(" deleteBookImages requestJosn:" + requestJson);
                    // A failed request leaves requestJson empty, so parsing throws. The outer
                    // catch logs that and moves on to the next page id.
                    string message = Mapbox.Json.Linq.JObject.Parse(requestJson)["message"].ToString();
                    // Only a message of exactly OK counts as success. Any other reply is just
                    // logged, and the loop moves to the next page.
                    if ("OK".Equals(message))
                    {
                        DeleteSpaceFileCallBack();
                    }
                    Debugger.Log(" getBookImages message:" + message);
                }
                catch (Exception e)
                {
                    Debugger.Log("deleteBookImages  error ! error:" + e);
                }
            }
        }
    }
    
    /// <summary>
    /// Scales a texture's size so its longer side equals fixedLength, keeping the aspect ratio.
    /// With 120, 800x600 gives [120, 90], 300x1000 gives [36, 120] and a square gives [120, 120].
    /// The divisor is always the larger side, so a zero width or height gives 0 for that side; 0x0
    /// takes the square branch.
    /// </summary>
    public int[] SetRelativeLength(float fixedLength, Texture origTexture)
    {
        float newX = 0f;
        float newY = 0f;

        float origX = origTexture.width;
        float origY = origTexture.height;

        if (origX > origY)
        {
            newX = fixedLength;
            newY = origY * fixedLength / origX;
        }
        if (origY > origX)
        {
            newY = fixedLength;
            newX = origX * fixedLength / origY;
        }
        if (origX == origY)
            newX = newY = fixedLength;
        // Truncation drops fractions. For 700x600 with 120, the height is 600*120/700 = 102.86,
        // stored as 102.
        return new[] { (int)Math.Truncate(newX), (int)Math.Truncate(newY) };
    }
    
    /// <summary>
    /// Posts a request for one e-book's info with a fixed guid and logs the data field of the
    /// reply. When the request fails, requestJson stays empty, so JObject.Parse throws and the
    /// outer catch logs it.
    /// </summary>
    private void getBookImages() 
    {
        try
        {
            string uuid = "7046b58f-5210-427a-9e2a-5f8983c92365";
            string serverUrl = "https://www.artspace.example/api/v1/game/ebook/ebookInfo?userId="+GameStart.CurrentUserId+ "&sessionId="+GameStart.SessionId+"&guid="+uuid;
            Debugger.Log("getBookImages  serverUrl :" + serverUrl.Split('?')[0]);
            string requestJson = "";
            try
            {
                string url = serverUrl;
                //创建一个HTTP请求  
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(48 | 192 | 768 | 3072);
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                // 设置参数  
                //设置请求的方法  
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string strEncoding = httpWebResponse.ContentEncoding;
                if (strEncoding == null || strEncoding.Length < 1)
                {
                    strEncoding = "UTF-8"; //默认编码
                }

                requestJson = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.GetEncoding(strEncoding)).ReadToEnd();
            }
            catch (Exception ex)
            {
                Debugger.Log(" getBookImages error:ex!" + ex);
            }
            Debugger.Log(" getBookImages requestJosn:" + requestJson);
            string data = Mapbox.Json.Linq.JObject.Parse(requestJson)["data"].ToString();
            Debugger.Log(" getBookImages data:" + data);
        }
        catch (Exception e)
        {
            Debugger.Log("appAfterPay  error ! error:" + e);
        }
    }
    
    /// <summary>
    /// Installed as the process-wide certificate check. It returns true only when SslPolicyErrors
    /// is None, so a name mismatch, a chain error or a missing certificate rejects the connection.
    /// </summary>
    private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }
}
