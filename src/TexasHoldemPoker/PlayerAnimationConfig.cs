/*
 * Holds the male player's and the croupier's animation entries in an inspector-edited asset. It
 * returns the first entry whose action matches the requested PlayerAction or CroupierAction, or
 * null when none matches or the asset cannot be loaded. LoadPlayerAnimationConfig returns mConfig
 * when it is set and otherwise loads the asset from Resources without storing it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    [CreateAssetMenu]
    public class PlayerAnimationConfig : ScriptableObject
    {
        // 男生
        [Header("男生动作")]
        [SerializeField]
        private List<PlayerAnimation> mManAnimationList;
        
        // 荷官
        [Header("荷官动作")]
        [SerializeField]
        private List<CroupierAnimation> mCroupierAnimationList;
        public static PlayerAnimationConfig mConfig;
        public static PlayerAnimationConfig LoadPlayerAnimationConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<PlayerAnimationConfig>("Config/PlayerAnimationConfig");
            }
            else
            {
                return mConfig;
            }
        }
        
        /// <summary>
        /// 加载男生播放动画
        /// </summary>
        public static PlayerAnimation GetPlayerAnimation(PlayerAction playerAction)
        {
            var playerAnimationConfig = LoadPlayerAnimationConfig();
            if (playerAnimationConfig != null)
            {
                // Only mManAnimationList is searched, so every PlayerAction here resolves to the
                // male set.
                for (int i = 0; i < playerAnimationConfig.mManAnimationList.Count; i++)
                {
                    if (playerAnimationConfig.mManAnimationList[i].mPlayerAction == playerAction)
                    {
                        return playerAnimationConfig.mManAnimationList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 加载荷官动画
        /// </summary>
        /// <param name="action"></param>
        public static CroupierAnimation GetCroupierAnimation(CroupierAction action)
        {
            var playerAnimationConfig = LoadPlayerAnimationConfig();
            if (playerAnimationConfig != null)
            {
                for (int i = 0; i < playerAnimationConfig.mCroupierAnimationList.Count; i++)
                {
                    // Lookup is by CroupierAction value; if two entries share an action, only the
                    // earlier one is ever returned.
                    if (playerAnimationConfig.mCroupierAnimationList[i].mCroupierAction == action)
                    {
                        return playerAnimationConfig.mCroupierAnimationList[i];
                    }
                }
            }
            return null;
        }
    }
}
