/*
 * Pools the chip objects for one player. Loose chips are kept hidden under mChipsParent, stack
 * chips under mStrckChipParent and bet-chip points under mBetChipsPointParent. Only
 * ChipType.Chip_1 is ever used as a key in mPlayerChipsDic. LoadingChips fills the chip list from
 * an amount, TakeOutChip moves chips into a shared take-out list, and PutChips or
 * PutPlayerGameWinChips take them back. Take-out methods reuse the first pooled object and load a
 * new one when none is pooled. Put methods reparent the object, zero its local position and
 * deactivate it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class PlayerChipsPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject mChipsParent;

        [SerializeField]
        private GameObject mStrckChipParent;

        [SerializeField]
        private GameObject mBetChipsPointParent;

        /// <summary>
        /// TakeOutChip returns this same list object and clears it at the start of its next call,
        /// so callers must copy it before taking chips again.
        /// </summary>
        private List<GameObject> mTakeOutChipsList = new List<GameObject>();

        private List<GameObject> mStackChipList = new List<GameObject>();

        private List<GameObject> mBetChipPointList = new List<GameObject>();

        /// <summary>
        /// 存储玩家的筹码 利用Key 值 //Chip_001 Chip_010 Chip_100 Chip_1000 Chip_2000
        /// </summary>
        private Dictionary<ChipType,List<GameObject>> mPlayerChipsDic = new Dictionary<ChipType,List<GameObject>>();

        /// <summary>
        /// Builds a fresh copy of the keys on each access.
        /// </summary>
        private List<ChipType> PlayerChipsDicKeyList
        {
            get
            {
                return new List<ChipType>(mPlayerChipsDic.Keys);
            }
        }

        /// <summary>
        /// 加载筹码
        /// </summary>/
        public async Task LoadingChips(int _dragInChip)
        {
            if(mPlayerChipsDic.ContainsKey(ChipType.Chip_1) == false)
            {
                mPlayerChipsDic.Add(ChipType.Chip_1, new List<GameObject>());
            }
            if(_dragInChip == 0)
            {
                return;
            }
            // The loop bound is recomputed on each pass but depends only on _dragInChip, so the
            // number of chips loaded is fixed. After each load, the first active chip in the list
            // is deactivated.
            for(int i = 0; i < BuildChipsCount(_dragInChip); i++)
            {
                mPlayerChipsDic[ChipType.Chip_1].Add(await LoadGameObjectManager.LoadGameChips(GameObjectConfig.LoadChipObject(ChipType.Chip_1),
                    mChipsParent.transform));
                if(!(mPlayerChipsDic[ChipType.Chip_1].Find(s => s.activeSelf) is null))
                {
                    mPlayerChipsDic[ChipType.Chip_1].Find(s => s.activeSelf).SetActive(false);
                }
            }
        }

        /// <summary>
        /// 查看有无废弃筹码列表
        /// </summary>
        public async Task<GameObject> GetStackChipList()
        {
            if(mStackChipList.Count == 0)//如果筹码列表无东西
            {
                return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.StackChips, mStrckChipParent.transform);
            }
            else
            {
                if (mStackChipList.FirstOrDefault() is null)
                {
                    return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.StackChips, mStrckChipParent.transform);
                }
                else
                {
                    // Remove drops the first occurrence, which is the object read here, so any
                    // duplicate further back stays pooled.
                    GameObject chip = mStackChipList.FirstOrDefault();
                    mStackChipList.Remove(mStackChipList.FirstOrDefault());
                    chip.SetActive(true);
                    return chip;
                }
            }
        }

        /// <summary>
        /// 查看有无废弃筹码托列表
        /// </summary>
        public async Task<GameObject> TakeOutBetChipsPoint()
        {
            if (mBetChipPointList.Count == 0)//如果筹码列表无东西
            {
                return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.BetChipPoints, mBetChipsPointParent.transform);
            }
            else
            {
                if (mBetChipPointList.FirstOrDefault() is null)
                {
                    return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.BetChipPoints, mBetChipsPointParent.transform);
                }
                else
                {
                    // Reuses bet-chip points the same way GetStackChipList reuses stack chips.
                    GameObject chip = mBetChipPointList.FirstOrDefault();
                    mBetChipPointList.Remove(mBetChipPointList.FirstOrDefault());
                    chip.SetActive(true);
                    return chip;
                }
            }
        }

        /// <summary>
        /// 取出筹码
        /// </summary>
        public async Task<List<GameObject>> TakeOutChip(int _count)
        {
            //首先检查取出筹码列表是否关闭
            CloseTakeOutChipsList();
            // With no key at all, every requested chip is first loaded into a Chip_1 list and then
            // that list's first chip moves to the take-out list. Chip_1 exists afterwards, so
            // later calls take the other branch.
            if (PlayerChipsDicKeyList.Count == 0 )
            {
                for (int i = 0; i < _count; i++)
                {
                    if(mPlayerChipsDic.ContainsKey(ChipType.Chip_1) == false)
                    {
                        mPlayerChipsDic.Add(ChipType.Chip_1, new List<GameObject>());
                        // Only this first load is parented to this transform; the later loads in
                        // this loop go under mChipsParent.
                        mPlayerChipsDic[ChipType.Chip_1].Add(await LoadGameObjectManager.LoadGameChips(false, transform));
                    }
                    else if(mPlayerChipsDic[ChipType.Chip_1] == null)
                    {
                        List<GameObject> chipList = new List<GameObject>();
                        chipList.Add(await LoadGameObjectManager.LoadGameChips(false, mChipsParent.transform));
                        mPlayerChipsDic[ChipType.Chip_1] = chipList;
                    }
                    else
                    {
                        mPlayerChipsDic[ChipType.Chip_1].Add(await LoadGameObjectManager.LoadGameChips(false, mChipsParent.transform));
                    }
                    GameObject chip = mPlayerChipsDic[ChipType.Chip_1].FirstOrDefault();
                    mPlayerChipsDic[ChipType.Chip_1].Remove(chip);
                    mTakeOutChipsList.Add(chip);
                }
            }
            else
            {
                for (int i = 0; i < PlayerChipsDicKeyList.Count; i++)//PlayerChipsDicKeyList筹码列表枚举
                {
                    if(PlayerChipsDicKeyList[i] == ChipType.Chip_1)
                    {
                        // Takes _count chips from the front of the Chip_1 list. Once the list is
                        // empty, FirstOrDefault yields null and each remaining chip is loaded
                        // straight into the take-out list under this transform. For example, with
                        // 3 pooled chips and _count 5, 3 are reused and 2 are loaded.
                        for (int x = 0; x < _count;x++)
                        {
                            if(mPlayerChipsDic[PlayerChipsDicKeyList[i]].FirstOrDefault() is null)
                            {
                                mTakeOutChipsList.Add(await LoadGameObjectManager.LoadGameChips(false, transform));
                            }
                            else
                            {
                                GameObject chip = mPlayerChipsDic[PlayerChipsDicKeyList[i]].FirstOrDefault();
                                mPlayerChipsDic[PlayerChipsDicKeyList[i]].Remove(chip);
                                mTakeOutChipsList.Add(chip);
                            }
                        }
                    }
                }
            }
            // Every call returns the same list object.
            return mTakeOutChipsList;
        }

        /// <summary>
        /// 放回损坏的筹码
        /// </summary>
        public void PutStackChips(List<GameObject> _putStackChip)
        {
            if(mStackChipList == null)
            {
                mStackChipList = new List<GameObject>();
            }
            // Runs once per original element and always handles the current front of
            // _putStackChip, so the caller's list is emptied front to back. An object that is
            // already pooled is dropped from the input without being added twice.
            for (int i = _putStackChip.Count - 1; i >= 0 ; i--)
            {
                if(!(_putStackChip.FirstOrDefault() is null))
                {
                    if(mStackChipList.Find(s=>s == _putStackChip.FirstOrDefault()) is null)
                    {
                        mStackChipList.Add(_putStackChip.FirstOrDefault());
                        mStackChipList.Last().transform.SetParent(mStrckChipParent.transform);
                        mStackChipList.Last().transform.localPosition = Vector3.zero;
                        mStackChipList.Last().SetActive(false);
                        _putStackChip.Remove(_putStackChip.FirstOrDefault());
                    }
                    else
                    {
                        _putStackChip.Remove(_putStackChip.FirstOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// 放回筹码到托盘
        /// </summary>
        public void PutChips(Queue<GameObject> _putChipsList)
        {
            // Both branches drain the whole queue through AdditionForLoop; the first branch only
            // creates the Chip_1 list beforehand.
            if(mPlayerChipsDic.ContainsKey(ChipType.Chip_1) == false)
            {
                mPlayerChipsDic.Add(ChipType.Chip_1, new List<GameObject>());
                AdditionForLoop(_putChipsList);
            }
            else
            {
                AdditionForLoop(_putChipsList);
            }
        }

        /// <summary>
        /// 放入筹码托列表
        /// </summary>
        public void PutBetChipsPoint(GameObject _betChipPoint)
        {
            if (mBetChipPointList == null)
            {
                mBetChipPointList = new List<GameObject>();
            }
            // An object that is already pooled is destroyed and removed from the pool instead of
            // being stored again. A null argument is never stored.
            if (mBetChipPointList.Find(s => s == _betChipPoint) is null)
            {
                if(!(_betChipPoint is null))
                {
                    mBetChipPointList.Add( _betChipPoint);
                    mBetChipPointList.Last().transform.SetParent(mBetChipsPointParent.transform);
                    mBetChipPointList.Last().transform.localPosition = Vector3.zero;
                    mBetChipPointList.Last().SetActive(false);
                }
            }
            else
            {
                GameObject chipPoint = mBetChipPointList.Find(s => s == _betChipPoint);
                if (chipPoint != null)
                {
                    TexasDesk.instance.DestroyGameObject(chipPoint);
                }
                mBetChipPointList.Remove(chipPoint);
            }
        }

        private void AdditionForLoop(Queue<GameObject> putChipsQueue)
        {
            // Counting down only makes the loop run Count times, and each pass dequeues one item.
            // Null entries are discarded, and no duplicate check is made here, unlike
            // PutPlayerGameWinChips.
            for (int i = putChipsQueue.Count - 1; i >= 0; i--)
            {
                GameObject chip = putChipsQueue.Dequeue();
                if(chip != null)
                {
                    PutListAction(chip);
                    mPlayerChipsDic[ChipType.Chip_1].Add(chip);
                }
            }
        }

        /// <summary>
        /// Expects the Chip_1 list to exist already, created by LoadingChips, TakeOutChip or
        /// PutChips; otherwise the indexer throws KeyNotFoundException. A chip already in the list
        /// is hidden and reparented but not added a second time.
        /// </summary>
        public void PutPlayerGameWinChips(GameObject chip)
        {
            if (chip != null)
            {
                PutListAction(chip);
                if (mPlayerChipsDic[ChipType.Chip_1].Find(s => s == chip) == null)
                {
                    mPlayerChipsDic[ChipType.Chip_1].Add(chip);
                }
            }
        }

        private void PutListAction(GameObject chip)
        {
            chip.transform.SetParent(mChipsParent.transform);
            chip.transform.localPosition = Vector3.zero;
            chip.SetActive(false);
        }

        /// <summary>
        /// 关闭筹码托取出列表
        /// </summary>
        private void CloseTakeOutChipsList()
        {
            if(mTakeOutChipsList.Count >0)
            {
                mTakeOutChipsList.Clear();
            }
        }

        /// <summary>
        /// 构建取出筹码数量
        /// </summary>
        private int BuildChipsCount(int _count)
        {
            // Integer division by CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER, capped at
            // MAXIMUM_LOADING_QUANTITY_CHIPS. With a ratio of 10 and a cap of 50, 1234 gives 123
            // and is capped to 50, 25 gives 2, and 9 gives 0. A negative amount gives a negative
            // count, so LoadingChips loads nothing.
            return _count / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER > ROOM_INFO.MAXIMUM_LOADING_QUANTITY_CHIPS ? ROOM_INFO.MAXIMUM_LOADING_QUANTITY_CHIPS : _count / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER;
        }
    }
}
