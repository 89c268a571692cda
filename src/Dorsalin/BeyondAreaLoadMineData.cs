using TriLibCore;
using UnityEngine;

namespace Dorsalin
{
    /// <summary>
    /// 加载区域外（玩家自己的）全局物体时的数据：the server record of the object, its data and
    /// type, the loaded prefab, asset bundle and instance, and the temporary objects shown while
    /// the full model loads.
    /// </summary>
    public class BeyondAreaLoadMineData
    {
        /// <summary>第一次加载时提示"准备加载新物体"</summary>
        public bool isFirst;
        public GameEditorMaterialInfo item;
        public SingleObjectTemplateDataInWorldMap dataInWorldMap;
        public SingleObjectInWorld spaceObjData_Qi;
        public string objInWorldId;

        public string fileID_Qi;
        public string fileName_Qi;
        public ulong fileSize_Qi;
        public string displayName_Qi;
        public string describe_Qi;
        public string url_Qi;
        public string seo_Qi;
        public ObjectType objectType_Qi;
        public string modelFilePath;
        public AssetLoaderOptions assetLoaderOptions;

        public AssetBundle ab_Qi;
        public GameObject prefab_Qi;
        public GameObject spaceObject_Qi;
        /// <summary>低清模型，完整模型生成后销毁</summary>
        public GameObject lowQuaObj;
        /// <summary>临时代替物体</summary>
        public GameObject tempRepObj;
    }
}
