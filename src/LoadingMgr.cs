/*
 * Builds a Resources path from a folder and a name, loads it asynchronously and passes the loaded
 * asset on.
 */
using System;
using UnityEngine;

/// <summary>
/// 从 Resources 加载资源：路径为 address/name，加载完成后回调（找不到时为 null）。
/// </summary>
public class LoadingMgr
{
    private static LoadingMgr ins;
    public static LoadingMgr Ins()
    {
        return ins ?? (ins = new LoadingMgr());
    }

    public void LoadResInResources(string address, string name, Action<UnityEngine.Object> callback)
    {
        // Trailing slashes are trimmed, so folder "UI/" or "UI" with name "Btn" both give
        // "UI/Btn".
        string path = string.IsNullOrEmpty(address) ? name : address.TrimEnd('/') + "/" + name;
        ResourceRequest request = Resources.LoadAsync(path);
        request.completed += op =>
        {
            callback?.Invoke(request.asset);
        };
    }
}
