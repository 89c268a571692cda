using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 轨迹点 -- 用于走动ug
    /// </summary>
    public class WayPoint : MonoBehaviour
    {
        /// <summary>
        /// 下个路径点
        /// 左边方向是 - 普通下一步的方向
        /// </summary>
        [Header("进入房间点")]
        [SerializeField]
        WayPoint mWayPoint = null;

        /// <summary>
        /// 下个路径点
        /// 右边是 - 异常上一步的方向
        /// </summary>
        [Header("退出房间点")]
        [SerializeField]
        WayPoint mLastPoint = null;

        /// <summary>
        /// 获取路径点
        /// </summary>
        public WayPoint NextPoint { get { return mWayPoint; } }

        /// <summary>
        /// 获取路径点
        /// </summary>
        public WayPoint LastPoint { get { return mLastPoint; } }

        /// <summary>
        /// 根据Action获取Point
        /// </summary>
        /// <param name="_intoRoomAction"></param>
        /// <returns></returns>
        public WayPoint GetPoint(IntoRoomAction _intoRoomAction)
        {
            // Normal follows mWayPoint forward and Error follows mLastPoint back; None or any
            // other value ends the path with null.
            switch (_intoRoomAction)
            {
                case IntoRoomAction.Normal:
                    return mWayPoint;
                case IntoRoomAction.Error:
                    return mLastPoint;
                case IntoRoomAction.None:
                default: return null;
            }
        }
    }
}
