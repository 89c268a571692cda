namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家动作编号：PlayerControl.GameAction 按这些数字播放对应的动作（与 PlayerInfo.PlayerAction 同一套编号）
    /// </summary>
    public class PlayerAnimationType
    {
        /// <summary>
        /// 弃牌 9
        /// </summary>
        public const int Fold = 9;

        /// <summary>
        /// 让牌 10
        /// </summary>
        public const int Check = 10;

        /// <summary>
        /// 摸牌 11
        /// </summary>
        public const int Draw = 11;

        /// <summary>
        /// 跟注 12
        /// </summary>
        public const int Call = 12;

        /// <summary>
        /// 全押 13
        /// </summary>
        public const int AllIn = 13;

        /// <summary>
        /// 打开底牌，赢家的胜利动作 14
        /// </summary>
        public const int Win = 14;
    }
}
