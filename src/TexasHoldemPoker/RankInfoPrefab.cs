/*
 * Fills one row of a player ranking list: nickname, drag-in chips, win or loss and place, with
 * colours for the local player, the sign of the result and the top three places. GetPlayerRankInfo
 * does everything in one call and also stores the PlayerRank for this row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class RankInfoPrefab : MonoBehaviour
    {
        /// <summary>
        /// 玩家名次
        /// </summary>
        private PlayerRank mPlayerRank;
        
        /// <summary>
        /// 玩家昵称
        /// </summary>
        [SerializeField] private Text mNikeName;

        /// <summary>
        /// 玩家筹码数
        /// </summary>
        [SerializeField] private Text mPut_Chips;

        /// <summary>
        /// 玩家输赢额
        /// </summary>
        [SerializeField] private Text mWinAndLose;

        /// <summary>
        /// 玩家名次
        /// </summary>
        [SerializeField] private Text mRank;


        public void GetPlayerRankInfo(PlayerRank _playerRank)
        {
            mPlayerRank = _playerRank;
            mNikeName.text = _playerRank.PlayerName;

            // Only the GameInfoManager.PlayerId player's name is green, so the local row stands
            // out.
            mNikeName.color = _playerRank.PlayerId == GameInfoManager.PlayerId ? Color.green : Color.white;

            mPut_Chips.color = Color.yellow;
            mPut_Chips.text = _playerRank.PlayerDragInChip.ToString();
            mWinAndLose.text = _playerRank.UpdateChip.ToString();
            // A result of exactly 0 counts as non-negative and is shown green.
            if(_playerRank.UpdateChip<0)
            {
                mWinAndLose.color = Color.red;
            }
            else
            {
                mWinAndLose.color = Color.green;
            }
            mRank.text = _playerRank.Ranking.ToString();

            // Places 1, 2 and 3 are red, yellow and green here, unlike RankElement, which uses
            // blue for third. Any other rank is white.
            switch (_playerRank.Ranking)
            {
                case 1:
                    mRank.color = Color.red;
                    break;
                case 2:
                    mRank.color = Color.yellow;
                    break;
                case 3:
                    mRank.color = Color.green;
                    break;
                default:
                    mRank.color = Color.white;
                    break;
            }
        }
    }
}
