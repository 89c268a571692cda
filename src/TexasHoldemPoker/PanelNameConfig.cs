/*
 * Maps each PanelName to its panel entry in the PanelConfigList of one asset, shared through the
 * static panelConfig field. GetPanelObj_TypeByName and GetPanelStringByName each read one field of
 * the entry that GetPanelConfigByName finds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    // 面板配置文件
    [CreateAssetMenu]
    public class PanelNameConfig : ScriptableObject
    {
        /// <summary>
        /// Public, so it is serialized and filled in the inspector; lookups use the first entry for
        /// each name.
        /// </summary>
        public List<PanelName_Obj> PanelConfigList;

        public static PanelNameConfig panelConfig;
        //获取ui类型
        public static PanelObj_Type GetPanelObj_TypeByName(PanelName panelName)
        {
            return GetPanelConfigByName(panelName).Obj_Type;
        }
        // 获取ui名称
        public static string GetPanelStringByName(PanelName panelName)
        {
            return GetPanelConfigByName(panelName).panel_name;
        }

        public static PanelName_Obj GetPanelConfigByName(PanelName panelName)
        {
            // Loads from "Config/PanelConfig" and caches the result in panelConfig.
            // LoadPanelNameConfig below uses the same path, so either may run first.
            if (panelConfig == null)
            {
                panelConfig = Resources.Load<PanelNameConfig>("Config/PanelConfig");
            }

            // Takes the first entry whose Name matches; a name with no entry gives null.
            PanelName_Obj _obj = panelConfig.PanelConfigList.Find(c=>c.Name == panelName);
            if (_obj == null)
            {
                return null;
            }
            return _obj;
        }
        
        public static PanelNameConfig LoadPanelNameConfig()
        {
            if (panelConfig == null)
            {
                panelConfig = Resources.Load<PanelNameConfig>("Config/PanelConfig");
            }
            return panelConfig;
        }
    }
}
