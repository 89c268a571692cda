/*
 * Caches prefabs downloaded from a server in a dictionary keyed by id, tracking the summed size of
 * entries against a maximum set at construction. AddModelPrefab evicts entries first when the new
 * size would exceed the maximum, ordering them by use count, then size, then creation time, and
 * destroying each evicted prefab. Add3DLibraryPrefab adds without any capacity check. Reference
 * counts change only through the increase and decrease calls, and every removal destroys the
 * prefab object. A lazily created root transform that persists across scene loads is also exposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 模型缓存池
/// 用于存缓存从服务器下载好的Prefab对象 
/// </summary>
public class ModelPrefabsCachePool
{

    private Transform prefabsRoot;
    public Transform PrefabsRoot
    {
        // Created on first read and again whenever the previous root has been destroyed, since
        // Unity's null check is true for destroyed objects; DontDestroyOnLoad keeps it across
        // scene loads.
        get
        {
            if (prefabsRoot == null)
            {
                GameObject go = new GameObject("PrefabsRoot");
                prefabsRoot = go.transform;
                prefabsRoot.position = Vector3.zero;
                prefabsRoot.eulerAngles = Vector3.zero;
                prefabsRoot.localScale = Vector3.one;
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            return prefabsRoot;
        }
    }

    /// <summary>
    /// currentPoolCapacity must equal the sum of sizes in this dictionary; each add and remove
    /// changes both.
    /// </summary>
    private Dictionary<string, Model3DPrefabData> PrefabsCachePool = new Dictionary<string, Model3DPrefabData>();
    private ulong PoolCapacityMax;     //缓存池所能容纳的最大容量
    private ulong currentPoolCapacity;    //当前池子里占的容量

    public ModelPrefabsCachePool(ulong PoolCapacityMax)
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
        return PrefabsCachePool.ContainsKey(id);
    }
    /// <summary>
    /// 获取模型预制体
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public GameObject GetModelPrefab(string id)
    {
        return PrefabsCachePool[id].prefab;
    }
    public ulong GetModelSize(string id)
    {
        return PrefabsCachePool[id].size;
    }
    /// <summary>
    /// 增加该模型预制体的引用次数
    /// </summary>
    /// <param name="id"></param>
    public void IncreaseReferenceCount(string id)
    {
        // Unlike the asset bundle pool, these count methods index directly, so an unknown id
        // throws KeyNotFoundException.
        PrefabsCachePool[id].useCount++;
    }

    /// <summary>
    /// 减少该模型预制体的引用次数
    /// </summary>
    /// <param name="id"></param>
    public void DecreaseReferenceCount(string id)
    {
        PrefabsCachePool[id].useCount--;
    }

    /// <summary>
    /// 获取该模型预制体的引用次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetReferenceCount(string id)
    {
        return PrefabsCachePool[id].useCount;
    }

    /// <summary>
    /// 增加一个新的预制体
    /// </summary>
    /// <param name="model3DPrefabData"></param>
    public void AddModelPrefab(Model3DPrefabData model3DPrefabData)
    {
        // The capacity check and any eviction run before the duplicate test, so re-adding an id
        // that is already cached can still evict other entries.
        if (currentPoolCapacity + model3DPrefabData.size > PoolCapacityMax)//池子里空间不足
        {
            AutoRemoveModelPrefab(model3DPrefabData.size);//则优先删除引用次数=0 的预制体，如果引用次数全部>0 ，则按照优先级来删除
        }

        // For a duplicate id the cached entry stays and the passed data object is dropped.
        if (!PrefabsCachePool.ContainsKey(model3DPrefabData.id))//防止重复添加
        {
            PrefabsCachePool.Add(model3DPrefabData.id, model3DPrefabData);
            // Only a newly added entry counts its size; a duplicate add leaves the total as it is.
            currentPoolCapacity += model3DPrefabData.size;//增加池子里占用的总容量
        }
    }

    /// <summary>
    /// 用于增加3D库种预制体
    /// </summary>
    /// <param name="model3DPrefabData"></param>
    public void Add3DLibraryPrefab(Model3DPrefabData model3DPrefabData)
    {
        // No capacity check here, so the total can rise above the maximum.
        if (!PrefabsCachePool.ContainsKey(model3DPrefabData.id))//防止重复添加
        {
            PrefabsCachePool.Add(model3DPrefabData.id, model3DPrefabData);
            currentPoolCapacity += model3DPrefabData.size;//增加池子里占用的总容量
        }

    }


    /// <summary>
    /// 删除不使用的预制体
    /// </summary>
    /// <param name="id"></param>
    public void RemoveModelPrefab(string id)
    {
        // Unknown ids are ignored; the prefab is destroyed whatever its use count.
        if (PrefabsCachePool.ContainsKey(id))
        {
            Model3DPrefabData model3DPrefabData = PrefabsCachePool[id];
            currentPoolCapacity -= model3DPrefabData.size;//将预制体大小，从池子总量大小里面删除
            PrefabsCachePool.Remove(id);
            // Unity defers the actual destruction to the end of the frame, but the entry is
            // already gone from the dictionary.
            UnityEngine.Object.Destroy(model3DPrefabData.prefab);
        }
    }

    //自动删除模型预制体
    private void AutoRemoveModelPrefab(ulong size)
    {
        //该方法是思路，先按照模型预制体的使用次数进行升序排序，再按照创建时间和预制体大小，进行优先级排序
        ulong FreeSpace = PoolCapacityMax - currentPoolCapacity;//目前池子里空余大小
        // Example: maximum 100, current 90, size 25 gives FreeSpace 10 and RemoveSpace 15; while
        // the total is within the maximum, being called only after current plus size exceeds it
        // makes this at least 1.
        ulong RemoveSpace = size - FreeSpace;//（这个预制体的大小-池子里的空余大小）= 需要删除的预制体大小 

        if (RemoveSpace <= 0)
        {
            //不需要删除，池子里已经有足够的空间
            return;
        }

        //先将需要删除的预制体，在PrefabsCachePool，按照useCount升序排序（默认是按照key 0~n排序的）
        List<Model3DPrefabData> Model3DPrefabDataValues = PrefabsCachePool.Values.ToList();//获取value的列表形式
        // Lowest useCount first, then larger size, then older creationTime; in-use entries come
        // last but are still removed if the idle ones do not free enough.
        Model3DPrefabDataValues.Sort((a, b) =>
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

            int c2 = a.creationTime.CompareTo(b.creationTime);

            return c2;
        });

        ulong HasRemoveSpaceSize = 0; //已经删除掉的预制体大小
        foreach (var Model3DPrefabDataValue in Model3DPrefabDataValues)
        {
            // Checked before each removal, so the freed amount can overshoot: needing 15 with
            // sizes 20 then 5 in sort order removes only the first entry and frees 20.
            if (HasRemoveSpaceSize >= RemoveSpace)
            {
                return;//都删完了
            }
            else
            {
                currentPoolCapacity -= Model3DPrefabDataValue.size;//将预制体大小，从池子总量大小里面删除
                HasRemoveSpaceSize += Model3DPrefabDataValue.size;
                // Removing inside the loop works because the loop walks the ToList copy.
                PrefabsCachePool.Remove(Model3DPrefabDataValue.id);
                UnityEngine.Object.Destroy(Model3DPrefabDataValue.prefab);
            }
        }
    }

}

/// <summary>
/// 存储模型预制体的数据类型
/// </summary>
public class Model3DPrefabData
{
    public string id;// 对应fileID
    public int useCount; // 记录使用次数
    public ulong size; //对模型资源的大小  
    public DateTime creationTime;  // 记录创建时间
    /// <summary>
    /// Destroyed when the entry leaves the pool, so any caller still holding this reference then
    /// sees a destroyed object that compares equal to null.
    /// </summary>
    public GameObject prefab; // 存储对应fileID的预制体

    public override string ToString()
    {
        return $"Model3DPrefabData   id:{id}  useCount:{useCount} size:{size} creationTime:{creationTime}";
    }
}
