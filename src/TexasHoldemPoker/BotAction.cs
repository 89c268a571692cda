
namespace TexasHoldemPoker
{
    /// <summary>
    /// 玩家操作行为
    /// </summary>
    public class BotAction
    {
        /// <summary>
        /// 开始玩家操作时间 0
        /// </summary>
        public const byte StartBot = 0;

        /// <summary>
        /// 玩家选择弃牌 1
        /// </summary>
        public const byte Fold = 1;

        /// <summary>
        /// 玩家选择跟注 2
        /// </summary>
        public const byte Call = 2;

        /// <summary>
        /// 玩家选择加注 3
        /// </summary>
        public const byte Raise = 3;

        /// <summary>
        /// 玩家选择过牌 4
        /// </summary>
        public const byte Check = 4;
    }
}
