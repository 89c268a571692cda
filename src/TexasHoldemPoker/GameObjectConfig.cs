/*
 * A ScriptableObject asset, edited in the Unity inspector, that lists the prefabs, sprites,
 * animation names and round data the poker table uses. Static accessors expose its contents, so
 * callers never hold a reference to the asset. Every accessor and lookup starts with
 * LoadGameObjectConfig, which returns mConfig when it is set and otherwise loads the asset from
 * Resources. Most lookups scan their inspector list in order and return the first matching entry,
 * or null, "None" or AtPresentBotAction.None when nothing matches. Player animation names are the
 * exception: InitializeCache copies them once into static dictionaries that GetAnimationName then
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    [CreateAssetMenu]
    public class GameObjectConfig : ScriptableObject
    {
        /// <summary>
        /// The serialized fields below are assigned in the inspector; the static members further
        /// down expose them read-only.
        /// </summary>
        [Header("德州扑克房间")]
        [SerializeField]
        private GameObject mTexasPokerRoom;
        // 牌桌
        [Header("牌桌")]
        [SerializeField]
        private GameObject mTexasDesk;
        // 玩家头像
        [Header("玩家头像")]
        [SerializeField]
        private Sprite      mPlayerHeadImage;
        // 玩家
        [Header("玩家预制体")]
        [SerializeField]
        private GameObject mPlayerInitObject;
        // 庄主码
        [Header("庄主码")]
        [SerializeField]
        private GameObject mMastersCode;
        //筹码类别
        [Header("筹码类别")]
        [SerializeField]
        private List<ChipObject> mChipObjectList;
        // 筹码摞
        [Header("筹码摞")]
        [SerializeField]
        private GameObject mStackChips;
        // 下注筹码
        [Header("下注筹码点")]
        [SerializeField]
        private GameObject mBetChipPoints;
        // 结算玩家信息
        [Header("结算玩家信息")]
        [SerializeField]
        private GameObject mPlayerHaveShewdown;
        // 牌的预制体
        [Header("牌的预制体")] 
        [SerializeField] 
        private List<CardPrefabInfo> mCardSuitList;
        //假牌
        [Header("假牌")] [SerializeField] private GameObject mCounterfeitCard;
        //玩家持有的假牌池
        [Header("玩家的假牌池")]
        [SerializeField]
        private GameObject mPlayerCardPool;
        //玩家的隐藏筹码池
        [Header("玩家的隐藏筹码池")]
        [SerializeField] 
        private GameObject mPlayerChipsPool;
        // 游戏轮次
        [Header("当前下注轮次")] [SerializeField] private List<GameBotAction> mGameBotActionList;
        // 数字
        [Header("数字图片")] [SerializeField] private List<NumberClass> mNumberClassList;
        // 动画名称
        [Header("动画名称")] [SerializeField] private List<AnimatorNameClass> mAnimatorNameClassList;
        //荷官的动画名称
        [Header("荷官的动画名称")]
        [SerializeField]
        private List<CroupierAnimatorNameClass> mCroupierAnimatorNameClassList; 
        // 轮次
        [Header("游戏局内状态")] [SerializeField] private List<GameStageInfo> mGameStageInfoList;
        // 离线状态
        [Header("离线状态")] [SerializeField] private List<SitOutClass> mSitOutClassList;
        // 参加状态
        [Header("参加状态")] [SerializeField] private List<ParticipateAction> mParticipateAction;


        /// <summary>
        /// Keyed by PlayerAction and filled together with the two caches below by InitializeCache;
        /// a non-null value here marks the caches as built.
        /// </summary>
        private static Dictionary<PlayerAction, AnimatorNameClass> _animationNameDict;
        
        private static Dictionary<PlayerAction, string> _animationNameCache;
        private static Dictionary<PlayerAction, AnimationClip> _animationClipCache;
        
        /// <summary>
        /// Each of these properties goes through LoadGameObjectConfig on every access instead of
        /// keeping its own reference to the asset.
        /// </summary>
        public static List<CardPrefabInfo> CardSuitList =>LoadGameObjectConfig().mCardSuitList;

        public static GameObject PlayerCardPool => LoadGameObjectConfig().mPlayerCardPool;

        public static GameObject CounterfeitCard => LoadGameObjectConfig().mCounterfeitCard;

        public static GameObject MastersCode => LoadGameObjectConfig().mMastersCode;
        //德州扑克房间
        public static GameObject TexasPokerRoom => LoadGameObjectConfig().mTexasPokerRoom;
        
        public static GameObject PlayerChipsPool => LoadGameObjectConfig().mPlayerChipsPool;
        // 筹码摞
        public static GameObject StackChips => LoadGameObjectConfig().mStackChips;
        // 下注点
        public static GameObject BetChipPoints => LoadGameObjectConfig().mBetChipPoints;
        // 牌桌预制体
        public static GameObject LoadTexasDesk => LoadGameObjectConfig().mTexasDesk;
        //玩家头像
        public static Sprite GetPlayerHeadImage => LoadGameObjectConfig().mPlayerHeadImage;
        // 结算玩家信息
        public static GameObject PlayerHaveShowdown => LoadGameObjectConfig().mPlayerHaveShewdown;
        
        // 所有动作名称
        public static List<AnimatorNameClass> AnimatorNameClassList => LoadGameObjectConfig().mAnimatorNameClassList;

        /// <summary>
        /// Public and static, so an instance assigned here from anywhere is returned by
        /// LoadGameObjectConfig in place of a Resources load.
        /// </summary>
        public static GameObjectConfig mConfig;
        /// <summary>
        /// 加载配置表【定义】
        /// </summary>
        /// <returns></returns>
        public static GameObjectConfig LoadGameObjectConfig()
        {
            // The asset loaded here is returned without being stored in mConfig, so mConfig only
            // short-circuits the load when it has been assigned.
            if (mConfig == null)
            {
                return Resources.Load<GameObjectConfig>("Config/GameObjectConfig");
            }
            else
            {
                return mConfig;
            }
        }
        
        private static void InitializeCache()
        {
            var config = LoadGameObjectConfig();
            // Returns early when the asset is missing or the caches already exist, so the
            // dictionaries are built once and then reused; later edits to mAnimatorNameClassList
            // are not picked up.
            if (config == null || _animationNameDict != null) return;
            
            _animationNameDict = new Dictionary<PlayerAction, AnimatorNameClass>();
            _animationNameCache = new Dictionary<PlayerAction, string>();
            _animationClipCache = new Dictionary<PlayerAction, AnimationClip>();
            
            // Indexer assignment rather than Add lets duplicate PlayerAction entries overwrite
            // each other, so the last entry in the list wins instead of an exception being thrown.
            foreach (var animation in config.mAnimatorNameClassList)
            {
                _animationNameDict[animation.mPlayerAction] = animation;
                _animationNameCache[animation.mPlayerAction] = animation.mAnimationName;
                _animationClipCache[animation.mPlayerAction] = animation.mAnimationClip;
            }
        }
        
        /// <summary>
        /// 加载玩家信息
        /// </summary>
        /// <returns></returns>
        public static GameObject LoadPlayerInfo()
        {
            // Returns the player prefab, or null when the asset cannot be loaded.
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                return gameObjectConfig.mPlayerInitObject;
            }
            return null;
        }
        // 获取筹码动画物体
        public static GameObject LoadChipObject(ChipType _chipType)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                // Takes the prefab of the first entry whose mChipType equals the requested type.
                return gameObjectConfig.mChipObjectList.Find(s => s.mChipType == _chipType).mChipObject;
            }
            return null;
        }
        /// <summary>
        /// 获取Card信息
        /// </summary>
        /// <param name="_card"></param>
        /// <returns></returns>
        public static CardPrefabInfo GetCardPrefabInfo(Card _card)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig!=null && _card != null)
            {
                // A card matches when both its number and its suit agree; the suit enum is cast to
                // int so it can be compared with the card's Type value.
                for (int i = 0; i < gameObjectConfig.mCardSuitList.Count; i++)
                {
                    if (gameObjectConfig.mCardSuitList[i].mCardNumber == _card.CardNumber &&
                        (int)gameObjectConfig.mCardSuitList[i].mSuit == _card.Type)
                    {
                        return gameObjectConfig.mCardSuitList[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 加载CardPerfab扑克预制体
        /// </summary>
        public static GameObject LoadCard(int _index,CardSuit _cardSuit)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                // Same number-and-suit search as GetCardPrefabInfo, but it takes a CardSuit
                // directly and returns only the 3D prefab; LoadUICard returns the sprite of the
                // same entry.
                for (int i = 0; i < gameObjectConfig.mCardSuitList.Count; i++)
                {
                    if (gameObjectConfig.mCardSuitList[i].mCardNumber == _index && gameObjectConfig.mCardSuitList[i].mSuit == _cardSuit)
                    {
                        return gameObjectConfig.mCardSuitList[i].mCardPerfab;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// 加载UI的Card
        /// </summary>
        /// <param name="_index"></param>
        /// <param name="_cardSuit"></param>
        /// <returns></returns>
        public static Sprite LoadUICard(int _index, CardSuit _cardSuit)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                for (int i = 0; i < gameObjectConfig.mCardSuitList.Count; i++)
                {
                    if (gameObjectConfig.mCardSuitList[i].mCardNumber == _index&& gameObjectConfig.mCardSuitList[i].mSuit == _cardSuit)
                    {
                        return gameObjectConfig.mCardSuitList[i].mCardSprite;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// 获取GameBotAction 轮次
        /// </summary>
        /// <param name="_actionName"></param>
        /// <returns></returns>
        public static AtPresentBotAction GetAtPresentBotAction(string _actionName)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                // Matches the round name string exactly, case included; an unknown name gives
                // AtPresentBotAction.None.
                for (int i = 0; i < gameObjectConfig.mGameBotActionList.Count; i++)
                {
                    if (gameObjectConfig.mGameBotActionList[i].mBotName == _actionName)
                    {
                        return gameObjectConfig.mGameBotActionList[i].mAtPresentBotAction;
                    }
                }
            }
            return AtPresentBotAction.None;
        }
        
        /// <summary>
        /// 通过GameBotAction 加载轮次名称
        /// </summary>
        /// <param name="_atPresentBotAction"></param>
        public static string GetAtPresentBotAction(AtPresentBotAction _atPresentBotAction)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig != null)
            {
                // Reverse of the string overload: maps a round value back to its name, with the
                // literal "None" as the fallback.
                for (int i = 0; i < gameObjectConfig.mGameBotActionList.Count; i++)
                {
                    if (gameObjectConfig.mGameBotActionList[i].mAtPresentBotAction == _atPresentBotAction)
                    {
                        return gameObjectConfig.mGameBotActionList[i].mBotName;
                    }
                }
            }
            return "None";
        }
        /// <summary>
        /// 获取当前动作的下一个轮次动作Name
        /// </summary>
        /// <param name="_atPresentBotAction"></param>
        /// <returns></returns>
        public static string NestAtPresentBotAction(AtPresentBotAction _atPresentBotAction)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig != null)
            {
                for (int i = 0; i < gameObjectConfig.mGameBotActionList.Count; i++)
                {
                    if (gameObjectConfig.mGameBotActionList[i].mAtPresentBotAction == _atPresentBotAction)
                    {
                        // The list order defines the round sequence. With entries A, B, C, passing
                        // B's action returns C's name, and passing C's action returns "None"
                        // because i + 1 equals Count.
                        return i + 1 < gameObjectConfig.mGameBotActionList.Count ? gameObjectConfig.mGameBotActionList[i + 1].mBotName : "None";
                    }
                }
            }
            return "None";
        }

        /// <summary>
        /// 获取图片数字
        /// </summary>
        /// <returns></returns>
        public static Sprite GetNumberSprite(int _number)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                for (int i = 0; i < gameObjectConfig.mNumberClassList.Count; i++)
                {
                    // Returns the sprite registered for that exact number; a number with no entry
                    // gives null.
                    if (gameObjectConfig.mNumberClassList[i].mNumber == _number)
                    {
                        return gameObjectConfig.mNumberClassList[i].mNumberSprite;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 通过用户Action 获取名称
        /// </summary>
        /// <param name="_Action"></param>
        /// <returns></returns>
        public static string GetAnimationName(PlayerAction _Action)
        {
            // InitializeCache must run first because the dictionaries are created lazily; an
            // action missing from the list gives null.
            InitializeCache();
            return _animationNameCache.TryGetValue(_Action, out var name) ? name : null;
        }
        

        /// <summary>
        /// 通过离线状态获取图片
        /// </summary>
        /// <param name="_playerSitOut"></param>
        /// <returns></returns>
        public static Sprite GetSitOutSprite(PlayerSitOut _playerSitOut)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                for (int i = 0; i < gameObjectConfig.mSitOutClassList.Count; i++)
                {
                    // Returns the sprite of the first entry for this sit-out state.
                    if (gameObjectConfig.mSitOutClassList[i].mPlayerSitOut == _playerSitOut)
                    {
                        return gameObjectConfig.mSitOutClassList[i].mSitOutSprite;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 使用bool值获取Ready状态
        /// </summary>
        /// <param name="_bool"></param>
        /// <returns></returns>
        public static ParticipateAction GetParticipateAction(bool _bool)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                for (int i = 0; i < gameObjectConfig.mParticipateAction.Count; i++)
                {
                    // Returns the whole entry whose mBool equals the flag, not just one of its
                    // fields; when the list has no entry for that value the result is null.
                    if (gameObjectConfig.mParticipateAction[i].mBool == _bool)
                    {
                        return gameObjectConfig.mParticipateAction[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 荷官的动画名称
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static string GetCroupierAnimatorName(CroupierAction action)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                for (int i = 0; i < gameObjectConfig.mCroupierAnimatorNameClassList.Count; i++)
                {
                    // GetCroupierAnimatorName and GetmCroupierAnimatorClip scan the same list, so
                    // one entry supplies both the state name and the clip for a CroupierAction.
                    if (gameObjectConfig.mCroupierAnimatorNameClassList[i].mCroupierAction == action)
                    {
                        return gameObjectConfig.mCroupierAnimatorNameClassList[i].mAnimationName;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 荷官的动画剪辑
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static AnimationClip GetmCroupierAnimatorClip(CroupierAction action)
        {
            var gameObjectConfig = LoadGameObjectConfig();
            if (gameObjectConfig !=null)
            {
                for (int i = 0; i < gameObjectConfig.mCroupierAnimatorNameClassList.Count; i++)
                {
                    if (gameObjectConfig.mCroupierAnimatorNameClassList[i].mCroupierAction == action)
                    {
                        return gameObjectConfig.mCroupierAnimatorNameClassList[i].mAnimationClip;
                    }
                }
            }
            return null;
        }

        // 返回重置后的游戏局内状态列表
        public static IReadOnlyList<GameStageInfo> GetGameStageInfo()
        {
            var config = LoadGameObjectConfig();
            if (config == null)
                return new List<GameStageInfo>();
            
            var result = new List<GameStageInfo>();
            foreach (var info in config.mGameStageInfoList)
            {
                // New GameStageInfo objects are built so callers can mark stage progress without
                // writing into the shared asset; only mAtPresentBotAction is copied, and the four
                // progress flags start cleared.
                result.Add(new GameStageInfo
                {
                    mAtPresentBotAction = info.mAtPresentBotAction,
                    mCollectChips = false,
                    mRequestPublicCard = false,
                    mHaveShowdownAction = HaveShowdownAction.None,
                    mGameOver = false
                });
            }
            return result;
        }
    }
}
