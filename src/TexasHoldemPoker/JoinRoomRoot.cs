/*
 * Singleton registry of room-entry waypoint groups, assigned in the inspector and looked up by
 * WayPointType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class JoinRoomRoot : MonoBehaviour
    {

        public static JoinRoomRoot instance;
        [SerializeField]
        private List<JoinRoomPointRoom> mWayPointRootList;

        private void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// 获取大厅点
        /// </summary>
        /// <param name="_wayPointType"></param>
        public JoinRoomPointRoom GetWayPointRoot(WayPointType _wayPointType)
        {
            // The first group whose type matches gets mLoseSeat set to true before it is returned,
            // so each lookup also changes that group's state. Nothing in this class resets the
            // flag. No match returns null and leaves every group untouched.
            for (int i = 0; i < mWayPointRootList.Count; i++)
            {
                if (mWayPointRootList[i].WayPointType == _wayPointType)
                {
                    mWayPointRootList[i].mLoseSeat = true;
                    return mWayPointRootList[i];
                }
            }
            return null;
        }
    }

}
