using UnityEngine;

/// <summary>
/// 创建空间里的物体：有预制体就实例化，没有（图片、视频、会议室、电台、画板）就建一个空物体，
/// 挂到 parent 下并设置本地位置、缩放、旋转。
/// </summary>
public class ObjectFactory
{
    private static ObjectFactory ins;
    public static ObjectFactory Ins
    {
        get { return ins ?? (ins = new ObjectFactory()); }
    }

    /// <param name="objType">(int)ObjectType</param>
    /// <param name="prefab">预制体，可为 null</param>
    /// <param name="state">物体状态（空间加载时为 0）</param>
    /// <param name="productId">产品 id，没有产品为 -1</param>
    /// <param name="belong">所属，如 "space"</param>
    /// <param name="objName">物体名或标记（道具名、"zoom"）</param>
    /// <param name="width">图片、视频的宽</param>
    /// <param name="height">图片、视频的高</param>
    /// <param name="assetName">图片、视频的名称</param>
    /// <param name="link">图片、视频的链接</param>
    public GameObject CreateObject(int objType, GameObject prefab, Transform parent, Vector3 localPosition, Vector3 localScale, Vector3 localEulerAngles,
        int state, int productId, string belong, string objName, float width = 0, float height = 0, string assetName = "", string link = "")
    {
        ObjectType type = (ObjectType)objType;
        GameObject obj = prefab != null ? Object.Instantiate(prefab) : new GameObject();
        string name = !string.IsNullOrEmpty(objName) ? objName : assetName;
        obj.name = string.IsNullOrEmpty(name) ? type.ToString() : type + "_" + name;
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = localPosition;
        obj.transform.localScale = localScale;
        obj.transform.localEulerAngles = localEulerAngles;
        return obj;
    }
}
