/*
 * Maps string keys to Unity objects assigned in the serialized data list. A private dictionary is
 * rebuilt after each deserialization so lookups by key go through it. When keys repeat, the first
 * entry wins, and unknown keys return null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

// 面板关联
public class ReferenceCollector:MonoBehaviour,ISerializationCallbackReceiver
{
    // ⽅便从 编辑器窗口显示赋值 ，不太好看⾃⼰实现
    public List<ReferenceCollectorData> data = new List<ReferenceCollectorData>();

    // 字典⽅便 代码⾥调⽤获取引⽤
    private readonly Dictionary<string, Object> dict = new Dictionary<string, Object>();

    public T Get<T>(string key) where T:class
    {
        Object dummy;
        if (!dict.TryGetValue(key,out dummy))
        {
            return null;
        }

        // The as cast returns null when the stored object is not a T, so a wrong type looks the
        // same to callers as a missing key.
        return dummy as T;
    }

    public Object GetObject(string key)
    {
        Object dummy;
        if (!dict.TryGetValue(key, out dummy))
        {
            return null;
        }

        return dummy;
    }
    
    public void OnBeforeSerialize() 
    { }

    /// <summary>
    /// Entries added to data at runtime reach the dictionary only at the next deserialization.
    /// </summary>
    public void OnAfterDeserialize()
    {
        dict.Clear();
        foreach (var referenceCollectorData  in data)
        {
            if(dict.ContainsKey(referenceCollectorData.key))
            {
                continue;
            }
            dict.Add(referenceCollectorData.key,referenceCollectorData.gameObject);
        }
    }
}
