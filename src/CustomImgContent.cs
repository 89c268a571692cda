/*
 * Fills this container with image tiles: one per name in LocalData.defaultSpritesNames, then one
 * per file that ToolMgr lists for FileType.Picture, built from a thumbnail cached on disk or
 * downloaded. OnEnable starts the default-tile coroutine, which ends by requesting the file list.
 * The list's callback passes it to DownloadSpaceFiles, which starts one IECreateUICustomImgItem
 * coroutine per file. Prefabs and sprites are shared through the MS.AssetMgr dictionary, which is
 * checked before any YooAssets load and filled after it. Two counters let the last uploaded tile
 * switch back on the module toggles that filling switched off.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using YooAsset;

public class CustomImgContent : MonoBehaviour
{
    /// <summary>
    /// Holds the CustomImgItem of every tile this component creates, default and uploaded alike,
    /// appended as each tile is finished.
    /// </summary>
    public List<CustomImgItem> customImgItemsList = new List<CustomImgItem>();

    public ObjectType objectType;

    /// <summary>
    /// Tiles finished for the current file list. DownloadSpaceFiles resets this to 0 and sets the
    /// total to the list length, and each IECreateUICustomImgItem run adds one.
    /// </summary>
    private int currDownloadFilesCount = 0;
    private int totalDownloadFilesCount = 0;

    void OnEnable()
    {
        // Runs on every enable, so the tiles are rebuilt each time the panel is shown again.
        StartCoroutine("IECreateUICustomImgItems");
    }

    void OnDisable()
    {
        // Only an NFT-picture panel ends the MetaMask session on disable. It also hides the
        // MetaMask UI, if one is in the scene, by disabling its Canvas rather than destroying it.
        if (objectType == ObjectType.ObjNFTPict)
        {
            MetaMaskController.Ins.EndSession();

            var uiHandler = GameObject.FindObjectOfType<MetaMask.Transports.Unity.UI.MetaMaskUnityUIHandler>();
            if (uiHandler != null)
            {
                uiHandler.GetComponent<Canvas>().enabled = false;
            }
        }
    }

    IEnumerator IECreateUICustomImgItems()
    {
        yield return new WaitForSeconds(0.1f);

        // Other object types get no tiles and leave the toggles untouched.
        if (objectType == ObjectType.Picture || objectType == ObjectType.CustomImg)
        {
            if (MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
            {
                MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(false);
            }

            // Removes every earlier tile but the first child. Destroy takes effect at the end of
            // the frame, so childCount and the child indices stay fixed while this loop runs.
            if (transform.childCount > 1)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (i != 0)
                    {
                        Destroy(transform.GetChild(i).gameObject);
                    }
                }
            }

            // An empty name list skips straight to requesting the uploaded files.
            string[] pictSprites = LocalData.defaultSpritesNames;
            if (pictSprites.Length > 0)
            {
                for (int i = 0; i < pictSprites.Length; i++)
                {
                    string customImgAssetName = "CustomImgItem";
                    var assetsDict = MS.AssetMgr.Ins.assetObjsDict;
                    GameObject customImgItemObj;
                    // The item prefab comes from the shared cache when present. Otherwise it is
                    // loaded through YooAssets and the coroutine waits on the handle.
                    if (assetsDict.ContainsKey(customImgAssetName))
                    {
                        customImgItemObj = Instantiate(assetsDict[customImgAssetName] as GameObject);
                        customImgItemObj.name = customImgAssetName;
                    }
                    else
                    {
                        AssetHandle CustomImgItemHandle = YooAssets.LoadAssetAsync<GameObject>(customImgAssetName);
                        yield return CustomImgItemHandle;

                        // Checked again after the yield because another coroutine may have cached
                        // the same key meanwhile, and Dictionary.Add throws on a duplicate key.
                        if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(customImgAssetName))
                        {
                            MS.AssetMgr.Ins.assetObjsDict.Add(customImgAssetName, CustomImgItemHandle.AssetObject);
                        }

                        customImgItemObj = Instantiate(CustomImgItemHandle.AssetObject as GameObject);
                        customImgItemObj.name = CustomImgItemHandle.AssetObject.name;
                    }

                    customImgItemObj.transform.SetParent(this.transform, false);
                    customImgItemObj.transform.localScale = Vector3.one;

                    Sprite customImgSprite = null;
                    string customImgName = pictSprites[i];
                    if (assetsDict.ContainsKey(customImgName))
                    {
                        // A cached sprite is copied with Instantiate before being renamed, while a
                        // freshly loaded one is used and renamed as is.
                        customImgSprite = Instantiate(assetsDict[customImgName] as Sprite);
                        customImgSprite.name = customImgName;
                    }
                    else
                    {
                        AssetHandle customImgSpriteHandle = YooAssets.LoadAssetAsync<Sprite>(customImgName);
                        yield return customImgSpriteHandle;

                        if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(customImgName))
                        {
                            MS.AssetMgr.Ins.assetObjsDict.Add(customImgName, customImgSpriteHandle.AssetObject);
                        }

                        customImgSprite = customImgSpriteHandle.AssetObject as Sprite;
                        customImgSprite.name = customImgName;
                    }

                    // Default tiles get null FileData and an empty id, whereas uploaded tiles get
                    // both.
                    customImgItemObj.GetComponent<CustomImgItem>().SetCustomImgInfo(customImgSprite, customImgSprite.name, objectType, null, "");
                    customImgItemsList.Add(customImgItemObj.GetComponent<CustomImgItem>());
                }
            }

            // Called only after every default tile exists, so uploaded tiles follow them in the
            // list and under this transform.
            CreateUploadedFilesUICustomImgItems();
        }
    }

    void CreateUploadedFilesUICustomImgItems()
    {
        ToolMgr.Ins.GetSpaceFilesData(FileType.Picture, GetSpaceFilesDataCallBack);
    }

    void GetSpaceFilesDataCallBack(SpaceFiles spaceFiles)
    {
        Debugger.Log("Get space file success");
        DownloadSpaceFiles(spaceFiles, true);
    }

    public void DownloadSpaceFiles(SpaceFiles spaceFiles, bool isDownloadThumbnailFile)
    {
        if (spaceFiles.data.Count > 0)
        {
            List<FileData> files = spaceFiles.data;

            // Counters restart for every list. For example, 3 files set the total to 3, and the
            // toggles come back when the third tile is made, whether it came from disk or from a
            // download.
            totalDownloadFilesCount = files.Count;
            currDownloadFilesCount = 0;

            for (int i = 0; i < files.Count; i++)
            {
                // Entries whose fileType string is neither Picture nor Video stay FileType.None.
                FileType fileType = FileType.None;
                switch (files[i].fileType)
                {
                    case "Picture":
                        fileType = FileType.Picture;
                        break;
                    case "Video":
                        fileType = FileType.Video;
                        break;
                }

                // With isDownloadThumbnailFile false, nothing is loaded or downloaded for any
                // file.
                if (isDownloadThumbnailFile)
                {
                    string uploadedThumbnailPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                    if (!Directory.Exists(uploadedThumbnailPath))
                    {
                        Directory.CreateDirectory(uploadedThumbnailPath);
                    }

                    // The cache name joins the user id and file id; for example, user id 7 and
                    // file id 42 give "Picture thumbnail_7_42.png". IECreateUICustomImgItem writes
                    // Picture thumbnails under this same name.
                    string pathFile = uploadedThumbnailPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + files[i].id + ".png";

                    if (File.Exists(pathFile))
                    {
                        byte[] texBytes = File.ReadAllBytes(pathFile);
                        // The 100x100 size is only initial, because LoadImage resizes the texture
                        // to the decoded image.
                        Texture2D texture = new Texture2D(100, 100);
                        texture.LoadImage(texBytes);

                        CreateUICustomImgItem(fileType, files[i], files[i].id, texture);
                    }
                    else
                    {
                        // On completion DownloadSpaceThumbnailCallBack receives the raw bytes and
                        // builds the tile the same way as the disk branch.
                        ToolMgr.Ins.DownloadSpaceFile(fileType, files[i], files[i].id, isDownloadThumbnailFile, DownloadSpaceThumbnailCallBack);
                    }
                }
            }
        }
        else
        {
            if (MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
            {
                MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
            }
        }
    }

    void DownloadSpaceThumbnailCallBack(FileType fileType, FileData fileData, string id, byte[] bytes)
    {
        // As in the cached-file branch, the texture takes the size of the decoded image.
        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytes);

        CreateUICustomImgItem(fileType, fileData, id, texture2D);
    }

    public void CreateUICustomImgItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        StartCoroutine(IECreateUICustomImgItem(fileType, fileData, id, texture2D));
    }

    IEnumerator IECreateUICustomImgItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        yield return new WaitForSeconds(0.01f);

        GameObject customImgItemObj = null;

        string customImgAssetName = "CustomImgItem";
        var assetsDict = MS.AssetMgr.Ins.assetObjsDict;
        if (assetsDict.ContainsKey(customImgAssetName))
        {
            customImgItemObj = Instantiate(assetsDict[customImgAssetName] as GameObject);
            customImgItemObj.name = customImgAssetName;
        }
        else
        {
            AssetHandle CustomImgItemHandle = YooAssets.LoadAssetAsync<GameObject>(customImgAssetName);
            yield return CustomImgItemHandle;

            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(customImgAssetName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(customImgAssetName, CustomImgItemHandle.AssetObject);
            }

            customImgItemObj = Instantiate(CustomImgItemHandle.AssetObject as GameObject);
            customImgItemObj.name = CustomImgItemHandle.AssetObject.name;
        }

        customImgItemObj.transform.SetParent(this.transform, false);
        customImgItemObj.transform.localScale = Vector3.one;

        string imgItemName = "";
        // The sprite spans the whole texture, with its pivot at the centre.
        Sprite customImgSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

        string uploadedThumbnailPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(uploadedThumbnailPath))
        {
            Directory.CreateDirectory(uploadedThumbnailPath);
        }
        string pathFile = "";
        switch (fileType)
        {
            case FileType.Picture:
                imgItemName = "Picture";
                pathFile = uploadedThumbnailPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" + id + ".png";
                break;
            case FileType.Video:
                imgItemName = "Video";
                pathFile = uploadedThumbnailPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" + id + ".png";
                break;
        }

        // Only a downloaded thumbnail needs writing, since one read from the cache already exists
        // at this path and is not rewritten. Video entries are saved under a Video-named file
        // instead.
        if (!File.Exists(pathFile))
        {
            File.WriteAllBytes(pathFile, texture2D.EncodeToPNG());
        }

        // Tile names take the form type-id, for example "Picture-42".
        imgItemName = imgItemName + "-" + id;

        customImgItemObj.GetComponent<CustomImgItem>().SetCustomImgInfo(customImgSprite, imgItemName, objectType, fileData, id);
        customImgItemsList.Add(customImgItemObj.GetComponent<CustomImgItem>());

        currDownloadFilesCount++;

        // The module toggles switched off when the panel fills stay off until every listed
        // uploaded file has produced a tile. With no uploaded files, DownloadSpaceFiles switches
        // them on instead, as this point is never reached.
        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            if (MS.UIMgr.Ins.GetUI<UIObjectModule>() != null)
            {
                MS.UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
            }
        }
    }
}
