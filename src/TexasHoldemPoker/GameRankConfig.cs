/*
 * Supplies the leaderboard row prefab and the match-result row prefab from an inspector-edited
 * asset. It also works out how tall a scroll content area must be to fit a given number of those
 * rows. The height methods read the row prefab's own RectTransform height and stack the rows with
 * a 5-unit gap between neighbours. Whenever the asset loads, the result is never less than the
 * content's current height.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    [CreateAssetMenu]
    public class GameRankConfig : ScriptableObject
    {
        [Header("排行榜玩家信息预制体")]
        [SerializeField]
        private GameObject mRankInfoPerfab;

        [Header("玩家比赛结算预制体")] 
        [SerializeField] 
        private GameObject mRankElement;
        
        public static GameRankConfig mConfig;
        /// <summary>
        /// Loading Config
        /// </summary>
        /// <returns></returns>
        private static GameRankConfig LoadGameRankConfig()
        {
            // Private, so outside code reaches the asset only through the prefab properties and
            // the height methods.
            if (mConfig == null)
            {
                return Resources.Load<GameRankConfig>("Config/GameRankConfig");
            }
            else
            {
                return mConfig;
            }
        }
        
        // RankInfo Prefab
        public static GameObject RankInfoPrefab => LoadGameRankConfig().mRankInfoPerfab;
        // RankElement Prefab
        public static GameObject RankElement => LoadGameRankConfig().mRankElement;

        /// <summary>
        /// 根据排名玩家数量修改当前Content 高度
        /// </summary>
        /// <param name="_rankPlayerNumber"></param>
        /// <param name="_content"></param>
        /// <returns></returns>
        public static float GetRankContentHeight(int _rankPlayerNumber , RectTransform _content)
        {
            var rankContentConfig = GameRankConfig.LoadGameRankConfig();
            if (rankContentConfig !=null)
            {
                // With no players there is nothing to stack, so the current height is kept
                // unchanged.
                if (_rankPlayerNumber == 0)
                {
                    return _content.sizeDelta.y;
                }
                var rankInfoHeight = rankContentConfig.mRankInfoPerfab.GetComponent<RectTransform>().sizeDelta.y;

                // The needed height is rows times row height plus one 5-unit gap between each
                // pair. 4 rows of 100 need 400 + 15 = 415, which replaces a 300-high content but
                // leaves a 500-high one as it is.
                if (_rankPlayerNumber * rankInfoHeight + (_rankPlayerNumber - 1) * 5 > _content.sizeDelta.y)
                {
                    return _rankPlayerNumber * rankInfoHeight + (_rankPlayerNumber - 1) * 5;
                }
                else
                {
                    return _content.sizeDelta.y;
                }
            }
            // 0 is returned only when the asset cannot be loaded.
            return 0;
        }

        /// <summary>
        /// Get Rank Element Height
        /// </summary>
        /// <param name="matchPlayerNumber"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static float GetRankElementHeight(int matchPlayerNumber , RectTransform content)
        {
            var rankContentConfig = GameRankConfig.LoadGameRankConfig();
            if (rankContentConfig != null)
            {
                if (matchPlayerNumber == 0)
                    return content.sizeDelta.y;
                
                float rankElementHeight = rankContentConfig.mRankElement.GetComponent<RectTransform>().sizeDelta.y;

                // Same formula as GetRankContentHeight, using the match-result row prefab's height
                // instead.
                if (matchPlayerNumber * rankElementHeight + (matchPlayerNumber - 1) * 5 > content.sizeDelta.y)
                {
                    return matchPlayerNumber * rankElementHeight + (matchPlayerNumber - 1) * 5;
                }
                else
                {
                    return content.sizeDelta.y;
                }
            }
            return 0;
        }
    }
}
