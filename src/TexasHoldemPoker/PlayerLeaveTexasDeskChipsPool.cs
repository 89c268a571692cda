/*
 * Holds the bet-chip points players left on the desk; other classes fill it through
 * BetChipPointList. CollectChips points each one at the given main pot and forgets them, while
 * ClearList destroys them; both leave the list empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class PlayerLeaveTexasDeskChipsPool : MonoBehaviour
    {
        /// <summary>
        /// 赌桌玩家落下的筹码托
        /// </summary>
        private List<GameObject> mBetChipPointList = new List<GameObject>();
        /// <summary>
        /// Set in Awake; other classes reach the pool through it.
        /// </summary>
        public static PlayerLeaveTexasDeskChipsPool instance;

        public List<GameObject> BetChipPointList { get { return mBetChipPointList; } }

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 收集赌桌上的筹码
        /// </summary>
        public void CollectChips(Transform _mainPot)
        {
            if (mBetChipPointList.Count != 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    if (mBetChipPointList[i] != null)
                    {
                        // The objects are not destroyed here; only their MainPot is set before the
                        // list is cleared.
                        mBetChipPointList[i].GetComponent<BetChipPoints>().MainPot = _mainPot;
                    }
                }
                mBetChipPointList.Clear();
            }
        }

        /// <summary>
        /// 清除列表筹码
        /// </summary>
        public void ClearList()
        {
            if (mBetChipPointList.Count != 0)
            {
                for (int i = 0; i < mBetChipPointList.Count; i++)
                {
                    Destroy(mBetChipPointList[i]);
                }
                mBetChipPointList.Clear();
            }
        }
    }
}
