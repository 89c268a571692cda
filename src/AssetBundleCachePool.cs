/*
 * Keeps loaded asset bundle prefabs in a dictionary keyed by id and tracks the summed size of all
 * entries against a maximum given at construction. Adding an entry that would push the total over
 * that maximum first runs an eviction pass. The pass sorts entries by use count, then size, then
 * creation time, and drops them in that order until enough room is freed. Callers keep each use
 * count in step through the increase and decrease methods. Both eviction and explicit removal
 * unload the entry's bundle, and the data class holds one entry's id, count, size, time, prefab
 * and bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 对AB进行缓存池管理
/// </summary>
public class AssetBundleCachePool
{
    /// <summary>
    /// Entries are keyed by their own id field; currentPoolCapacity must equal the sum of sizes
    /// held here, so every add and remove adjusts both together.
    /// </summary>
    private Dictionary<string, AssetBundlePrefabData> ABCachePool = new Dictionary<string, AssetBundlePrefabData>();
    private ulong PoolCapacityMax;     //缓存池所能容纳的最大容量
    private ulong currentPoolCapacity;    //当前池子里占的容量

    public AssetBundleCachePool(ulong PoolCapacityMax)
    {
        this.PoolCapacityMax = PoolCapacityMax;
    }

    /// <summary>
    /// 查询是否存在
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool Contains(string id)
    {
        return ABCachePool.ContainsKey(id);
    }
    public GameObject GetAssetBundlePrefab(string id)
    {
       return ABCachePool[id].prefab;
    }
    public ulong GetAssetBundleSize(string id)
    {
        return ABCachePool[id].size;
    }
    /// <summary>
    /// 增加该模型预制体的引用次数
    /// </summary>
    /// <param name="id"></param>
    public void IncreaseReferenceCount(string id)
    {
        // Unknown ids are ignored silently here and in the decrease method, while the getters
        // above index directly and throw KeyNotFoundException.
        if (Contains(id))
        {
            ABCachePool[id].useCount++;

        }
    }

    /// <summary>
    /// 减少该模型预制体的引用次数
    /// </summary>
    /// <param name="id"></param>
    public void DecreaseReferenceCount(string id)
    {
        if (Contains(id))
        {
            ABCachePool[id].useCount--;
        }
    }

    public int GetReferenceCount(string id)
    {
        return ABCachePool[id].useCount;
    }

    public void AddAssetBundlePrefab(AssetBundlePrefabData assetBundle3DPrefabData)
    {
        // A duplicate id returns without touching size, eviction or the stored entry, so the first
        // object added for an id stays.
        if (!ABCachePool.ContainsKey(assetBundle3DPrefabData.id))//防止重复添加
        {
            // Example: maximum 100, current 90, new size 25 gives 115 > 100, so eviction is asked
            // to make room for 25.
            if (currentPoolCapacity + assetBundle3DPrefabData.size > PoolCapacityMax)//池子里空间不足
            {
                AutoRemoveAssetBundlePrefab(assetBundle3DPrefabData.size);//则优先删除引用次数=0 的预制体，如果引用次数全部>0 ，则按照优先级来删除
            }

            // The entry is added whether or not eviction freed the full amount.
            ABCachePool.Add(assetBundle3DPrefabData.id, assetBundle3DPrefabData);
            currentPoolCapacity += assetBundle3DPrefabData.size;//增加池子里占用的总容量
        }
    }

    public void RemoveAssetBundlePrefab(string id)
    {
        AssetBundlePrefabData assetBundle3DPrefabData = ABCachePool[id];
        // Size comes off the total together with the dictionary removal so the running sum stays
        // matched to the entries.
        currentPoolCapacity -= assetBundle3DPrefabData.size;//将预制体大小，从池子总量大小里面删除
        ABCachePool.Remove(id);
        assetBundle3DPrefabData.prefab = null;
       if (assetBundle3DPrefabData.AB!=null)
        {
            // Unload(true) also destroys objects already loaded from the bundle, not only the
            // bundle data.
            assetBundle3DPrefabData.AB.Unload(true);
        }
    }


    /// <summary>
    /// 自动删除模型预制体
    /// </summary>
    /// <param name="size"></param>
    private void AutoRemoveAssetBundlePrefab(ulong size)
    {
        //该方法是思路，先按照模型预制体的使用次数进行升序排序，再按照创建时间和预制体大小，进行优先级排序
        ulong FreeSpace = PoolCapacityMax - currentPoolCapacity;//目前池子里空余大小
        // With the numbers above, FreeSpace is 100 - 90 = 10 and RemoveSpace is 25 - 10 = 15;
        // while the total is within the maximum, being called only after current plus size exceeds
        // it makes this unsigned difference at least 1.
        ulong RemoveSpace = size - FreeSpace;//（这个预制体的大小-池子里的空余大小）= 需要删除的预制体大小 

        if (RemoveSpace <= 0)
        {
            //不需要删除，池子里已经有足够的空间
            return;
        }

        //先将需要删除的预制体，在PrefabsCachePool，按照useCount升序排序（默认是按照key 0~n排序的）
        List<AssetBundlePrefabData> AssetBundlePrefabDataValues = ABCachePool.Values.ToList();//获取value的列表形式
        // Order is lowest useCount first, then larger size first, then older creationTime first.
        // Example: A(use 0, size 5), B(use 0, size 8), C(use 2, size 1) sort as B, A, C, so idle
        // entries go before in-use ones, but in-use ones are still removed if the idle ones do not
        // free enough.
        AssetBundlePrefabDataValues.Sort((a, b) =>
        {
            int c = a.useCount.CompareTo(b.useCount);
            if (c != 0)
            {
                return c;
            }

            int c1 = b.size.CompareTo(a.size);
            if (c1 != 0)
            {
                return c1;
            }

            return a.creationTime.CompareTo(b.creationTime);
        });

        ulong HasRemoveSpaceSize = 0; //已经删除掉的预制体大小
        foreach (var AssetBundlePrefabDataValue in AssetBundlePrefabDataValues)
        {
            // The check runs before each removal, so the freed amount can overshoot: needing 6
            // with the order B, A, C removes only B and frees 8.
            if (HasRemoveSpaceSize >= RemoveSpace)
            {
                return;//都删完了
            }
            else
            {
                currentPoolCapacity -= AssetBundlePrefabDataValue.size;//将预制体大小，从池子总量大小里面删除
                HasRemoveSpaceSize += AssetBundlePrefabDataValue.size;
                // Removing from the dictionary inside the loop works because the loop walks the
                // ToList copy, not the dictionary itself.
                ABCachePool.Remove(AssetBundlePrefabDataValue.id);
                AssetBundlePrefabDataValue.prefab = null;
                if (AssetBundlePrefabDataValue.AB != null)
                {
                    // Entries still counted as in use unload with false, which frees the bundle
                    // but leaves already loaded objects alive; idle entries unload with true and
                    // destroy those objects too.
                    AssetBundlePrefabDataValue.AB.Unload(AssetBundlePrefabDataValue.useCount <= 0);
                }
            }
        }
    }

}
/// <summary>
/// 存储模型预制体的数据类型
/// </summary>
public class AssetBundlePrefabData
{
    public string id;// 对应fileID
    public int useCount; // 记录使用次数
    public ulong size; //对模型资源的大小  
    public DateTime creationTime;  // 记录创建时间
    public GameObject prefab; // 存储对应fileID的预制体
    /// <summary>
    /// Kept so removal can unload the bundle; when null, removal only clears the prefab reference.
    /// </summary>
    public AssetBundle AB;//用于释放Prefab 关闭时，需要确保场景都关闭了。


    public override string ToString()
    {
        return $"AssetBundlePrefabData   id:{id}  useCount:{useCount} size:{size} creationTime:{creationTime}";
    }
}
