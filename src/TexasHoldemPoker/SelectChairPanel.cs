/*
 * Runs the seat-selection lobby of a poker room. It shows the blinds, the seated count out of 9,
 * the match name and times, updates every seat widget from the room's player map, and shows
 * whether the local player may join. The chosen seat lives in the static mWayPointType, which is
 * set from outside through SetWayPointType. It is reset to None on enable, and again when the room
 * is empty or the local player is not in it. Join writes GameInfoConfig.PlayerInfo with that seat
 * and opens the loading panel, or shows a tip when no seat is chosen. SetRoomInfoResp is the entry
 * point for room updates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SelectChairPanel : MonoBehaviour
    {

        /// <summary>
        /// The last accepted room response; cleared in OnEnable so the first response after the
        /// panel is shown is always applied.
        /// </summary>
        private RoomInfoResp mRoomInfoResp;
        [SerializeField ] private Text mRoomBlindInfo;
        [SerializeField ] private Text mRoomPlayerNumber;
        [SerializeField]  private Text mTipsTxt; //参加牌局状态
        [Header("比赛名称")]
        [SerializeField] private Text mMatchName;
        [Header("比赛开始时间")]
        [SerializeField] private Text mStartTime;
        [Header("比赛结束时间")]
        [SerializeField] private Text mEndTime;


        [SerializeField]  private Image mJoinPoint; //圆点图片
        [SerializeField] private Button mJoinGameButton;
        [SerializeField] private Button mExitTexasPokerButton;
        [SerializeField] private Button mSetButton;
        [SerializeField]  private List<UISelectChair> mUiSelectChairList;
        /// <summary>
        /// Static, so the selection is shared by every instance and outlives this panel object.
        /// </summary>
        private static WayPointType mWayPointType = WayPointType.None;
        public WayPointType SetWayPointType { set => mWayPointType = value; }

        public static SelectChairPanel instance;
        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // Showing the panel drops any earlier seat choice and cached room data.
            mWayPointType = WayPointType.None;
            mRoomInfoResp = null;
            GameInfoManager.InitRoomID();
        }


        private void Start()
        {
            this.mJoinGameButton.onClick.AddListener(()=>
            {

               // With no seat chosen, the tips panel is opened before its text is set, so the
               // TipsPanel singleton exists when Tips is written.
               if (mWayPointType == WayPointType.None)
               {
                    GameUIManage.ShowUIPanel(PanelName.TipsPanel);
                    TipsPanel.instance.Tips = "Please select your seat."; ;
                    return;
               }
               // The seat enum is cast to the chair number, and WatchCardGame "no" marks a seated
               // player, unlike the spectator entry in WatchGamePanel, which uses chair 0 and
               // "yes".
               GameInfoConfig.PlayerInfo = new PlayerInfo()
               {
                   UserId = App.instance.UserId,
                   NikeName = App.instance.NikeName,
                   PlayerModel = GameInfoManager.PlayerModel,
                   PlayerAvatar = GameInfoManager.PlayerAvatar,
                   PlayerJson = GameInfoManager.PlayerJsonInfo,
                   PlayerChair = (int)mWayPointType,
                   PlayerAction = 1,
                   WatchCardGame = "no"
               };
               // Opened only after PlayerInfo is set, so anything that reads it during loading
               // sees the chosen seat.
               GameUIManage.ShowUIPanel(PanelName.LoadingPanel);
            });
            this.mExitTexasPokerButton.onClick.AddListener(() => {
                MS.UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);
                GameStart.INSTANCE.LoadJoinTexasHoldemPoker(true);
                MessageSendScript.UnRegisterGame();
                MS.UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
                StartCoroutine(GameManager.Wait());
            });
            this.mSetButton.onClick.AddListener(()=> {
                // The settings panel is opened only when no live SetPanel exists; a destroyed
                // instance counts as missing through Unity's object comparison. The settings
                // request is sent either way.
                if (!SetPanel.instance) {
                    GameUIManage.ShowUIPanel(PanelName.Set);
                }
                MessageSendScript.RequestSet(GetSetAction.Game);
            });
        }

        public void DecideJoinRoom(bool _isJoinGame)
        {
            // Pop-up and menu children are closed before the join state is redrawn.
            App.instance.CloseGamePopRootChilds();
            App.instance.CloseGameMenuRootChilds();
            // The configured ParticipateAction for the case supplies the dot's sprite and colour,
            // and the join button's interactivity follows the same flag.
            if (_isJoinGame)
            {
                SetJoinPoint(GameObjectConfig.GetParticipateAction(true));
                if (mJoinGameButton != null)
                {
                    mJoinGameButton.interactable = true;
                }
            }
            else 
            {
                SetJoinPoint(GameObjectConfig.GetParticipateAction(false));
                if (mJoinGameButton != null)
                {
                    mJoinGameButton.interactable = false;
                }
            }
        }
        private void SetJoinPoint(ParticipateAction _participateAction) 
        {
            // The message follows the config's mBool rather than _isJoinGame, so the config
            // decides which text goes with each case.
            if (_participateAction.mBool)
            {
                mTipsTxt.text = "You can join this hand";
                mTipsTxt.color = _participateAction.mColor;
            }
            else
            {
                mTipsTxt.text = "You cannot join this hand";
                mTipsTxt.color = _participateAction.mColor;
            }
            mJoinPoint.sprite = _participateAction.mSprite;
            mJoinPoint.color = _participateAction.mColor;
        }

        public void SetRoomInfoResp(RoomInfoResp roomInfoResp) 
        {
            // Reference comparison: the same response object passed twice is ignored. When both
            // values are null, as right after OnEnable, the call returns here too.
            if (roomInfoResp == mRoomInfoResp)
            {
                return;
            }
            // A null response keeps the previous one, and the rest of the method then redraws that
            // one.
            DecideRoomInfo(roomInfoResp);

            // Nothing is redrawn unless both info labels are assigned.
            if (mRoomBlindInfo != null && mRoomPlayerNumber != null)
            {
                // When the room has no players, the selection is cleared and every seat is shown
                // empty.
                if (mRoomInfoResp.PlayerInfo.Count == 0)
                {
                    mWayPointType = WayPointType.None;
                    for (int i = 0; i < mUiSelectChairList.Count; i++)
                    {
                        mUiSelectChairList[i].NoBodyPlayer();
                    }
                }
                else
                {
                    // The selection is cleared only if the local player is not listed; a listed
                    // player keeps the chosen seat.
                    if (!mRoomInfoResp.PlayerInfo.ContainsKey(GameInfoManager.PlayerId))
                    {
                        mWayPointType = WayPointType.None;
                    } 
                    for (int i = 0; i < mUiSelectChairList.Count; i++)
                    {
                        mUiSelectChairList[i].ChairActionUpdate(mRoomInfoResp.PlayerInfo);
                    }
                }

                mRoomBlindInfo.text = mRoomInfoResp.MinBlind.ToString() + " / " + mRoomInfoResp.BigBlind.ToString();
                // The seated count comes from GameInfoConfig rather than from this response, and
                // capacity is shown as a fixed 9.
                mRoomPlayerNumber.text = (GameInfoConfig.RoomPlayerInfoDicCount).ToString() + " / 9";
                // The blinds are stored globally so other game code can read them.
                GameInfoManager.RoomMinBlind = mRoomInfoResp.MinBlind;
                GameInfoManager.RoomBigBlind = mRoomInfoResp.BigBlind;
                mMatchName.text = mRoomInfoResp.MatchName;
                DateTime startTime;
                // Same UTC parsing and zone conversion as the match times in Operatingecord, with
                // a label prefix added.
                if (DateTime.TryParse(mRoomInfoResp.StartTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out startTime))
                {
                    // 2. 转换为时区对应的本地时间
                    DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(startTime, IpTimeZoneSwitcher.instance._tz);
                    mStartTime.gameObject.SetActive(true);
                    mStartTime.text = string.Format("StartTime : {0:yyyy-MM-dd HH:mm:ss}", localTime);
                }
                else
                {
                    mStartTime.gameObject.SetActive(false);
                    mStartTime.text = string.Empty;
                }

                DateTime endTime;
                if (DateTime.TryParse(mRoomInfoResp.OverTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out endTime))
                {
                    // 2. 转换为时区对应的本地时间
                    DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(endTime, IpTimeZoneSwitcher.instance._tz);
                    mEndTime.gameObject.SetActive(true);
                    mEndTime.text = string.Format("EndTime : {0:yyyy-MM-dd HH:mm:ss}", localTime);
                }
                else
                {
                    mEndTime.gameObject.SetActive(false);
                    mEndTime.text = string.Empty;
                }
                return;
            }
        }

        private void DecideRoomInfo(RoomInfoResp roomInfoResp) 
        {
            // Null is ignored so the cached response is never cleared here.
            if (roomInfoResp == null)
            {
                return;
            }
            mRoomInfoResp = roomInfoResp;
        }
    }
}
