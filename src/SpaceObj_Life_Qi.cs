/*
 * Keeps reference counts in two prefab cache pools in step with a component's lifetime. Awake
 * raises the count for its id only when that pool already caches it, and records this in a flag.
 * OnDestroy lowers the count again only if the flag is set. Stuff and Furniture share the model
 * pool, while AssetBundle uses its own.
 */
using UnityEngine;

/// <summary>
/// 生命周期场景下的Stuff和Furniture都用这个脚本 科普馆中的不能用这个
/// </summary>
public class SpaceObj_Life_Qi : MonoBehaviour
{
    //模型ID
    public string filedID;
    //模型类型
    public ObjectType objectType;
    //Awake是否已增加引用计数
    private bool referenceCounted;

    ///记录模型信息（科普馆中对应具体模型）初始化
    public void Init(string filedID, ObjectType objectType, bool isPrefab = false)
    {
        // Init only stores the values and touches no pool, because all counting happens in Awake
        // and OnDestroy.
        this.filedID = filedID;
        this.objectType = objectType;
    }

    /// <summary>
    /// Awake reads filedID and objectType as they stand when it runs. For an instantiated copy
    /// these are the serialized values carried over from the source. Types other than the three
    /// below are never counted.
    /// </summary>
    private void Awake()
    {
        switch (objectType)
        {
            case ObjectType.Stuff:

                // An id that is not in the pool is skipped, not added, so referenceCounted stays
                // false and OnDestroy will release nothing.
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Stuff模型增加引用计数");
                    LocalData.modelPrefabsCachePool.IncreaseReferenceCount(filedID);
                    referenceCounted = true;
                }

                break;
            case ObjectType.Furniture:
               
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Furniture模型增加引用计数");
                    LocalData.modelPrefabsCachePool.IncreaseReferenceCount(filedID);
                    referenceCounted = true;
                }
                    
                break;
            case ObjectType.AssetBundle:
                if (LocalData.assetBundlePrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("AB包增加引用计数");
                    LocalData.assetBundlePrefabsCachePool.IncreaseReferenceCount(filedID);
                    referenceCounted = true;
                }
                break;
        }
    }

    /// <summary>
    /// Mirrors Awake: each type releases its own pool, and only when the id is still cached. If
    /// Awake counted nothing, nothing is released here.
    /// </summary>
    private void OnDestroy()
    {
        // For example, an id cached when Awake ran gets +1 there and -1 here, netting zero. An id
        // that was never counted must not be decremented.
        if (!referenceCounted)
            return;
        switch (objectType)
        {
            case ObjectType.Stuff:
                
                // Checked again because the id may have left the pool since Awake, and in that
                // case no decrement is made.
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Stuff模型减少引用计数");
                    LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                }
                    
                break;
            case ObjectType.Furniture:
                
                if (LocalData.modelPrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("Furniture模型减少引用计数");
                    LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                }
                    
                break;
            case ObjectType.AssetBundle:
                if (LocalData.assetBundlePrefabsCachePool.Contains(filedID))
                {
                    Debugger.Log("AB包减少引用计数");
                    LocalData.assetBundlePrefabsCachePool.DecreaseReferenceCount(filedID);
                }
                break;
        }
    }
}
