using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Holds one bet's chips, one per slot in mChipPointList, and flies them to the main pot as a
    /// group.
    /// </summary>
    public class BetChipPoints : MonoBehaviour
    {

        /// <summary>
        /// 筹码个数
        /// </summary>
        private int mChipNumber;

        /// <summary>
        /// 筹码池子
        /// </summary>
        [SerializeField] private List<GameObject> mChipPointList;

        /// <summary>
        /// 主池子的位置
        /// </summary>
        private Transform mMainPot;

        private PlayerChipsPool mPlayerChipsPool;
        
        public PlayerChipsPool PlayerChipsPool
        {
            set
            {
                mPlayerChipsPool = value;
            }
        }
        
        public Transform MainPot
        {
            set
            {
                // Setting the pot starts the move at once, so assign PlayerChipsPool first or the
                // stack is destroyed instead of returned when it arrives.
                mMainPot = value;
                MoveToMainPot();
            }
        }

        public int ChipPointCount
        {
            get
            {
                return mChipPointList.Count;
            }
        }

        /// <summary>
        /// Cleared on enable because pooled instances come back from PutBetChipsPoint carrying the
        /// previous round's pot target.
        /// </summary>
        private void OnEnable()
        {
            mChipNumber = 0;
            mMainPot = null;
        }

        /// <summary>
        /// 移动到主池子
        /// </summary>
        private void MoveToMainPot()

        {
            if (mMainPot == null) { return; }
            // Speed-based tween: 10 world units per second, so a stack 5 units away takes half a
            // second.
            transform.DOMove(mMainPot.position, 10f).SetSpeedBased().OnComplete(OnReachMainPot).SetEase(Ease.Linear);
        }

        /// <summary>
        /// 到达主池子
        /// </summary>
        private void OnReachMainPot()

        {
            // Cleared first so a later MainPot assignment starts a fresh move.
            mMainPot = null;
            for (int i = 0; i < mChipPointList.Count; i++)

            {
                if (mChipPointList[i].transform.childCount > 0)

                {
                    // Each slot holds at most one chip; it is handed to the croupier for recycling
                    // and reparented to the betting area before this object is pooled or
                    // destroyed.
                    TexasDesk.instance.CroupierControl.RecycleChip = mChipPointList[i].transform.GetChild(0)
                        .gameObject;
                    mChipPointList[i].transform.GetChild(0).transform.SetParent(TexasDesk.instance.CroupierControl
                        .BettingArea);
                }
            }
            
            // Without an owning pool the stack cannot be reused and is destroyed.
            if (mPlayerChipsPool == null)
            {
                TexasDesk.instance.DestroyGameObject(this.gameObject);
                return;
            }
            mPlayerChipsPool.PutBetChipsPoint(this.gameObject);
            
        }


        /// <summary>
        /// 下注筹码
        /// </summary>
        public GameObject BetChip(GameObject _chip)

        {
            // Fills the first empty slot; returns null when placed, or the chip itself when every
            // slot is full so the caller can deal with the overflow.
            for (int i = 0; i < mChipPointList.Count; i++)

            {
                if (mChipPointList[i].transform.childCount == 0)

                {
                    _chip.transform.SetParent(mChipPointList[i].transform);
                    _chip.transform.localPosition = Vector3.zero;
                    return null;
                }
            }

            return _chip;
        }

        /// <summary>
        /// Moves every chip out of its slot into _list and under _parent, leaving all slots empty.
        /// </summary>
        public void AddBetChipList(List<GameObject> _list, Transform _parent)

        {
            for (int i = 0; i < mChipPointList.Count; i++)

            {
                if (mChipPointList[i].transform.childCount != 0)

                {
                    _list.Add(mChipPointList[i].transform.GetChild(0).gameObject);
                    _list.Last().transform.SetParent(_parent);
                    _list.Last().transform.localPosition = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// 结算筹码的堆放
        /// </summary>
        /// <returns>The accounts chip.</returns>
        public WinChip SettleAccountsChip(int _number, ChipType _chipType)

        {
            // _number is decreased once per chip taken, so at most _number matching slots are
            // collected.
            WinChip mWinChip = new WinChip();
            mWinChip.mRemainChipNumber = _number;
            List<GameObject> _mWinChipList = new List<GameObject>();
            for (int i = 0; i < mChipPointList.Count; i++)

            {
                if (mChipPointList[i].transform.childCount > 0 && _number > 0 &&
                    mChipPointList[i].transform.GetChild(0).GetComponent<Chip>().ChipType == _chipType)

                {
                    _mWinChipList.Add(mChipPointList[i].transform.GetChild(0).gameObject);
                    // Counts down once per chip taken.
                    mWinChip.mRemainChipNumber--;
                    _number--;
                }
            }

            mWinChip.mWinChip = _mWinChipList;
            return mWinChip;
        }
    }
}
