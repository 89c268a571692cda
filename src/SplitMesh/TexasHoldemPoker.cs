using UnityEngine;

namespace SplitMesh
{
    public interface IInput
    {
        void OnInput(Vector3 pos);
    }
    public interface IInputEnter
    {
        void OnInputEnter(Vector3 pos);
    }
    public interface IInputExit
    {
        void OnInputExit(Vector3 pos);
    }
}namespace TexasHoldemPoker
{
    /// <summary>
    /// Yes is the first member and so has value 0, which makes it the default for an unassigned
    /// field of this type, not No.
    /// </summary>
    public enum AllInAction
    {
        Yes,
        No,
    }

    /// <summary>
    /// Members follow the betting rounds in order, rising from PreFlop 1 to River 4, with None 0
    /// for no round.
    /// </summary>
    public enum AtPresentBotAction
    {
        None,
        PreFlop,
        Flop,
        Turn,
        River
    }

    /// <summary>
    /// As with AllInAction, yes is 0 and therefore the default value.
    /// </summary>
    public enum Blind
    {
        yes,
        no,
    }

    public enum ButtonAction
    {
        Last,
        Nest,
    }

    public enum CardAction
    {
        PublicCard,
        UnPublicCard,
        FoldCard,
        DrawCard,
    }

    /// <summary>
    /// Numbering starts at 1, so default(CardSuit) is 0 and matches no suit.
    /// </summary>
    public enum CardSuit
    {
        Diamond = 1,
        Hearts = 2,
        Club = 3,
        Spade = 4
    }

    public enum ChipType
    {
        /// <summary>
        /// Chip_1 is the only member, so it is also the default value 0.
        /// </summary>
        Chip_1
    }

    public enum CroupierAction
    {
        None,
        Idle,
        PitchCards,
        Knock
    }

#if false // built once, in TexasHoldemPoker/CroupierControl.cs
    public enum DealPlayerCard
    {
        GameNotStarted,
        GameDealCard,
        GameDealOver,
    }
#endif

#if false // built once, in TexasHoldemPoker/CroupierControl.cs
    public enum DealPublicCard
    {
        GameNotStarted,
        GameDealCard,
        GameDealOver,
    }
#endif

    public enum ExitAction
    {
        None,
        JoinError,
        ExitGame
    }

    public enum FoldAndLeave
    {
        None,
        Folding,
        StartLeave,
    }

    public enum GameAction
    {
        None,
        Game_wait,
        Game_Playing,
        Game_MatchOver,
    }

    public enum GameCrashed
    {
        NormalTermination,
        AbNormalTermination,
        KillGame,
    }

    public enum GameHaveShowdown
    {
        None,
        Gameing,
        HaveShowdown,
        GameOver,
    }

    public enum GameMusic
    {
        BGMuice,
        Player,
        Chip,
        Button,
    }

    /// <summary>
    /// Yes is 0, so an unset value of this type reads as Yes.
    /// </summary>
    public enum GameOverAction
    {
        Yes,
        No,
    }

    /// <summary>
    /// Values are explicit and not contiguous, with GameLogin at 101, so give new members their own
    /// number rather than relying on position.
    /// </summary>
    public enum GameSendMsgType
    {
        Normal = 0,
        Login = 1,
        GameLogin = 101
    }

    public enum GetSetAction
    {
        None,
        Login,
        Game,
    }

    public enum GridType
    {
        BeginningPoint,
        Space,
        Desk,
        Chair,
    }

    public enum HaveShowdownAction
    {
        None,
        Request,
        Receive
    }

    public enum IntoRoomAction
    {
        None,
        Normal,
        SitDown,
        Error,
    }

    public enum IntroduceTypeChips
    {
        Type_Min,
        Type_Middle,
        Type_Max
    }

    public enum Layout
    {
        None,
        Layout_1,
        Layout_2
    }

    public enum LookCardAction
    {
        None,
        Start,
        Over,
    }

    public enum MatchOver
    {
        NotStart,
        Playing,
        Over,
    }

    public enum NetworkDisconnectionAction
    {
        None,
        LinkNormal,
        LinkDisconnected,
        LinkBroken,
    }

    public enum NextStopAction
    {
        None,
        NestPlayerBot,
        DealNextCard,
        RequestSettle,
        Settleing,
    }

    public enum NumberAction
    {
        Decade,
        Units,
    }

    public enum OutfitGender
    {
        Masculinity,
        Femininity
    }

    /// <summary>
    /// Values are implicit, so inserting or reordering a member shifts the integer of every panel
    /// after it.
    /// </summary>
    public enum PanelName
    {
        None,
        SelectChairPanel,
        LoadingPanel,
        GameBasePanel,
        MianMenuList,
        AddChipsTyptPanel,
        AddChipPanel,
        TipsPanel,
        Set,
        LoginInterface,
        InsufficientFund,
        Operatingecord,
        HaveShowdownPanel,
        NetworkDisconnection,
        ExitGame,
        EntryFailed,
        GameRankPanel,
        WatchGamePanel,
        BetIncorrectly,
        DisconnectionNetwork,
        ForceExit,
        MatchSettlement,
        MatchTime,
        BuyTicketsPanel,
    }

    public enum PanelType
    {
        Base,
        Menu,
        Pop,
    }

    public enum PlayerAction
    {
        None,
        Idle,
        Move,
        SitDown,
        Sit,
        LookCard,
        Fold,
        Check,
        Draw,
        Call,
        All_In,
        Victory,
        ExitRoom,
        StandUp,
    }

    /// <summary>
    /// Yes is 0, so the default is Yes rather than No.
    /// </summary>
    public enum PlayerAllIn
    {
        Yes,
        No,
    }

    public enum PlayerNetworkAction
    {
        None,
        LinkNormal,
        LinkBroken,
    }

    public enum PlayerSitOut
    {
        None,
        Order,
        TrusteeStatus,
        DisconnectionStatus
    }

    public enum PlayerState
    {
        None,
        JoinRoom,
        ParticipationGame,
        ExitGame,
        GameOvcr,
        GiveUpGame,
        WitnessBattle,
        AFK
    }

    public enum RaiseSoundEffectAction
    {
        Bet,
        Raise,
    }

    public enum RoleAssignment
    {
        None,
        Suzerain,
        LittleBlind,
        BigBlind,
    }

    public enum SendCD
    {
        Start,
        CD
    }

    public enum SitDownAction
    {
        None,
        No,
        Yes
    }

    public enum TipsType
    {
        LoseSeat,
        GameIsNotOverYet,
        TheGameCannotProceed,
        BetIncorrectly,
        AddChipError,
        CheckNetwork,
        GameCrashed,
        TimeFracture,
    }

    /// <summary>
    /// None takes 0, so each WayPointRootN has the value N, from 1 to 9.
    /// </summary>
    public enum WayPointType
    {
        None,
        WayPointRoot1,
        WayPointRoot2,
        WayPointRoot3,
        WayPointRoot4,
        WayPointRoot5,
        WayPointRoot6,
        WayPointRoot7,
        WayPointRoot8,
        WayPointRoot9,
    }
}
