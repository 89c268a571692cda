/*
 * Shows the operation record of one poker hand: a scrollable list of per-player settlement rows,
 * the hand's public cards, its hand id and page number, and the match start and end times. Awake
 * publishes a singleton so outside code can push data in. SendMessageList routes hand-id and
 * public-card messages, LoadOperatingRecordObject rebuilds the rows, and SetMatchTime fills the
 * times. The previous and next buttons ask OperatingRecordConfig for the neighbouring hand id and
 * request that record, so the panel changes only when new data is pushed. An EventTrigger added in
 * Start scrolls on the mouse wheel while the pointer is over the panel, and closes the panel on a
 * click outside the background rectangle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Globalization;
using Google.Protobuf.Collections;

namespace TexasHoldemPoker
{
    public class Operatingecord : MonoBehaviour
    {
        /// <summary>
        /// Passed to mPublicCard with each public-card message, so set it through PublicCardNumber
        /// before assigning SendMessageList.
        /// </summary>
        private int mPublicCardNumber = 0;
        [SerializeField] private Button mLastButton;
        [SerializeField] private Button mNestButton;
        [SerializeField] private Text mPage;
        [Header("比赛开始时间")]
        [SerializeField] private Text mStartTime;
        [Header("比赛结束时间")]
        [SerializeField] private Text mEndTime;
        [SerializeField] private Transform mContent;
        [SerializeField] private HandId mHandText;
        [SerializeField] private PublicCard mPublicCard;
        [SerializeField] private RectTransform mScrollRect;
        [SerializeField] private RectTransform mBGPanel;
        /// <summary>
        /// Multiplies the wheel delta in OnScroll; with the default 1, a wheel delta of 1 moves the
        /// content by 1 unit.
        /// </summary>
        [SerializeField] private float scrollSensitivity = 1f; // 滚动灵敏度
        public int PublicCardNumber { set => mPublicCardNumber = value; }
        public static Operatingecord instance;
        /// <summary>
        /// Rows created by LoadOperatingRecordObject; CloseList destroys and clears them before
        /// each reload so rows from an earlier hand do not pile up.
        /// </summary>
        private List<GameObject> mOperatingecordList = new List<GameObject>();
        private ScrollRect scrollRectComponent;
        /// <summary>
        /// Toggled by the pointer enter and exit triggers; OnScroll ignores the wheel while this is
        /// false.
        /// </summary>
        private bool isPointerOver = false;

        /// <summary>
        /// Write-only: each message's ActionNum text is parsed as a byte and dispatched, and action
        /// numbers other than the two cases are ignored; byte.Parse throws on non-numeric or
        /// out-of-range text such as "300", which stops the remaining messages from being handled.
        /// </summary>
        public RepeatedField<SendMessage> SendMessageList
        {
            set
            {
                for (int i = 0; i < value.Count; i++)
                {
                    switch (byte.Parse(value[i].ActionNum))
                    {
                        case ActionNum.HandId:
                            // The stored hand id is the reference point the previous and next
                            // button handlers page from.
                            mHandText.mHandid = value[i].GamblingPartyIDResp.HandId;
                            mPage.text = OperatingRecordConfig.LoadPage(value[i].GamblingPartyIDResp.HandId);
                            mHandText.GamblingPartyIDText = OperatingRecordConfig.GetHandidIndex(value[i].GamblingPartyIDResp.HandId);
                            break;
                        case ActionNum.PublicCard:
                            // Reads mPublicCardNumber as it is at this moment, not as it was when
                            // the message arrived.
                            mPublicCard.publicCard(value[i].PublicCardResp.Card, mPublicCardNumber);
                            break;
                    }
                }
            }
        }

        private void Awake()
        {
            // Set before the config check so the singleton exists even when no layout entry is
            // found.
            instance = this;
            // Applies the layout configured for a single row up front; if there is no entry, the
            // prefab's own layout stays.
            OperatingRecordContent mOperatingRecordContent = GamePopUIConfig.GetOperatingRecordContent(1);
            if (mOperatingRecordContent==null)
            {
                return;
            }
            mScrollRect.GetComponent<ScrollRect>().enabled = mOperatingRecordContent.mScrollRectEnabled;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, mOperatingRecordContent.mOperatingRecordContentHeight);
            // Centre anchors here, while ContentHeight later uses top anchors; the top pivot makes
            // the height grow downward.
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        }

        private void OnEnable()
        {
            // Every time the panel is shown, the page label resets to "1" and the paging buttons
            // are turned off when at most one hand id is known, since there is nothing to page to.
            mPage.text = "1";
            if (OperatingRecordConfig.HandIdListCount <= 1)
            {
                mLastButton.enabled = false;
                mNestButton.enabled = false;
            }
            else
            {
                mLastButton.enabled = true;
                mNestButton.enabled = true;
            }
        }

        private void Start()
        {
            mLastButton.onClick.AddListener(() =>
            {
                // GetHandID gives the id of the hand before the current one; an empty string means
                // there is none, so nothing is requested and the shown record stays as it is.
                string handid = OperatingRecordConfig.GetHandID(mHandText.mHandid, ButtonAction.Last);
                Debugger.Log("上一页");
                Debugger.Log(handid);
                if (handid == string.Empty)
                {
                    return;
                }
                else
                {
                    MessageSendScript.RequestOperatingecord(handid);
                }
            });
            mNestButton.onClick.AddListener(() =>
            {
                // Same as the previous button but in the next direction.
                string handid = OperatingRecordConfig.GetHandID(mHandText.mHandid, ButtonAction.Nest);
                Debugger.Log("下一页");
                Debugger.Log(handid);
                if (handid == string.Empty)
                {
                    return;
                }
                else
                {
                    MessageSendScript.RequestOperatingecord(handid);
                }
            });
            // Cached before AddEventTriggers runs, so a scroll event can never reach OnScroll
            // while this is unset.
            scrollRectComponent = mScrollRect.GetComponent<ScrollRect>();
            AddEventTriggers();
        }

        private void AddEventTriggers()
        {
            // A fresh EventTrigger is added to this object; Start runs once per component, so the
            // four entries are registered once.
            EventTrigger trigger = gameObject.AddComponent<EventTrigger>();

            // 添加背景点击事件
            EventTrigger.Entry clickEntry = new EventTrigger.Entry();
            clickEntry.eventID = EventTriggerType.PointerClick;
            clickEntry.callback.AddListener((data) => { OnBackgroundClick(); });
            trigger.triggers.Add(clickEntry);

            // 添加指针进入事件
            EventTrigger.Entry enterEntry = new EventTrigger.Entry();
            enterEntry.eventID = EventTriggerType.PointerEnter;
            enterEntry.callback.AddListener((data) => { isPointerOver = true; });
            trigger.triggers.Add(enterEntry);

            // 添加指针离开事件
            EventTrigger.Entry exitEntry = new EventTrigger.Entry();
            exitEntry.eventID = EventTriggerType.PointerExit;
            exitEntry.callback.AddListener((data) => { isPointerOver = false; });
            trigger.triggers.Add(exitEntry);

            // 添加滚动事件
            EventTrigger.Entry scrollEntry = new EventTrigger.Entry();
            scrollEntry.eventID = EventTriggerType.Scroll;
            scrollEntry.callback.AddListener((data) => { OnScroll((PointerEventData)data); });
            trigger.triggers.Add(scrollEntry);
        }

        // 处理滚动事件
        private void OnScroll(PointerEventData eventData)
        {
            if (isPointerOver)
            {
                float scrollDelta = eventData.scrollDelta.y;
                if (scrollDelta != 0)
                {
                    // 根据灵敏度调整滚动速度
                    Vector2 newPosition = new Vector2(0, -scrollDelta * scrollSensitivity);
                    // Moves the content's anchoredPosition directly rather than the ScrollRect's
                    // normalized position; a positive wheel delta of 2 with sensitivity 1 lowers
                    // the content by 2 units.
                    scrollRectComponent.content.anchoredPosition += newPosition;
                }
            }
        }

        public void OnBackgroundClick()
        {
            // Uses the current mouse position rather than the event's position; clicks inside
            // mBGPanel are ignored, and only clicks outside it close the panel.
            if (!RectTransformUtility.RectangleContainsScreenPoint(mBGPanel, Input.mousePosition))
            {
                GameUIManage.DisPanel(PanelName.Operatingecord);
            }
        }

        public void LoadOperatingRecordObject(RepeatedField<OperatingecordHaveShowdown> _operatingecordHaveShowdown)
        {
            // Old rows go first, then the content is sized for the new row count from config, then
            // one row is built per entry.
            CloseList();
            ContentHeight(GamePopUIConfig.GetOperatingRecordContent(_operatingecordHaveShowdown.Count));
            for (int i = 0; i < _operatingecordHaveShowdown.Count; i++)
            {
                // The local position and scale are reset after parenting so the row is not offset
                // or scaled by the parent's transform.
                var go = Instantiate(OperatingRecordConfig.LoadOperatingRecordObject);
                go.transform.SetParent(mContent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                mOperatingecordList.Add(go);
                // The data is handed to the row only after it is parented and tracked in the list.
                go.GetComponent<PlayerSettlementInformation>().OperatingecordHaveShowdown = _operatingecordHaveShowdown[i];
            }
        }

        private void CloseList()
        {
            if (mOperatingecordList.Count > 0)
            {
                for (int i = 0; i < mOperatingecordList.Count; i++)
                {
                    TexasDesk.instance.DestroyGameObject(mOperatingecordList[i]);
                }
                mOperatingecordList.Clear();
            }
        }

        public void ContentHeight(OperatingRecordContent operatingRecordContent)
        {
            // A missing config entry leaves the previous height, anchors and scroll state
            // unchanged.
            if (operatingRecordContent == null)
            {
                return;
            }
            mScrollRect.GetComponent<ScrollRect>().enabled = operatingRecordContent.mScrollRectEnabled;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, operatingRecordContent.mOperatingRecordContentHeight);
            // Top anchors make the list start at the top of the viewport and extend downward by
            // the configured height.
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        }

        public void SetMatchTime(OperatingecordResp operatingecordResp)
        {
            DateTime startTime;
            // AssumeUniversal reads a string with no zone as UTC, and AdjustToUniversal returns a
            // Utc-kind value, which ConvertTimeFromUtc requires; for example, 12:00:00 shows as
            // 20:00:00 in a UTC+8 zone.
            if (DateTime.TryParse(operatingecordResp.StartTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out startTime))
            {
                // 2. 转换为时区对应的本地时间
                DateTime   localTime  = TimeZoneInfo.ConvertTimeFromUtc(startTime, IpTimeZoneSwitcher.instance._tz);
                mStartTime.gameObject.SetActive(true);
                mStartTime.text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", localTime);
            }
            else
            {
                // An empty or unparsable time hides the label instead of showing a stale value.
                mStartTime.gameObject.SetActive(false);
                mStartTime.text = string.Empty;
            }
            DateTime endTime;
            if (DateTime.TryParse(operatingecordResp.OverTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out endTime))
            {
                // 2. 转换为时区对应的本地时间
                DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(endTime, IpTimeZoneSwitcher.instance._tz);
                mEndTime.gameObject.SetActive(true);
                mEndTime.text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", localTime);
            }
            else
            {
                mEndTime.gameObject.SetActive(false);
                mEndTime.text = string.Empty;
            }
        }

    }
}
