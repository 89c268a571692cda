namespace TexasHoldemPoker
{
    /// <summary>
    /// 房间信息
    /// </summary>
    public class ROOM_INFO
    {
        /// <summary>
        /// 加载最大筹码数量
        /// </summary>
        public const int MAXIMUM_LOADING_QUANTITY_CHIPS = 180;

        /// <summary>
        /// 一个筹码预设体相当于50个筹码
        /// </summary>
        public const int CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER = 50;

        /// <summary>
        /// 一个筹码筹码相当于50个,一整叠都为30个
        /// </summary>
        public const int STACK_CHIPS_QUANTITY_CHIPS = 30;

        /// <summary>
        /// 一个玩家加载几个筹码
        /// </summary>
        public const int MAXIMUM_LOADING_START_CHIPS_NUMBER = 6;

        /// <summary>
        /// 发牌员发筹码表演展示
        /// </summary>
        public const int CROUPIER_SHOW_CHIPS_COUNT = 240;
    }
}
