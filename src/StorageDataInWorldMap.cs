/*
 * Data shapes for objects placed in the world map: a template holding a list of single object
 * records, each with file details, scale, a hidden flag and nested rotation, art, e-book and photo
 * booth data, plus a wrapper for photo booth entries.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 存取单个object数据的类型模板,可以批量存，但是数据比较大
/// 【2024-12-31】
/// </summary>
public class SingleObjectTemplateDataInWorldMap
{
    public List<SingleObjectInWorld> singleObjectsData=new List<SingleObjectInWorld>();
}
/// <summary>
/// 场景中的单个对象数据
/// 【2024-9-15】
/// </summary>
public class SingleObjectInWorld
{
    public string fileID;
    public string displayName;
    public string fileName;
    public ulong fileSize;
    public string objectType;
    public string describe;
    public float scale;
    /// <summary>
    /// 是否隐藏：0 时生成为 3D 库物体；1 时不生成，但 Photo 类型的照片生成为拍照亭
    /// </summary>
    public int isHidden;
    public Rota rotaData = new Rota();
    public ArtData artData = new ArtData();
    public EBookObjData eBookObjData = new EBookObjData();

    public PhotoBoothObjsData photoBoothObjsData = new PhotoBoothObjsData();
}

public class PhotoBoothObjsData
{
    public List<PhotoBoothObjData> data = new List<PhotoBoothObjData>();

}
