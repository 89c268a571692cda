/*
 * Tracks the players at the Texas Hold'em desk and drives the start of a game. StartGame positions
 * the camera, opens the base panel and loads the desk. LoadPlayerAvatar then drains queued join
 * responses into player records and spawns avatars through PlayerJoinGame. mPlayerDic maps user
 * ids to their PlayerControl and is the lookup behind GetPlayerControl and the HandId setter.
 * mLeavePlayerDic holds departing players until DisGamePlayer removes them from shared GameManager
 * and GameInfoConfig state and destroys them. OnEnable resets the hand id, the game phase and both
 * of those dictionaries each time the component is enabled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class GameControl : MonoBehaviour
    {
        /// <summary>
        /// Current game phase. OnEnable sets it to Game_wait, and it switches to Game_Playing
        /// whenever a non-empty hand id is assigned.
        /// </summary>
        private GameAction mGameAction;

        private Dictionary<string, PlayerControl> mPlayerDic = new Dictionary<string, PlayerControl>();

        /// <summary>
        /// Maps each departing player to a user id string. DisGamePlayer uses that string, not the
        /// PlayerControl, to clean up room and seat records.
        /// </summary>
        private Dictionary<PlayerControl, string> mLeavePlayerDic = new Dictionary<PlayerControl, string>();

        private Dictionary<string, PlayerControl> mWatchPlayerDic = new Dictionary<string, PlayerControl>();

        [SerializeField]
        private Transform mPlayerParent;

        [SerializeField]
        private Transform mTexasDeskParent;

        private string mHandId;

        private GamblingPartyIDResp mGamblingPartyIDResp;

        /// <summary>
        /// Set in Awake and read through the lowercase instance property, so it is null until this
        /// component has woken.
        /// </summary>
        private static GameControl Instance;

        public Dictionary<string, PlayerControl> PlayerDic
        {
            get { return mPlayerDic; }
        }

        public Dictionary<PlayerControl, string> LeavePlayerDic
        {
            get
            {
                return mLeavePlayerDic;
            }
        }

        /// <summary>
        /// Returns a fresh copy of the keys on every access, so each read inside a loop rebuilds
        /// the list.
        /// </summary>
        private List<string> mPlayerIDList
        { 
            get
            {
                return new List<string>(mPlayerDic.Keys);
            }
        }

        public GameAction GameAction
        {
            get => mGameAction;
            set 
            {
                mGameAction = value; 
            }
        }

        public string HandId
        {
            get
            {
                return mHandId;
            }
            // Assigning an empty string only stores it. Any other value is also published to
            // GameInfoConfig, switches the phase to Game_Playing, resets the desk's GameOverAction
            // to No and is copied to every known player.
            set
            {
                mHandId = value;
                if (HandId != string.Empty)
                {
                    GameInfoConfig.HandId = value;
                    mGameAction = GameAction.Game_Playing;
                    TexasDesk.instance.GameOverAction = GameOverAction.No;

                    for (int i = 0; i < mPlayerIDList.Count; i++)
                    {
                        mPlayerDic[mPlayerIDList[i]].HandId = value;
                    }
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            Debugger.Log("handid 清空 2");
            TexasDeskInfoManager.ClearGamblingPartyIDResp();
            GameManager.ClearJoinGameResp();
            // Going through the property with an empty string skips the setter's propagation, so
            // players and GameInfoConfig keep their previous hand id.
            HandId = string.Empty;
            mGamblingPartyIDResp = null;
            mGameAction = GameAction.Game_wait;
            mPlayerDic.Clear();
            mLeavePlayerDic.Clear();
        }

        private GameControl() 
        { 

        }

        public static GameControl instance
        {
            get
            {
                return Instance;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and the desk load may finish after it
        /// returns.
        /// </summary>
        public async void StartGame()
        {
            CameraControl.instance.transform.position = GameInfoConfig.CameraPos;
            CameraControl.instance.transform.eulerAngles = GameInfoConfig.CameraRos;
            GameManager.TakenSeatList.Clear();
            if (GameManager.GamePlayerDis.Count != 0)
            {
                GameManager.GamePlayerDis.Clear();
            }
            GameUIManage.ShowUIPanel(PanelName.GameBasePanel);
            GameBasePanel.instance.OpenGameBasePanel();
            GameMusicSystem.instance.PlayMusic(GameMusic.BGMuice,GameMusicConfig.GetGameBGMusic(PanelName.GameBasePanel));

            // The desk is loaded only when its parent has no children, so calling StartGame again
            // reuses the desk already there.
            if (mTexasDeskParent.childCount == 0)
            {
                await LoadGameObjectManager.LoadGameObject(GameObjectConfig.LoadTexasDesk, mTexasDeskParent);
            }
        }

        /// <summary>
        /// Handles at most nine queued responses per call, because the tenth pass breaks before
        /// dequeuing and leaves the rest in the queue. A 100 ms delay follows each dequeued
        /// response, so nine responses take about 900 ms.
        /// </summary>
        public  async Task LoadPlayerAvatar(Dictionary<string, PlayerInfo> _gamePlayerDic)
        {
            int counter = 0;
            while (GameManager.LoadPlayerInfoQueue.Count > 0)
            {
                counter++;
                if (counter > 9)
                {
                    break;
                }
                JoinGameResp mJoinGameResp = GameManager.LoadPlayerInfoQueue.Dequeue();
                if (mJoinGameResp != null)
                {
                    List<string> mJoinGameRespPlayerInfoKey = new List<string>(mJoinGameResp.PlayerInfo.Keys);
                    for (int i = 0; i < mJoinGameRespPlayerInfoKey.Count; i++)
                    {
                        // New ids are stored in the caller's dictionary by key, replacing any entry
                        // the caller already holds for that id.
                        if (!mPlayerDic.ContainsKey(mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId))
                        {
                            _gamePlayerDic[mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId] = mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]];

                            // Only ids not yet in mPlayerDic reach the join list. An avatar is
                            // requested only when no PlayerControl exists, and a seat entry is
                            // added only when PlayerAction equals ParticipationGame.
                            GameInfoConfig.AddJoinRoomPlayerList(mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]]);
                            if (GetPlayerControl(mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId) == null)
                            {
                                // PlayerJoinGame is async void, so this loop moves on without
                                // waiting for the avatar to load.
                                PlayerJoinGame(_gamePlayerDic[mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId]);
                            }
                            if (mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].PlayerAction == (int)PlayerState.ParticipationGame)
                            {
                                GameManager.TakenSeatList.Add(mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]]);
                            }
                        }
                        else
                        {
                            // For an id already tracked, the record is replaced and its control is
                            // set to ParticipationGame. It is not added to the join list or the
                            // seat list again.
                            _gamePlayerDic[mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId] = mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]];
                            if (GetPlayerControl(mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId) != null)
                            {
                                GetPlayerControl(mJoinGameResp.PlayerInfo[mJoinGameRespPlayerInfoKey[i]].UserId).PlayerState = PlayerState.ParticipationGame;
                            }
                        }
                    }
                }
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// A new id has its avatar loaded under mPlayerParent. A known id instead gets the new
        /// PlayerInfo and a PleaseReceiveFollowingInfo call on its existing control.
        /// </summary>
        public async void PlayerJoinGame(PlayerInfo _newplayer)
        {
            Debugger.Log("_newplayer  " + _newplayer);
            if (!mPlayerDic.ContainsKey(_newplayer.UserId))
            {
                await LoadGameObjectManager.GetReadyPlayerAvatar(_newplayer, mPlayerParent);
            }
            else
            {
                mPlayerDic[_newplayer.UserId].PlayerInfo = _newplayer;
                mPlayerDic[_newplayer.UserId].PleaseReceiveFollowingInfo();
            }
        }

        /// <summary>
        /// Returns null for an unknown id, where indexing mPlayerDic directly would throw.
        /// </summary>
        public PlayerControl GetPlayerControl(string _userId)
        {
            if (mPlayerIDList.Find(s => s == _userId) == null)
            {
                return null;
            }
            else
            {
                return mPlayerDic[_userId];
            }
        }

        /// <summary>
        /// Does nothing unless _player is a key of mLeavePlayerDic. Iterating a copy of the keys
        /// lets the entry be removed inside the loop.
        /// </summary>
        public void DisGamePlayer(PlayerControl _player)
        {
            List<PlayerControl> disGameplayerlist = new List<PlayerControl>(mLeavePlayerDic.Keys);
            for (int i = 0; i < disGameplayerlist.Count; i++)
            {
                if (disGameplayerlist[i] == _player)
                {
                    GameInfoConfig.RoomPlayerInfoDic.Remove(mLeavePlayerDic[disGameplayerlist[i]]);
                    GameManager.GamePlayerDis.Remove(_player.PlayerInfo.UserId);
                    // Removes the first seat entry whose UserId matches the stored id. If none
                    // matches, Find yields null and Remove has nothing to remove.
                    GameManager.TakenSeatList.Remove(GameManager.TakenSeatList.Find(s => s.UserId == mLeavePlayerDic[disGameplayerlist[i]]));
                    mLeavePlayerDic.Remove(disGameplayerlist[i]);
                    TexasDesk.instance.DestroyGameObject(disGameplayerlist[i].gameObject);
                }
            }
        }
    }
}
