/*
 * Shows the tournament schedule popup. On Awake it stops whichever Mirror network roles LocalData
 * flags as active and leaves full-screen mode. The confirm button closes the join/create UI,
 * reloads the Texas Hold'em entry, unregisters the game, opens the loading UI and starts
 * GameManager.Wait. SetMatchTime fills in the tip and the start and end times, converting parsed
 * UTC times to IpTimeZoneSwitcher's zone.
 */
using System;
using System.Globalization;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 赛程时间面板
    /// </summary>
    public class MatchTime : MonoBehaviour
    {
        [Header("确定按钮")]
        [SerializeField] Button mEnsureBtn;
        [Header("提示")]
        [SerializeField] Text mTips;
        [Header("开始时间")]
        [SerializeField] Text mStartTime;
        [Header("结束时间")]
        [SerializeField] Text mOverTime;

        public static MatchTime instance;
        void Awake()
        {
            // Each role flag is checked on its own, so every active role is stopped, not just the
            // first one found.
            if (LocalData.isHost)
                MyNetworkManager.Ins.StopHost();
            if (LocalData.isServer)
                MyNetworkManager.Ins.StopServer();
            if (LocalData.isClient)
                MyNetworkManager.Ins.StopClient();

            Screen.fullScreen = false;
            instance = this;
        }
        void Start()
        {
            mEnsureBtn.onClick.AddListener(() =>
            {
                MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIJoinOrCreateGame);
                GameStart.INSTANCE.LoadJoinTexasHoldemPoker(true);
                MessageSendScript.UnRegisterGame();
                MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UILoading, new object[]{"DisplayBG"});
                // The coroutine runs on this component, so it stops if this object is disabled or
                // destroyed.
                StartCoroutine(GameManager.Wait());
            });
        }
        
        
        /// <summary>
        /// 设置赛程时间信息
        /// </summary>
        /// <param name="matchTimeResp"></param>
        public void SetMatchTime(MatchTimeResp matchTimeResp)
        {
            // A null response leaves every field as it was.
            if (matchTimeResp == null)
            {
                return;
            }
            mTips.text = matchTimeResp.Tips;
            // Text without an offset is read as UTC and text with one is converted to UTC, so the
            // result has Kind Utc, as ConvertTimeFromUtc expects. Example: 12:00 with no offset
            // shows as 20:00 in a zone at UTC+8 with no daylight saving.
            if (DateTime.TryParse(matchTimeResp.StartTime, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var start))
            {
                var displayStart = TimeZoneInfo.ConvertTimeFromUtc(start, IpTimeZoneSwitcher.instance._tz);

                mStartTime.gameObject.SetActive(true);
                // Shown in 24-hour yyyy-MM-dd HH:mm:ss form after a fixed StartTime label.
                mStartTime.text = $"{"StartTime"} : {displayStart:yyyy-MM-dd HH:mm:ss}";
            }
            else
            {
                // A missing or unparseable time hides its label and clears the text.
                mStartTime.gameObject.SetActive(false);
                mStartTime.text = string.Empty;
            }

            // 解析结束时间
            if (DateTime.TryParse(matchTimeResp.OverTime, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var end))
            {
                // Converted with the same zone as the start time, so both times show in one zone.
                var displayEnd = TimeZoneInfo.ConvertTimeFromUtc(end, IpTimeZoneSwitcher.instance._tz);

                mOverTime.gameObject.SetActive(true);
                mOverTime.text = $"{"EndTime"} : {displayEnd:yyyy-MM-dd HH:mm:ss}";
            }
            else
            {
                mOverTime.gameObject.SetActive(false);
                mOverTime.text = string.Empty;
            }
        }
    }
}
