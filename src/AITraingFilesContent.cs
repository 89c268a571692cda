/*
 * Fills the AI training file panel with the current space's documents. Each time the panel is
 * enabled, it removes all entries but the first child. It then requests the space's files from the
 * server and writes each one's text into a temporary folder, unless that file already exists. Then
 * it adds a name-only AIFile entry per document. AIFile also calls CreateUICustomFileItem after an
 * upload. The two counters tell when all expected entries exist, at which point the object
 * module's toggles are turned back on.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using YooAsset;
using MS;

/// <summary>
/// AI物品内容
/// </summary>
public class AITraingFilesContent : MonoBehaviour
{

    /// <summary>
    /// Each AIFile created by this panel is appended here.
    /// </summary>
    public List<AIFile> fileItemsList = new List<AIFile>();

    public Texture2D txt2D;

    public Texture2D doc2D;

    //服务器查询到的文件
    private AIUploadToESFiles historyFilesOnServer;
    /// <summary>
    /// totalDownloadFilesCount is set to the number of server files minus any rejected names.
    /// currDownloadFilesCount rises by one per created entry. When it reaches the total, the
    /// toggles are enabled. For example, 3 files with one rejected name give a total of 2.
    /// </summary>
    private int currDownloadFilesCount;
    private int totalDownloadFilesCount;
    private void OnEnable()
    {
        // Started by name, so it runs again on every enable and can be stopped by the same string.
        StartCoroutine("LoadExistedFilesOnServer");
    }

    /// <summary>
    /// 查询AI Training Content
    /// </summary>
    private IEnumerator LoadExistedFilesOnServer()
    {
        yield return new WaitForSeconds(0.1f);

        //移除旧显示栏
        if (this.transform.childCount > 1)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every child after index 0 is reached.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                if (i != 0)
                {
                    Destroy(this.transform.GetChild(i).gameObject);
                }
            }
        }

        //获取space信息
        SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
        if (spaceTemplate != null && !string.IsNullOrEmpty(spaceTemplate.spaceId))
        {
            // The request runs as a separate coroutine, and its result arrives in
            // GetSpaceFilesDataCallBack.
            ServerSpaceDataRequester serverSpaceDataRequester = new ServerSpaceDataRequester();
            StartCoroutine(serverSpaceDataRequester.GetSpaceDocumentFiles(spaceTemplate.spaceId, GetSpaceFilesDataCallBack));
        }
        else
        {
            Debugger.Log("LoadExistedFilesOnServer error:spaceTemplate.spaceId is null.");
        }
    }

    private void GetSpaceFilesDataCallBack(AIUploadToESFiles spaceFiles)
    {
        Debugger.Log("Get space file success");
        DownloadSpaceFiles(spaceFiles, true);
    }

    /// <summary>
    /// 下载空间文件，用于大厅展示缩略图
    /// </summary>
    /// <param name="spaceFiles"></param>
    /// <param name="isDownloadThumbnailFile"></param>
    public void DownloadSpaceFiles(AIUploadToESFiles spaceFiles, bool isDownloadThumbnailFile)
    {
        // With zero server files, nothing is created and the toggles are not changed here.
        if (spaceFiles.data.Count > 0)
        {
            List<TrainingVectorData> datas = spaceFiles.data;
            totalDownloadFilesCount = datas.Count;
            //下载Storage内所有文件到本地路径（应为Tem）
            for (int i = 0; i < datas.Count; i++)
            {
                // Only the true case does any work. The shown caller always passes true.
                if (isDownloadThumbnailFile)
                {
                    string destInPath = ConstDef.DownloadTempFilePath + "/UploadedAIESFiles";
                    if (!Directory.Exists(destInPath))
                    {
                        Directory.CreateDirectory(destInPath);
                    }
                    // For example, a server name "notes.txt" becomes
                    // "<temp>/UploadedAIESFiles/notes.txt".
                    string tPath = destInPath + "/" + datas[i].fileName;
                    if (!IsPathInFolder(destInPath, tPath))
                    {
                        Debugger.Log("DownloadSpaceFiles skipped file with invalid name:" + datas[i].fileName);
                        totalDownloadFilesCount = totalDownloadFilesCount - 1;
                        continue;
                    }
                    // An existing local copy is kept as it is, so newer server text for the same
                    // name is not written.
                    if (!File.Exists(tPath))
                    {
                        File.WriteAllText(tPath, datas[i].text);
                    }
                    //添加UI图标
                    CreateUICustomFileItem(FileType.Document, datas[i].fileName, tPath, "1");
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the full path stays inside the folder. "a.txt" passes, "../a.txt"
    /// resolves outside and fails, and a name with no file part, such as one ending in a separator,
    /// fails. The appended separator stops a sibling folder such as "UploadedAIESFilesX" from
    /// matching by prefix.
    /// </summary>
    private static bool IsPathInFolder(string folder, string filePath)
    {
        if (string.IsNullOrEmpty(Path.GetFileName(filePath)))
        {
            return false;
        }
        string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fileFull = Path.GetFullPath(filePath);
        return fileFull.StartsWith(baseFull, System.StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The coroutine runs on this component, even when another object such as AIFile calls this
    /// method, so it stops if this panel is deactivated.
    /// </summary>
    public void CreateUICustomFileItem(FileType fileType, string fileName, string filePath, string id)
    {
        StartCoroutine(IECreateUIFileItemNameOnly(fileType, fileName, filePath, id));
    }

    private IEnumerator IECreateUIFileItem(FileType fileType, string fileName, string filePath, string id)
    {
        yield return new WaitForSeconds(0.01f);
        GameObject customImgGO = null;
        string customImgAssetName = "CustomFileItem";
        var assetObjsDict = AssetMgr.Ins.assetObjsDict;
        if (assetObjsDict.ContainsKey(customImgAssetName))
        {
            customImgGO = GameObject.Instantiate(assetObjsDict[customImgAssetName] as GameObject);
            customImgGO.name = customImgAssetName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(customImgAssetName);
            yield return handle;

            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(customImgAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(customImgAssetName, handle.AssetObject);
            }
            customImgGO = GameObject.Instantiate(handle.AssetObject as GameObject);
            customImgGO.name = handle.AssetObject.name;
        }
        customImgGO.transform.parent = this.transform;
        customImgGO.transform.localScale = Vector3.one;
        Sprite sprite;
        if (fileName.EndsWith(".txt"))
        {
            sprite = Sprite.Create(txt2D, new Rect(0, 0, txt2D.width, txt2D.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            sprite = Sprite.Create(doc2D, new Rect(0, 0, doc2D.width, doc2D.height), new Vector2(0.5f, 0.5f));
        }

        AIFile aiFile = customImgGO.GetComponent<AIFile>();
        if (aiFile != null)
        {
            aiFile.SetAIFileInfo(sprite, fileName, ObjectType.Document, filePath, id);
            fileItemsList.Add(aiFile);
        }
        else
        {
            Debugger.Log("AITraingFilesContent.IECreateUIFileItem:AIFile is null.");
        }
        currDownloadFilesCount = currDownloadFilesCount + 1;
        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            if (UIMgr.Ins.GetUI<UIObjectModule>() != null)
            {
                UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
            }
        }

    }

    /// <summary>
    /// Creates one "CustomFileItem" entry under this panel. It uses the prefab cached in AssetMgr,
    /// or loads it through YooAssets and caches it, and then gives the entry its name, path and id.
    /// </summary>
    private IEnumerator IECreateUIFileItemNameOnly(FileType fileType, string fileName, string filePath, string id)
    {
        yield return new WaitForSeconds(0.01f);
        GameObject customImgGO = null;
        string customImgAssetName = "CustomFileItem";
        var assetObjsDict = AssetMgr.Ins.assetObjsDict;
        if (assetObjsDict.ContainsKey(customImgAssetName))
        {
            customImgGO = GameObject.Instantiate(assetObjsDict[customImgAssetName] as GameObject);
            customImgGO.name = customImgAssetName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(customImgAssetName);
            yield return handle;

            // Checked again after the asynchronous load because another entry's coroutine may have
            // cached the prefab in the meantime, and a second Add would throw.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(customImgAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(customImgAssetName, handle.AssetObject);
            }
            customImgGO = GameObject.Instantiate(handle.AssetObject as GameObject);
            customImgGO.name = handle.AssetObject.name;
        }
        // Setting the parent this way keeps the world transform, so the scale is reset to one
        // afterwards.
        customImgGO.transform.parent = this.transform;
        customImgGO.transform.localScale = Vector3.one;

        AIFile aiFile = customImgGO.GetComponent<AIFile>();
        if (aiFile != null)
        {
            aiFile.SetAIFileName(fileName, ObjectType.Document, filePath, id);
            fileItemsList.Add(aiFile);
        }
        else
        {
            Debugger.Log("AITraingFilesContent.IECreateUIFileItem:AIFile is null.");
        }
        // Counted even when the prefab has no AIFile, so the toggles still come back once the
        // expected number of entries is reached.
        currDownloadFilesCount = currDownloadFilesCount + 1;
        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            if (UIMgr.Ins.GetUI<UIObjectModule>() != null)
            {
                UIMgr.Ins.GetUI<UIObjectModule>().SetTogglesState(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
