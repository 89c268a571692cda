/*
 * Holds player, room and settings values in static fields, so any code can read them without an
 * instance, and turns the stored settings response into a volume for each sound channel. Most
 * string setters, and the GetSetAction setter, drop a sentinel value (string.Empty or
 * GetSetAction.None) and keep the previous value, so clearing a value needs a dedicated method
 * such as InitRoomID. GetAudioSourceVolume reads mSetResp, so SetResp has to be assigned before
 * any volume is asked for.
 */
namespace TexasHoldemPoker
{
    public class GameInfoManager
    {
        private static GetSetAction mGetSetAction;
        private static string mPlayerId;
        private static string mNikeName;
        private static string mPlayerModel;
        private static string mPlayerAvatar;
        private static string mPlayerJsonInfo;
        private static string mJoinTexasPokerRoomID;
        private static int mRoomMinBlind;
        private static int mRoomBigBlind;
        private static string mSession;
        private static SetResp mSetResp;
        public static string PlayerId
        {
            get => mPlayerId;
            set
            {
                // Only string.Empty is rejected; any other value, null included, replaces the
                // stored id. The same check guards the other string setters in this class.
                if (value != string.Empty)
                {
                    mPlayerId = value;
                }
            }
        }
        public static string NikeName
        {
            get => mNikeName;
            set
            {
                if (value != string.Empty)
                {
                    mNikeName = value;
                }
            }
        }

        public static string PlayerModel
        {
            get => mPlayerModel;
            set
            {
                if (value != string.Empty)
                {
                    mPlayerModel = value;
                }
            }
        }

        public static string PlayerAvatar
        {
            get => mPlayerAvatar;
            set
            {
                if (value != string.Empty)
                {
                    mPlayerAvatar = value;
                }
            }
        }

        public static string PlayerJsonInfo
        {
            get => mPlayerJsonInfo;

            set
            {
                if (value != string.Empty)
                {
                    mPlayerJsonInfo = value;
                }
            }
        }

        public static GetSetAction GetSetAction
        {
            get => mGetSetAction;

            set
            {
                // GetSetAction.None is ignored, so once an action is stored it can be replaced but
                // never reset to None through this property.
                if (value != GetSetAction.None)
                {
                    mGetSetAction = value;
                }
            }
        }
        
        public static int RoomMinBlind
        {
            get => mRoomMinBlind;

            // The blinds have no guard, so zero or negative values are stored as given.
            set => mRoomMinBlind = value;
        }

        public static int RoomBigBlind
        {
            get => mRoomBigBlind;
            set => mRoomBigBlind = value;
        }

        public static string Session
        {
            get => mSession;
            set
            {
                if (value != string.Empty)
                {
                    mSession = value;
                }
            }
        }

        public static SetResp SetResp
        {
            get => mSetResp;
            set => mSetResp = value;
        }

        // 玩家加⼊的房间Id
        public static string JoinTexasPokerRoomID
        {
            get => mJoinTexasPokerRoomID;
            set
            {
                if (value != string.Empty)
                {
                    mJoinTexasPokerRoomID = value;
                }
            }
        }
        // 初始化房间id
        public static string InitRoomID()
        {
            // Writes the field directly because the JoinTexasPokerRoomID setter would ignore
            // string.Empty; the assignment expression also gives the empty string as the return
            // value.
            return mJoinTexasPokerRoomID = string.Empty;
        }
        

        /// <summary>
        /// 获取AudioSource音量大小
        /// </summary>
        public static float GetAudioSourceVolume(GameMusic _gameMusic)
        {
            // Each channel maps to an on/off flag and a level in mSetResp.Backgroud: background
            // music uses Music/MusicNumber, chips use Voice/VoiceNumber, and player and button
            // sounds share Sound/SoundNumber. When GameInfoConfig.GetBool reports the flag as off,
            // the channel gets volume 0.
            switch (_gameMusic)
            {
                case GameMusic.BGMuice:
                    if (GameInfoConfig.GetBool(mSetResp.Backgroud.Music))
                    {
                        return mSetResp.Backgroud.MusicNumber;
                    }
                    else
                    {
                        return 0f;
                    }
                case GameMusic.Chip:
                    if (GameInfoConfig.GetBool(mSetResp.Backgroud.Voice))
                    {
                        return mSetResp.Backgroud.VoiceNumber;
                    }
                    else
                    {
                        return 0f;
                    }
                case GameMusic.Player:
                case GameMusic.Button:
                    if (GameInfoConfig.GetBool(mSetResp.Backgroud.Sound))
                    {
                        return mSetResp.Backgroud.SoundNumber;
                    }
                    else
                    {
                        return 0f;
                    }
            }
            // Any GameMusic value without a case falls through the switch to silence.
            return 0f;
        }
    }
}
