/*
 * Keeps a free list of bet-chip point objects under this transform. TakeOutBetChipPoint reuses the
 * first parked point and reactivates it, or loads a fresh one through LoadGameObjectManager.
 * PutBetChipPoint deactivates a returned point, reparents it here at the local origin and adds it
 * back to the list. Between these two calls the caller holds the object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 座位下注生成池子
    /// </summary>
    public class BetChipPointPool : MonoBehaviour
    {
        /// <summary>
        /// Holds only parked, inactive points; entries are appended at the end and taken from the
        /// front.
        /// </summary>
        private List<GameObject> mBetChipPointList = new List<GameObject>();

        /// <summary>
        /// 取出下注点
        /// </summary>
        /// <returns></returns>
        public async Task<GameObject> TakeOutBetChipPoint()
        {
            if (mBetChipPointList.Count == 0)
            {
                return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.BetChipPoints, this.transform);
            }
            else
            {
                // A destroyed Unity object compares equal to null, so a destroyed first entry
                // leads to loading a new object instead of reusing it.
                if (mBetChipPointList.FirstOrDefault() == null)
                {
                    return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.BetChipPoints, this.transform);
                }
                else
                {
                    var BetChipPoint = mBetChipPointList.FirstOrDefault();
                    // Removes the same first entry that was just read, so one taken point shrinks
                    // the list by exactly one.
                    mBetChipPointList.Remove(mBetChipPointList.FirstOrDefault());
                    BetChipPoint.SetActive(true);
                    return BetChipPoint;
                }
            }
        }

        /// <summary>
        /// 放回下注点
        /// </summary>
        /// <param name="_gameObject"></param>
        public void PutBetChipPoint(GameObject _gameObject)
        {
            Debugger.Log(_gameObject);
            // A null argument is ignored and nothing is added to the pool.
            if (_gameObject != null)
            {
                _gameObject.SetActive(false);
                _gameObject.transform.SetParent(this.transform);
                _gameObject.transform.localPosition = Vector3.zero;
                mBetChipPointList.Add(_gameObject);
            }
        }
    }
}
