/*
 * Singleton registry of exit waypoint groups, assigned in the inspector; GetWayPointRoot returns
 * the group for a given WayPointType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class ExitRoomRoot : MonoBehaviour
    {
        public static ExitRoomRoot instance;

        [SerializeField]
        private List<ExitRoomPointRoot> mWayPointRootList;

        private void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// 获取大厅点
        /// </summary>
        /// <param name="_wayPointType"></param>
        public ExitRoomPointRoot GetWayPointRoot(WayPointType _wayPointType)
        {
            // Linear scan in inspector order. The first group with a matching type wins, so later
            // duplicates are never returned, and no match yields null.
            for (int i = 0; i < mWayPointRootList.Count; i++)
            {
                if (mWayPointRootList[i].WayPointType == _wayPointType)
                {
                    return mWayPointRootList[i];
                }
            }
            return null;
        }
    }

}
