/*
 * Byte codes that mark what kind of message the server sends to the client. A few general codes
 * (1, 3, 50, 254, 255) sit apart from a block from 98 to 131 that covers seating, room entry,
 * dealing, betting, showdown, exit and settlement. The values are const, so they are compiled into
 * the code that uses them. Code in another assembly keeps the old value until it is rebuilt.
 */
namespace TexasHoldemPoker
{
    //服务端给客户端发送消息的ActionNum，不建议大家改我！在你需要新增账户ActionNum的时候请在保留备注的方式新增，这样可以更好的知道谁的ActionNum被使用
    public class ActionNum
    {
        public const byte HandlerNum = 1;
        public const byte CloseRoom = 3; //服务端断开链接，客户端被强制断开链接
        public const byte MatchTime = 50; //服务端定时发送的消息
        public const byte ServiceResponse = 254; //服务端偶发消息，主要给客户端发送提示消息
        public const byte ErrorResponse = 255; //服务端返回错误消息统一接口

        /// <summary>
        /// Every code in the class is distinct and fits the byte range 0 to 255, so a new code must
        /// take a value that is not yet used.
        /// </summary>
        public const byte ChooseSeat = 98;
        public const byte RoomInfo = 99;
        public const byte JoinRoom = 100;
        public const byte EntryFailed = 101;
        public const byte HandId = 102;
        public const byte PlayerCarddisplayCompleted = 103;
        public const byte BlindBottomPour = 104;
        public const byte DealCard = 105;
        public const byte BottomPour = 106;
        public const byte CollectChips = 107;
        public const byte PublicCard = 108;
        public const byte HaveShowdown = 109;
        public const byte HasAlreadyTakenSeat = 110;
        public const byte PublicCarddisplayCompleted = 111;
        public const byte ExitRoom = 112;
        public const byte CurrentGameOver = 113;
        public const byte RespiratorySystem = 114;
        public const byte AddChip = 115;
        public const byte BetsUser = 116;
        public const byte PlayerInsufficientChips = 117;
        public const byte Operatingecord = 118;
        public const byte PlayerGameAction = 119;
        public const byte Set = 120;
        public const byte UpdateSet = 121;
        public const byte NextBotPlayer = 122;
        public const byte GlobalControl = 123;
        public const byte PleaseExitGame = 124;
        public const byte CancelEscrow = 125;
        public const byte MacthTime = 126;
        public const byte Ranking = 127;
        public const byte DediciencyChips = 128;
        public const byte AbNormalTerminationGameOver = 130;
        public const byte MatchSettlement = 131;
    }
}
