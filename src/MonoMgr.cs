using UnityEngine;

/// <summary>
/// 全局 Mono 管理：a GameObject kept across scenes, used as the parent of objects that are put
/// aside (hidden placeholders). Created on first use.
/// </summary>
public class MonoMgr : MonoBehaviour
{
    private static MonoMgr ins;

    public static MonoMgr Ins
    {
        get
        {
            if (ins == null)
            {
                GameObject go = new GameObject(nameof(MonoMgr));
                DontDestroyOnLoad(go);
                ins = go.AddComponent<MonoMgr>();
            }
            return ins;
        }
    }

    private void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
    }
}
