/*
 * A lazily created singleton holds the base product configs; the list starts empty and is read and
 * filled through the public field.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 基础道具的产品配置：每个道具的 AssetBundle 物体名、加载地址，以及未购买时用的免费版地址。
/// </summary>
public class ProductCtrl
{
    private static ProductCtrl ins;
    public static ProductCtrl Ins
    {
        get { return ins ?? (ins = new ProductCtrl()); }
    }

    public List<BaseProductConfigInfo> baseProductConfigInfos = new List<BaseProductConfigInfo>();
}

/// <summary>
/// Serializable, so Unity's serializer can fill these entries from data.
/// </summary>
[Serializable]
public class BaseProductConfigInfo
{
    public string AssetBundleObjName;
    /// <summary>加载地址；为空时用 free</summary>
    public string addr;
    /// <summary>免费版的地址</summary>
    public string free;
}
