/*
 * Keeps the client's session and room data and the scene settings on one ScriptableObject asset,
 * which callers reach only through static members. Every other static property and method gets the
 * asset through LoadGameInfoConfig. Inspector-set fields such as the camera pose, the card parent,
 * the rigidbody and capsule templates and the bool, screen and crash tables are read back as set.
 * The player, hand id, room id and the two player dictionaries are written by some callers and
 * read by others, so they act as shared state on the loaded instance. The chip helpers turn a chip
 * amount into prefab and pile counts using the ROOM_INFO constants.
 */
using Google.Protobuf.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 游戏信息
    /// </summary>
    [CreateAssetMenu]
    public class GameInfoConfig : ScriptableObject
    {
        /// <summary>
        /// 买票网站
        /// </summary>
        [Header("买票网站")]
        public string mBuyTicker = @"""https://tickets.example:9527/api/v1/land/buy?real=/api/v1/game/pokerticket/showpokerticket&quot;";

        /// <summary>
        /// mConfig数据
        /// </summary>
        public static GameInfoConfig mConfig;

        /// <summary>
        /// 玩家信息
        /// </summary>
        private PlayerInfo mPlayerInfo;

        //房间内的玩家信息
        private Dictionary<string, PlayerInfo> mRoomPlayerInfoDic = new Dictionary<string, PlayerInfo>();

        /// <summary>
        /// 牌局id
        /// </summary>
        [Header("牌局id")]
        [SerializeField]
        private string mHandId;

        /// <summary>
        /// 进入的房间id
        /// </summary>
        [Header("进入的房间id")]
        [SerializeField]
        private string mJoinRoomID;

        /// <summary>
        /// avatar预制体
        /// </summary>
        [Header("avatar预制体")]
        [SerializeField]
        private GameObject mPlayerPerfab;

        /// <summary>
        /// 玩家的动画控制器
        /// </summary>
        [Header("玩家的动画控制器")]
        [SerializeField]
        private Animator mAnimator;

        /// <summary>
        /// 钢体信息
        /// </summary>
        [Header("钢体信息")]
        [SerializeField]
        private Rigidbody mPlayerRigidbody;

        /// <summary>
        /// 胶囊体信息
        /// </summary>
        [Header("胶囊体信息")]
        [SerializeField]
        private CapsuleCollider mCapsuleCollider;

        /// <summary>
        /// 进入游戏摄像机位置
        /// </summary>
        [Header("进入游戏摄像机位置")]
        [SerializeField]
        private Vector3 mCameraPos;

        /// <summary>
        /// 进入游戏摄像机朝向
        /// </summary>
        [Header("进入游戏摄像机朝向")]
        [SerializeField]
        private Vector3 mCameraRos;

        /// <summary>
        /// 摊牌的时候牌的父级
        /// </summary>
        [Header("摊牌的时候牌的父级")]
        [SerializeField]
        private GameObject mCardPos;

        /// <summary>
        /// bool变换list
        /// </summary>
        [Header("bool变换list")]
        [SerializeField]
        private List<DataBool> mDataBoolList;

        /// <summary>
        /// 窗口变化list
        /// </summary>
        [Header("窗口变化list")]
        [SerializeField]
        private List<ScreenInfo> mScreenInfoList;

        /// <summary>
        /// 是否正常结束bool变化list
        /// </summary>
        [Header("是否正常结束bool变化list")]
        [SerializeField]
        private List<GameCrashedClass> mGameCrashedClassList;

        /// <summary>
        /// 获取买票Ticker
        /// </summary>
        public static string BuyTicker
        {
            // The property getters, unlike the helper methods below, do not check the loaded
            // config for null, so a missing asset shows up here as a NullReferenceException.
            get
            {
                return LoadGameInfoConfig().mBuyTicker;
            }
        }

        /// <summary>
        /// 获取玩家动画
        /// </summary>
        public static Animator PlayerAnimator
        {
            get
            {
                return LoadGameInfoConfig().mAnimator;
            }
        }

        /// <summary>
        /// 获取摊牌牌信息父级
        /// </summary>
        public static GameObject CardPos
        {
            get
            {
                return LoadGameInfoConfig().mCardPos;
            }
        }

        /// <summary>
        /// 摄像机进入房间位置
        /// </summary>
        public static Vector3 CameraPos
        {
            get
            {
                return LoadGameInfoConfig().mCameraPos;
            }
        }

        /// <summary>
        /// 摄像机进入房间朝向
        /// </summary>
        public static Vector3 CameraRos
        {
            get
            {
                return LoadGameInfoConfig().mCameraRos;
            }
        }

        /// <summary>
        /// 获取游戏信息
        /// </summary>
        public static int RoomPlayerInfoDicCount
        {
            get
            {
                // Counts the entries that SetRoomPlayerInfo and UpdateRoomPlayerInfo have put in
                // the room player dictionary.
                return LoadGameInfoConfig().mRoomPlayerInfoDic.Count;
            }
        }

        /// <summary>
        /// 获取游戏玩家列表
        /// </summary>
        public static Dictionary<string, PlayerInfo> RoomPlayerInfoDic
        {
            get
            {
                // Returns the dictionary itself, so any change a caller makes is seen by every
                // later reader of the same asset instance.
                return LoadGameInfoConfig().mRoomPlayerInfoDic;
            }
        }

        /// <summary>
        /// 房间玩家列表
        /// </summary>
        [Header("进入房间的玩家信息")]
        Dictionary<string, PlayerInfo> mJoinRoomPlayerDic = new Dictionary<string, PlayerInfo>();

        /// <summary>
        /// 进入房间列表
        /// </summary>
        public static Dictionary<string, PlayerInfo> JoinRoomPlayerDic
        {
            get
            {
                // This dictionary is filled by AddJoinRoomPlayerList and keyed by UserId, and
                // GetPlayerName reads names from it.
                return LoadGameInfoConfig().mJoinRoomPlayerDic;
            }
        }

        /// <summary>
        /// 游戏玩家信息
        /// </summary>
        public static List<PlayerInfo> RoomPlayerInfoList
        {
            get
            {
                // Builds a new list from the dictionary values on each read. Adding to or removing
                // from the list leaves the dictionary unchanged, and the order follows the
                // dictionary's enumeration.
                return new List<PlayerInfo>(LoadGameInfoConfig().mRoomPlayerInfoDic.Values);
            }
        }

        /// <summary>
        /// 获取进入的房间id
        /// </summary>
        public static string JoinRoomID
        {
            set
            {
                LoadGameInfoConfig().mJoinRoomID = value;
            }

            get
            {
                // A stored empty id comes back as string.Empty, and any other stored value, null
                // included, is returned as stored.
                if (LoadGameInfoConfig().mJoinRoomID == string.Empty)
                {
                    return string.Empty;
                }

                return LoadGameInfoConfig().mJoinRoomID;
            }
        }

        /// <summary>
        /// 获取玩家信息
        /// </summary>
        public static PlayerInfo PlayerInfo
        {
            set
            {
                // Replaces the reference held on the asset. UpdatePlayerChair later writes into
                // whichever object is stored here.
                LoadGameInfoConfig().mPlayerInfo = value;
            }

            get
            {
                return LoadGameInfoConfig().mPlayerInfo;
            }
        }

        /// <summary>
        /// 牌局id
        /// </summary>
        public static string HandId
        {
            set
            {
                GameInfoConfig config = LoadGameInfoConfig();
                if (config != null)
                {
                    // Logs the value that is about to be replaced, before the write happens.
                    Debugger.Log("config.mHandId   =  "+ config.mHandId);
                    // An empty value stores string.Empty, and any other value, null included, is
                    // stored as given.
                    if (value == string.Empty)
                    {
                        config.mHandId = string.Empty;
                        return;
                    }

                    config.mHandId = value;
                }
            }

            get
            {
                if (LoadGameInfoConfig().mHandId == string.Empty)
                {
                    return string.Empty;
                }

                return LoadGameInfoConfig().mHandId;
            }
        }

        /// <summary>
        /// 更新玩家椅子Id
        /// </summary>
        public static void UpdatePlayerChair(WayPointType wayPointType)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Writes the WayPointType as its integer value into the stored PlayerInfo.
                // PlayerInfo must have been set first, or this line throws.
                config.mPlayerInfo.PlayerChair = (int)wayPointType;
            }
        }

        //数据初始化
        private static GameInfoConfig LoadGameInfoConfig()
        {
            // When mConfig is unset, loads the asset from Resources at Config/GameInfoConfig and
            // returns it without assigning it to mConfig; otherwise returns mConfig.
            if (mConfig == null)
            {
                return Resources.Load<GameInfoConfig>(@"Config/GameInfoConfig");
            }
            else
            {
                return mConfig;
            }
        }

        /// <summary>
        /// 获取堆叠筹码数量
        /// </summary>
        /// <param name="_dragInChip">拖入筹码数量</param>
        /// <returns></returns>
        public static int GetStackchipCount(int _dragInChip)
        {
            // Converts a chip amount into a count of chip prefabs at 50 chips each, using integer
            // division, capped at 180. A missing asset gives 0.
            if (LoadGameInfoConfig() != null)
            {
                if (_dragInChip / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER < ROOM_INFO.MAXIMUM_LOADING_QUANTITY_CHIPS)
                {
                    int dragInChip = _dragInChip / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER;
                    // Quotients 0 and 1 both become 2; for example, 75 gives 75/50 = 1, so 2,
                    // while 500 gives 10. A negative amount passes through as a negative count.
                    if (dragInChip >= 0 && dragInChip <= 1)
                    {
                        return 2;
                    }
                    else
                    {
                        return _dragInChip / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER;
                    }
                }
                else
                {
                    // Reached once the quotient is 180 or more; for example, 10000 gives 200, so
                    // the result is 180.
                    return ROOM_INFO.MAXIMUM_LOADING_QUANTITY_CHIPS;
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取筹码Pile数量
        /// </summary>
        /// <param name="_dragInChip">拖入筹码数量</param>
        /// <returns></returns>
        public static int GetPileChips(int _dragInChip)
        {
            if (LoadGameInfoConfig() != null)
            {
                if (_dragInChip / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER < ROOM_INFO.MAXIMUM_LOADING_QUANTITY_CHIPS)
                {
                    // Splits the prefab count (amount/50) into piles of 30 and adds one. For
                    // example, 3000 gives 60 prefabs and 60/30 + 1 = 3, even though 60 fills
                    // exactly two piles; 8999 gives 179/30 + 1 = 6; 0 gives 1.
                    return (_dragInChip / ROOM_INFO.CHIP_PREFAB_EQUIVALENT_CHIP_NUMBER) / ROOM_INFO.STACK_CHIPS_QUANTITY_CHIPS + 1;

                }
                else
                {
                    // From 9000 chips up (180 prefabs) the pile count is fixed at 6.
                    return ROOM_INFO.MAXIMUM_LOADING_START_CHIPS_NUMBER;
                }
            }

            // Returns 1 when the asset cannot be loaded.
            return 1;
        }

        /// <summary>
        /// 获取字符串的bool
        /// </summary>
        /// <returns></returns>
        public static bool GetBool(string _string)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Scans the list in order, and the first entry whose mString equals the argument
                // decides the result. A string with no match, or a missing asset, gives false.
                for (int i = 0; i < config.mDataBoolList.Count; i++)
                {
                    if (config.mDataBoolList[i].mString == _string)
                    {
                        return config.mDataBoolList[i].mBool;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 获取bool的string
        /// </summary>
        /// <param name="_bool"></param>
        /// <returns></returns>
        public static string GetBoolString(bool _bool)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Does the reverse lookup, taking the first entry with the matching mBool. The
                // fallback "false" is returned even when true is requested and no entry holds
                // true.
                for (int i = 0; i < config.mDataBoolList.Count; i++)
                {
                    if (config.mDataBoolList[i].mBool == _bool)
                    {
                        return config.mDataBoolList[i].mString;
                    }
                }
            }

            return "false";
        }

        /// <summary>
        /// 添加进入房间的玩家信息
        /// </summary>
        /// <param name="_playerInfo"></param>
        public static void AddJoinRoomPlayerList(PlayerInfo _playerInfo)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Inserts or overwrites by UserId, so a player who rejoins replaces the earlier
                // entry instead of making Dictionary.Add throw on a duplicate key.
                if (!config.mJoinRoomPlayerDic.ContainsKey(_playerInfo.UserId))
                {
                    config.mJoinRoomPlayerDic.Add(_playerInfo.UserId, _playerInfo);
                }
                else
                {
                    config.mJoinRoomPlayerDic[_playerInfo.UserId] = _playerInfo;
                }
            }
        }

        //获取玩家名字
        public static string GetPlayerName(string _userId)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Looks only in the joined-room dictionary, not the room player dictionary. An
                // unknown id or a missing asset gives string.Empty.
                if (config.mJoinRoomPlayerDic.ContainsKey(_userId))
                {
                    return config.mJoinRoomPlayerDic[_userId].NikeName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 设置玩家游戏信息
        /// </summary>
        /// <param name="playerInfoList"></param>
        public static void SetRoomPlayerInfo(MapField<string, PlayerInfo> playerInfoList)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // A null map only empties the dictionary. Otherwise the dictionary is cleared and
                // refilled, so it ends up holding exactly the entries of playerInfoList.
                if (playerInfoList == null)
                {
                    config.mRoomPlayerInfoDic.Clear();
                }
                else
                {
                    config.mRoomPlayerInfoDic.Clear();
                    // Copies the keys into a list first, then reads each value back from the map
                    // by its key.
                    List<string> keys = new List<string>(playerInfoList.Keys);
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (!config.mRoomPlayerInfoDic.ContainsKey(keys[i]))
                        {
                            config.mRoomPlayerInfoDic.Add(keys[i], playerInfoList[keys[i]]);
                        }
                        else
                        {
                            config.mRoomPlayerInfoDic[keys[i]] = playerInfoList[keys[i]];
                        }
                    }
                }
            }
        }

       /// <summary>
       /// 更新玩家游戏信息
       /// </summary>
       /// <param name="joinGameResp"></param>
        public static void UpdateRoomPlayerInfo(JoinGameResp joinGameResp)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Merges rather than replaces: entries in the response are added or overwritten,
                // and players already stored but missing from the response stay in the dictionary.
                List<string> keys = new List<string>(joinGameResp.PlayerInfo.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    if (!config.mRoomPlayerInfoDic.ContainsKey(keys[i]))
                    {
                        config.mRoomPlayerInfoDic.Add(keys[i], joinGameResp.PlayerInfo[keys[i]]);
                    }
                    else
                    {
                        config.mRoomPlayerInfoDic[keys[i]] = joinGameResp.PlayerInfo[keys[i]];
                    }
                }
            }
        }

        /// <summary>
        /// 传递参数
        /// 刚体参数修改
        /// </summary>
        /// <param name="_targetCollider"></param>
        public static void AssignRigidbodyProperties(Rigidbody _targetCollider)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Copies nine physics settings from the template Rigidbody set on the asset. Other
                // state of the target, such as its velocity, is left as is.
                _targetCollider.mass = config.mPlayerRigidbody.mass;
                _targetCollider.drag = config.mPlayerRigidbody.drag;
                _targetCollider.angularDrag = config.mPlayerRigidbody.angularDrag;
                _targetCollider.useGravity = config.mPlayerRigidbody.useGravity;
                _targetCollider.isKinematic = config.mPlayerRigidbody.isKinematic;
                _targetCollider.constraints = config.mPlayerRigidbody.constraints;
                _targetCollider.collisionDetectionMode = config.mPlayerRigidbody.collisionDetectionMode;
                _targetCollider.interpolation = config.mPlayerRigidbody.interpolation;
                _targetCollider.sleepThreshold = config.mPlayerRigidbody.sleepThreshold;
            }
        }

        /// <summary>
        /// 传递参数
        /// 胶囊体参数修改
        /// </summary>
        /// <param name="_targetCollider"></param>
        public static void AssignColliderProperties(CapsuleCollider _targetCollider)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // Copies seven settings from the template capsule, including enabled, so the
                // target ends up enabled or disabled exactly as the template is.
                _targetCollider.center = config.mCapsuleCollider.center;
                _targetCollider.direction = config.mCapsuleCollider.direction;
                _targetCollider.height = config.mCapsuleCollider.height;
                _targetCollider.radius = config.mCapsuleCollider.radius;
                _targetCollider.isTrigger = config.mCapsuleCollider.isTrigger;
                _targetCollider.sharedMaterial = config.mCapsuleCollider.sharedMaterial;
                _targetCollider.enabled = config.mCapsuleCollider.enabled;
            }
        }

        /// <summary>
        /// 获取屏幕变化图
        /// </summary>
        /// <param name="_bool"></param>
        /// <returns></returns>
        public static Sprite GetScreenSprite(bool _bool)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // The first entry whose mBool matches supplies the sprite. With no match, or a
                // missing asset, the result is null.
                for (int i = 0; i < config.mScreenInfoList.Count; i++)
                {
                    if (config.mScreenInfoList[i].mBool == _bool)
                    {
                        return config.mScreenInfoList[i].mScreenSprite;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取是否为正常游戏结束bool
        /// true  正常游戏结束
        /// false 游戏异常结束
        /// </summary>
        /// <param name="gameCrashed"></param>
        /// <returns></returns>
        public static bool GetGameCrashedBool(GameCrashed gameCrashed)
        {
            GameInfoConfig config = LoadGameInfoConfig();
            if (config != null)
            {
                // The first entry for this GameCrashed value decides the result. A value with no
                // entry, or a missing asset, counts as a normal end (true), so a value must have
                // an entry with mbool false to be treated as abnormal.
                for (int i = 0; i < config.mGameCrashedClassList.Count; i++)
                {
                    if (gameCrashed == config.mGameCrashedClassList[i].mGameCrashed)
                    {
                        return config.mGameCrashedClassList[i].mbool;
                    }
                }
            }

            return true;
        }
    }
}
