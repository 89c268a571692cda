/*
 * Records a model's id and type, and when the object is destroyed it lowers the model pool's
 * reference count for Stuff and Furniture.
 */
using UnityEngine;

public class SpaceObj_EditorSpace_Qi : MonoBehaviour
{
    //模型ID
    public string filedID;
    //模型类型
    public ObjectType objectType;

    ///记录模型信息（科普馆中对应具体模型）初始化
    public void Init(string filedID, ObjectType objectType)
    {
        this.filedID = filedID;
        this.objectType = objectType;
    }

    private void OnDestroy()
    {
        // The pool is decremented without first checking Contains. AssetBundle and any other type
        // match no case and release nothing.
        switch (objectType)
        {
            case ObjectType.Stuff:
                LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                break;
            case ObjectType.Furniture:
                LocalData.modelPrefabsCachePool.DecreaseReferenceCount(filedID);
                break;
        }
    }
}
