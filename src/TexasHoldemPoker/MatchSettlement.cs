/*
 * Builds the end-of-match ranking list from a MatchSettlementResp. Once the response is assigned
 * through SetMatchSettlementResp, BuildPlayerRankElement sizes the content and shows the match id.
 * It then instantiates one RankElement per PlayerSettlement, keyed by PlayerId. ContentHeight only
 * enlarges the content, turning scrolling on when the rows need more room than it has. Start wires
 * pointer enter, exit and wheel events on the scroll rect as the showdown panel does, and the
 * confirm button sends an exit-room request.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 赛后全排名面板
    /// </summary>
    public class MatchSettlement : MonoBehaviour
    {
        private MatchSettlementResp mMatchSettlementResp;
        /// <summary>
        /// Rows keyed by PlayerId; ClearDic destroys them through TexasDesk and then empties the
        /// dictionary.
        /// </summary>
        private readonly Dictionary<string, RankElement> mPlayerRankElementDic = new();
        [Header("比赛id")]
        [SerializeField] Text mMatchIdText;
        [Header("排名元素的父级")]
        [SerializeField] Transform mContent;
        [Header("确定按钮")]
        [SerializeField] Button mEnsureBtn;

        [SerializeField] RectTransform mScrollRect;
        [Header(" ScrollRect 组件")]
        [SerializeField] ScrollRect scrollRectComponent;
        [SerializeField] private float scrollSensitivity = 1f;
        bool isPointerOver = false; // 是否在滚动面板区域内
        public static MatchSettlement instance;

        /// <summary>
        /// Write-only. It must be assigned after Awake, which resets the field to null, and before
        /// BuildPlayerRankElement, which reads it without a null check.
        /// </summary>
        public MatchSettlementResp SetMatchSettlementResp
        {
            set
            {
                mMatchSettlementResp = value;
            }
        }

        void Awake()
        {
            instance = this;
            mMatchSettlementResp = null;
            // The dictionary is freshly created at Awake, so this call finds nothing to destroy.
            ClearDic();
            // Starts from the one-row layout; a null config leaves the prefab's layout untouched.
            SettlementContext settlementContext = GamePopUIConfig.GetSettlementContext(1);
            if (settlementContext == null)
            {
                return;
            }
            // Scrolling starts off whatever the config says; ContentHeight turns it on only when
            // the rows outgrow the content.
            mScrollRect.GetComponent<ScrollRect>().enabled = false;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, settlementContext.mSettlementContextHeight);
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        }

        void Start()
        {
            // Confirm only sends the exit-room request; the panel itself is not closed here.
            mEnsureBtn.onClick.AddListener(() =>
            {
                MessageSendScript.RequestExitRoom();
            });

            // 获取ScrollRect组件
            var eventTrigger = mScrollRect.gameObject.GetComponent<EventTrigger>();

            // 如果没有EventTrigger组件，动态添加一个
            if (eventTrigger == null)
            {
                eventTrigger = mScrollRect.gameObject.AddComponent<EventTrigger>();
            }

            // 添加PointerEnter事件（鼠标进入ScrollRect区域时触发）
            EventTrigger.Entry enterEntry = new EventTrigger.Entry();
            enterEntry.eventID = EventTriggerType.PointerEnter;
            enterEntry.callback.AddListener((data) => { OnPointerEnter(); });
            eventTrigger.triggers.Add(enterEntry);

            // 添加PointerExit事件（鼠标离开ScrollRect区域时触发）
            EventTrigger.Entry exitEntry = new EventTrigger.Entry();
            exitEntry.eventID = EventTriggerType.PointerExit;
            exitEntry.callback.AddListener((data) => { OnPointerExit(); });
            eventTrigger.triggers.Add(exitEntry);

            // 添加Scroll事件（捕获鼠标滚轮事件）
            EventTrigger.Entry scrollEntry = new EventTrigger.Entry();
            scrollEntry.eventID = EventTriggerType.Scroll; // 滚动事件
            scrollEntry.callback.AddListener((data) => { OnScroll((PointerEventData)data); });
            eventTrigger.triggers.Add(scrollEntry);
        }

        public void BuildPlayerRankElement()
        {
            Google.Protobuf.Collections.RepeatedField<PlayerSettlement> playerSettlementList = mMatchSettlementResp.PlayerSettlement;
            // GameRankConfig works out the height the rows need from their count and the content
            // rect.
            ContentHeight(GameRankConfig.GetRankElementHeight(playerSettlementList.Count, mContent.GetComponent<RectTransform>()));
            // An empty list still runs ContentHeight, but it leaves the match id text unchanged
            // and adds no rows.
            if (playerSettlementList.Count > 0)
            {
                mMatchIdText.text = mMatchSettlementResp.MatchId;
                for (int i = 0; i < playerSettlementList.Count; i++)
                {
                    GameObject rankelement = Instantiate(GameRankConfig.RankElement);
                    // SetParent keeps world position by default, so local position and scale are
                    // reset right after to put the row at the content origin at unit scale.
                    rankelement.transform.SetParent(mContent);
                    rankelement.transform.localPosition = Vector3.zero;
                    rankelement.transform.localScale = Vector3.one;
                    rankelement.GetComponent<RankElement>().PlayerSettlement = playerSettlementList[i];
                    rankelement.GetComponent<RankElement>().SetRankElementInfo();
                    // Dictionary.Add throws on a PlayerId already present, which stops the loop
                    // and leaves the rows built so far in place.
                    mPlayerRankElementDic.Add(playerSettlementList[i].PlayerId, rankelement.GetComponent<RankElement>());
                }
            }
        }

        /// <summary>
        /// Only ever grows the content. Example: with content 600 high, rows needing 900 set the
        /// height to 900 with top-centre anchors and scrolling on. Rows needing 400 keep the height
        /// at 600 and turn scrolling off.
        /// </summary>
        public void ContentHeight(float _height)
        {
            if (_height > mContent.GetComponent<RectTransform>().sizeDelta.y)
            {
                mScrollRect.GetComponent<ScrollRect>().enabled = true;
                mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, _height);
                mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
                mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
                mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
            }
            else
            {
                mScrollRect.GetComponent<ScrollRect>().enabled = false;
            }
        }

        /// <summary>
        /// Ignored unless the pointer is over the scroll rect. The new y is the content y minus
        /// delta times scrollSensitivity, clamped to between 0 and the content height less the
        /// viewport height, never below 0. Example: content 1000, viewport 700, sensitivity 20 and
        /// y 290 give 310 for a delta of -1, clamped to 300.
        /// </summary>
        private void OnScroll(PointerEventData eventData)
        {
            if (!isPointerOver || scrollRectComponent == null)
            {
                return;
            }

            // 获取滚动量
            float scrollDelta = eventData.scrollDelta.y;

            // 如果滚动量不为0，则滚动
            if (Mathf.Abs(scrollDelta) > 0.0001f)
            {
                // 计算滚动位置
                Vector2 newPos = new Vector2(0, -scrollDelta * scrollSensitivity);

                // 设置滚动条的anchoredPosition
                Vector2 targetPos = scrollRectComponent.content.anchoredPosition + newPos;

                // 限制在有效范围内
                RectTransform viewport = (scrollRectComponent.viewport != null) ? scrollRectComponent.viewport : scrollRectComponent.GetComponent<RectTransform>();
                float contentHeight = scrollRectComponent.content.rect.height;
                float viewportHeight = viewport.rect.height;

                float minY = 0;
                float maxY = Mathf.Max(0, contentHeight - viewportHeight);

                targetPos.y = Mathf.Clamp(targetPos.y, minY, maxY);

                // 更新滚动条位置
                scrollRectComponent.content.anchoredPosition = targetPos;
            }
        }

        // 鼠标进入ScrollRect区域时触发
        public void OnPointerEnter()
        {
            isPointerOver = true;
        }

        // 鼠标离开ScrollRect区域时触发
        public void OnPointerExit()
        {
            isPointerOver = false;
        }

        /// <summary>
        /// Keys are copied into a list, and each row is checked before it is destroyed. Unity
        /// reports destroyed objects as null, so rows already destroyed elsewhere are skipped.
        /// </summary>
        private void ClearDic()
        {
            if (mPlayerRankElementDic.Count > 0)
            {
                List<string> strList = new List<string>(mPlayerRankElementDic.Keys);
                for (int i = 0; i < strList.Count; i++)
                {
                    if (mPlayerRankElementDic[strList[i]] != null)
                    {
                        TexasDesk.instance.DestroyGameObject(mPlayerRankElementDic[strList[i]].gameObject);
                    }
                }
                mPlayerRankElementDic.Clear();
            }
        }
    }
}
