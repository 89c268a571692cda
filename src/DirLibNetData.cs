/*
 * Plain data classes shaped like a paged server response for the 3D library: a status envelope
 * holds paging figures, and those hold a list of record entries, all as public fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ThreeDLibrary
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// The data object and both lists start non-null, so a response that omits them still leaves
    /// empty objects rather than null.
    /// </summary>
    public ThreeDLibraryInfoData data = new ThreeDLibraryInfoData();
}
public class ThreeDLibraryInfoData
{
    public int total;
    public int size;
    public int current;
    public string optimizeCountSql;
    public string searchCount;
    public string maxLimit;
    public string countId;
    public int pages;
    public List<ThreeDLibraryInfo> records = new List<ThreeDLibraryInfo>();
    public List<string> orders = new List<string>();
}

public class ThreeDLibraryInfo
{
    public string id;
    public string userId;
    public string name;
    public string fileName;
    public string Extensions;
    public string fileType;
    public string fileSize;
    public string thumbnailName;
    public string thumbnailSize;
    public string description;
    public string url;
    public string seo;
    public string parentMaterialId;
    public string modeltype;
}

/// <summary>
/// 排列方式
/// </summary>
public class Orders
{
}
