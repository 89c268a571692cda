/*
 * A plain data holder with no methods. Every field starts at its default (null, zero, or
 * ObjectType.None), so code that reads a field must check whether the generation step has filled
 * it yet.
 */
using TriLibCore;
using UnityEngine;

/// <summary>
/// 大世界里一个待生成的全局物体：服务器条目、解析出的物体数据，以及生成过程中用到的资源和结果
/// （MirrorPlayer.IEGetMyObjectsData 逐个填写）。
/// </summary>
public class SingleObjectsWithUserId
{
    /// <summary>服务器返回的物体条目（id、用户、坐标、json、点赞数、浏览数）</summary>
    public GameEditorMaterialInfo item;
    /// <summary>由 item.json 解析出的物体数据</summary>
    public SingleObjectTemplateDataInWorldMap dataInWorldMap;
    /// <summary>当前生成的那一个物体的数据</summary>
    public SingleObjectInWorld spaceObjData_Qi;
    public AssetLoaderOptions assetLoaderOptions;
    /// <summary>
    /// ObjectType.None marks an entry whose object type has not been assigned yet.
    /// </summary>
    public ObjectType objectType_Qi = ObjectType.None;

    public string objInWorldId;
    public string userId_Qi;
    public string fileID_Qi;
    public string displayName_Qi;
    public string fileName_Qi;
    /// <summary>
    /// Held as an unsigned ulong, so the size can never be negative.
    /// </summary>
    public ulong fileSize_Qi;
    public string describe_Qi;
    public string url_Qi;
    public string seo_Qi;
    /// <summary>
    /// The like and view counts stay 0 until they are set from the server entry.
    /// </summary>
    public int likes_Qi;
    public int views_Qi;

    /// <summary>本地缓存的模型或 AB 文件路径</summary>
    public string modelFilePath;
    /// <summary>TriLib 从磁盘加载模型的结果</summary>
    public AssetLoaderContext loadResult_Qi;
    /// <summary>加载出的预制体（模型或 AB 包内的物体）</summary>
    public GameObject prefab_Qi;
    /// <summary>预制体所在的 AB 包</summary>
    public AssetBundle ab_Qi;
    /// <summary>场景里实际显示的物体</summary>
    public GameObject spaceObject_Qi;
    /// <summary>低清版本的预制体（高清文件下载完之前使用）</summary>
    public GameObject lowQuaObj;
    /// <summary>临时代表物体（已生成的实例）</summary>
    public GameObject tempRepObj;
}
