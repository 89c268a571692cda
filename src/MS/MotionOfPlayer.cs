/*
 * Shared motion state. Of the motion items, only currMotionItem starts non-null.
 */
namespace MS
{
    /// <summary>
    /// 玩家的动作：行走速度、当前动作、服务器同步来的动作和道具动作 prop066。
    /// </summary>
    public static class MotionOfPlayer
    {
        public static float WalkingSpeed = 1f;

        public static MotionItem currMotionItem = new MotionItem();

        public static MotionItem synMotionItem;

        public static MotionItem prop066;
    }
}
