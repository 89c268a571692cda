/*
 * Inspector-set group of exit waypoints tagged with a WayPointType. ExitRoomRoot.GetWayPointRoot
 * finds a group by that tag, and callers then read its waypoint list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class ExitRoomPointRoot : MonoBehaviour
    {
        [SerializeField]
        private WayPointType mWayPointType;

        public WayPointType WayPointType { get { return mWayPointType; } }
        [SerializeField]
        private List<WayPoint> mExitWayPointList;

        public List<WayPoint> ExitWayPointList { get { return mExitWayPointList; } }

    }

}
