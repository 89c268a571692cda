/*
 * Ins creates the singleton and loads it from disk on first access. SetArtTexture finds or adds
 * the entry for an id, stamps it with the local time, and rewrites the whole JSON file on every
 * call. Load and Save log any exception instead of throwing. A failed load starts with an empty
 * list, and a failed save leaves the memory copy newer than the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 贴图管理：记下每件艺术品下载到的贴图（Base64）和下载时间，存到本地磁盘，
/// 下次启动时读回；超过 GameMgr.cacheDayCount 天的贴图由调用者重新下载。
/// </summary>
public class TextureMgr
{
    private static TextureMgr ins;

    public static TextureMgr Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new TextureMgr();
                ins.Load();
            }
            return ins;
        }
    }

    public DownLoadTextureContainers downLoadTextureContainers = new DownLoadTextureContainers();

    private static string SavePath => ConstDef.DownloadTempFilePath + "/DownLoadTextureContainers.json";

    /// <summary>
    /// 记下（或更新）一件艺术品的贴图，下载时间为现在，并存盘。
    /// </summary>
    public DownloadArtTexture SetArtTexture(int id, string base64)
    {
        // Ids stay unique in the list. A second call with the same id overwrites the Base64 and
        // the time instead of adding a duplicate.
        DownloadArtTexture artTexture = downLoadTextureContainers.downloadArtTextures.Find(t => t.id == id);
        if (artTexture == null)
        {
            artTexture = new DownloadArtTexture();
            artTexture.id = id;
            downLoadTextureContainers.downloadArtTextures.Add(artTexture);
        }
        artTexture.updateTime = DateTime.Now;
        artTexture.currDownloadBase64 = base64;
        Save();
        return artTexture;
    }

    private void Load()
    {
        try
        {
            if (File.Exists(SavePath))
            {
                // A file holding the JSON literal null deserializes to null, so the ?? keeps the
                // container non-null.
                downLoadTextureContainers = JsonConvert.DeserializeObject<DownLoadTextureContainers>(File.ReadAllText(SavePath)) ?? new DownLoadTextureContainers();
            }
        }
        catch (Exception e)
        {
            Debugger.LogError("TextureMgr load error:" + e.Message);
            downLoadTextureContainers = new DownLoadTextureContainers();
        }
    }

    private void Save()
    {
        try
        {
            // Creates the folder if it is missing. CreateDirectory does nothing when the folder
            // already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(downLoadTextureContainers));
        }
        catch (Exception e)
        {
            Debugger.LogError("TextureMgr save error:" + e.Message);
        }
    }
}

public class DownLoadTextureContainers
{
    public List<DownloadArtTexture> downloadArtTextures = new List<DownloadArtTexture>();
}

/// <summary>
/// 一件艺术品下载到的贴图。
/// </summary>
public class DownloadArtTexture
{
    public int id;
    public DateTime updateTime;
    public string currDownloadBase64;
}
