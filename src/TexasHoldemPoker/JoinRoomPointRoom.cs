/*
 * Inspector-set entry route for one WayPointType: a waypoint list, a chair waypoint, and the
 * mLoseSeat flag, which JoinRoomRoot.GetWayPointRoot sets to true whenever it returns this group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class JoinRoomPointRoom : MonoBehaviour
    {
        [SerializeField]
        private WayPointType mWayPointType;
        /// <summary>
        /// 点类型
        /// </summary>
        public WayPointType WayPointType { get { return mWayPointType; } }
        [SerializeField]
        private List<WayPoint> mWayPointList;
        public List<WayPoint> WayPointList { get { return mWayPointList; } }


        [SerializeField]
        private WayPoint mChairPoint = null;

        public WayPoint ChairPoint { get { return mChairPoint; } }

        //逻辑层面丢失座位
        public bool mLoseSeat = false;

    }
}
