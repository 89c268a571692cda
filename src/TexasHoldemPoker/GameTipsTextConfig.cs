/*
 * Maps each TipsType to a display string set on an asset loaded from Resources. GetTipsText
 * returns the text of the first matching entry, or string.Empty when the type has no entry or the
 * asset cannot be loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    [CreateAssetMenu]
    public class GameTipsTextConfig : ScriptableObject
    {
        [Header("提示链表")] 
        [SerializeField]
        private List<TipsText> mTipsTextList;

        public static GameTipsTextConfig mConfig;
        public static GameTipsTextConfig LoadGameTipsTextConfig()
        {
            // The loaded asset is not stored in mConfig; only an instance assigned to mConfig
            // skips the load.
            if (mConfig == null)
            {
                return Resources.Load<GameTipsTextConfig>("Config/GameTipsTextConfig");
            }
            else
            {
                return mConfig;
            }
        }
        // 获取提示文字
        public static string GetTipsText(TipsType _tipsType)
        {
            var gameTipsTextConfig = LoadGameTipsTextConfig();
            if (gameTipsTextConfig != null)
            {
                for (int i = 0; i < gameTipsTextConfig.mTipsTextList.Count; i++)
                {
                    if (gameTipsTextConfig.mTipsTextList[i].mTipsType == _tipsType)
                    {
                        return gameTipsTextConfig.mTipsTextList[i].mTips;
                    }
                }
            }
            return string.Empty;
        }
    }
}
