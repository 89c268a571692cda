/*
 * An inspector-edited asset that holds the main-screen tip prefab and layout entries, keyed by
 * player count, for the showdown, history-record and settlement popups. The static members reach
 * it through LoadGamePopUIConfig. Each lookup returns the first entry whose mPlayerCount equals
 * the requested count exactly. A count with no entry, or a missing asset, gives null, so each
 * supported count needs its own entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    [CreateAssetMenu]
    public class GamePopUIConfig : ScriptableObject
    {
        // 主界面信息通知预制体
        [Header("主界面消息通知")]
        [SerializeField]
        private GameObject mGameMainTips;
        
        // 结算界面高度
        [Header("根据玩家数量确定结算界面高度")]
        [SerializeField]
        private List<HaveShowdownContext> mHaveShowdownContextList;
        
        // 确定历史记录高度
        [Header("根据玩家数量确定历史记录高度")]
        [SerializeField] 
        private List<OperatingRecordContent> mOperatingRecordContentList;
        // 玩家结算Rank高度
        [Header("比賽結束玩家基本数量Rank高度")]
        [SerializeField]
        private List<SettlementContext> mSettlementContextList;

        /// <summary>
        /// Public, so an instance can be set here; while it is null, LoadGamePopUIConfig loads from
        /// Resources on each call without storing the result.
        /// </summary>
        public static GamePopUIConfig mConfig;
        /// <summary>
        /// 加载配置文件【UI弹出】
        /// </summary>
        /// <returns></returns>
        public static GamePopUIConfig LoadGamePopUIConfig()
        {
            if (mConfig == null)
            {
                return Resources.Load<GamePopUIConfig>("Config/GamePopUIConfig");
            }
            else
            {
                return mConfig;
            }
        }
        
        // 主界面通知
        public static GameObject GameMainTips => LoadGamePopUIConfig().mGameMainTips;
        
        // 返回结算信息
        public static HaveShowdownContext GetHaveShowdownContext(int _playerCount)
        {
            var gamePopUIConfig = LoadGamePopUIConfig();
            if (gamePopUIConfig != null)
            {
                for (int i = 0; i < gamePopUIConfig.mHaveShowdownContextList.Count; i++)
                {
                    // Only exact matches count: with entries for 2, 4 and 6 players, a request for
                    // 5 returns null rather than the nearest layout.
                    if (gamePopUIConfig.mHaveShowdownContextList[i].mPlayerCount == _playerCount)
                    {
                        return gamePopUIConfig.mHaveShowdownContextList[i];
                    }
                }
            }
            return null;
        }
        
        // 返回历史记录界面信息
        public static OperatingRecordContent GetOperatingRecordContent(int _playerCount)
        {
            var gamePopUIConfig = LoadGamePopUIConfig();
            if (gamePopUIConfig != null)
            {
                for (int i = 0; i < gamePopUIConfig.mOperatingRecordContentList.Count; i++)
                {
                    if (gamePopUIConfig.mOperatingRecordContentList[i].mPlayerCount == _playerCount)
                    {
                        return gamePopUIConfig.mOperatingRecordContentList[i];
                    }
                }
            }
            return null;
        }

        public static SettlementContext GetSettlementContext(int _playerCount)
        {
            var mGamePopUIConfig = LoadGamePopUIConfig();
            if (mGamePopUIConfig !=null)
            {
                for (int i = 0; i < mGamePopUIConfig.mSettlementContextList.Count; i++)
                {
                    // Same exact-count search, over the settlement entries.
                    if (mGamePopUIConfig.mSettlementContextList[i].mPlayerCount == _playerCount)
                    {
                        return mGamePopUIConfig.mSettlementContextList[i];
                    }
                }
            }
            return null;
        }
    }
}
