/*
 * Shows one line of a final ranking: player name, rank and net result, coloured by place.
 * Assigning PlayerSettlement stores the data and sets colours only. SetRankElementInfo must be
 * called afterwards to write the texts. Awake clears the stored data, so calling
 * SetRankElementInfo before any assignment does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class RankElement : MonoBehaviour
    {
        private PlayerSettlement mPlayerSettlement;
        //玩家名称
        [Header("玩家名称")] [SerializeField] private Text mPlayerName;

        //排名
        [Header("排名")] [SerializeField] private Text mRank;

        //输赢的筹码数量
        [Header("输赢的筹码数量")] [SerializeField] private Text mNet;
        /// <summary>
        /// 分配玩家信息
        /// </summary>
        public PlayerSettlement PlayerSettlement
        {
            set
            {
                mPlayerSettlement = value;
                // Places 1, 2 and 3 are red, yellow and blue. Any other rank, including 0 or
                // negative, is white.
                switch (mPlayerSettlement.Rank)
                {
                    case 1:
                        UpdateRankColor(Color.red);
                        break;
                    case 2:
                        UpdateRankColor(Color.yellow);
                        break;
                    case 3:
                        UpdateRankColor(Color.blue);
                        break;
                    default:
                        UpdateRankColor(Color.white);
                        break;
                }
            }
        }
        private void Awake()
        {
            mPlayerSettlement = null;
        }
        /// <summary>
        /// 为对应的标签设置值
        /// </summary>
        public void SetRankElementInfo()
        {
            // Texts are left untouched until a PlayerSettlement has been assigned.
            if (mPlayerSettlement != null)
            {
                mPlayerName.text = mPlayerSettlement.PlayerName;
                mRank.text = mPlayerSettlement.Rank.ToString();
                //输赢的筹码数量
                mNet.text = mPlayerSettlement.Result.ToString();
            }
        }

        /// <summary>
        /// 设置玩家颜色
        /// </summary>
        /// <param name="color"></param>
        private void UpdateRankColor(Color color)
        {
            // Name, rank and net all share one colour, so a row reads as a single unit.
            mPlayerName.color = color;
            mRank.color = color;
            mNet.color = color;
        }
    }
}
