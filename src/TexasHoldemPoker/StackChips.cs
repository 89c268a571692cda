/*
 * Holds chips in an ordered list of slot objects, each slot holding at most one chip as its first
 * child. BuildChip puts a chip into the first empty slot, UpdateChip closes gaps by pulling later
 * chips down, and PutChips hands all chips currently in slots to a PlayerChipsPool. Whether a slot
 * is taken is read from its child count, not from mChipList, which BuildChip only appends to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 筹码堆类（为了表里如一，请初始化筹码的时候`请先从小到大初始化`）
    /// </summary>
    public class StackChips : MonoBehaviour
    {
        /// <summary>
        /// 筹码所有存放的位置
        /// </summary>
        [SerializeField]
        private List<GameObject> mChipPosList;

        /// <summary>
        /// 筹码堆可存放筹码的位置数量，同时代表筹码堆的高度
        /// </summary>
        public int ChipListCount
        {
            get
            {
                return mChipPosList.Count;
            }
        }

        /// <summary>
        /// 存放筹码的容器
        /// </summary>
        private List<Chip> mChipList = new List<Chip>();

        /// <summary>
        /// 加筹码
        /// </summary>
        public GameObject BuildChip(GameObject _chip,float _rotationY)
        {
            // Returns null once the chip is placed, and returns the same chip when every slot is
            // full so the caller can deal with the overflow. For example, with 5 slots all
            // occupied, the chip comes back unchanged.
            for (int i = 0; i < mChipPosList.Count; i++)
            {
                    if (mChipPosList[i].transform.childCount == 0)
                    {
                        _chip.SetActive(true);
                        _chip.transform.SetParent(mChipPosList[i].transform);
                        _chip.transform.localPosition = Vector3.zero;
                        _chip.transform.localScale = Vector3.one;
                        // This sets world rotation, so the chip is laid flat at the given Y angle
                        // whatever the slot's own rotation is.
                        _chip.transform.eulerAngles = new Vector3(90, _rotationY, 0);
                        //将筹码添加到列表中
                        mChipList.Add(_chip.GetComponent<Chip>());
                        return null;
                    }
            }
            return _chip;
        }

        public void UpdateChip()
        {
            // Example: slots [A, empty, B, C]. Index 1 takes B, giving [A, B, empty, C], then
            // index 2 takes C, giving [A, B, C, empty].
            for (int i = 0; i < mChipPosList.Count; i++)
            {
                //如果当前的这个位置没有筹码
                if (mChipPosList[i].transform.childCount == 0)
                {
                    GameObject _chip = FindChipPosChild(i);//获取后面位置上的筹码
                    if (_chip == null)
                    {
                        // No chip sits above this gap, so the rest of the stack is already
                        // compact.
                        return;
                    }
                    _chip.transform.SetParent(mChipPosList[i].transform);
                    // World position is copied from the slot, not reset locally, so local scale
                    // and rotation stay as they were.
                    _chip.transform.position = mChipPosList[i].transform.position;
                }
            }
        }

        private GameObject FindChipPosChild(int _index)
        {
            for (int i = _index; i < mChipPosList.Count; i++)
            {
                if (mChipPosList[i].transform.childCount > 0)
                {
                    return mChipPosList[i].transform.GetChild(0).gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// 回收筹码
        /// </summary>
        public void PutChips(PlayerChipsPool playerChipsPool)
        {
            // Chips are queued bottom to top in slot order and are not detached here; the
            // PlayerChipsPool receives them still parented to their slots.
            Queue<GameObject> _chipQueue = new Queue<GameObject>();
            for (int i = 0; i < mChipPosList.Count; i++)
            {
                if (mChipPosList[i].transform.childCount > 0)
                {
                    _chipQueue.Enqueue(mChipPosList[i].transform.GetChild(0).gameObject);
                }
            }
            playerChipsPool.PutChips(_chipQueue);
        }
    }
}
