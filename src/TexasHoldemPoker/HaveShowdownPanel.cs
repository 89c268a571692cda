/*
 * Lists every showdown player's hand result inside one scroll view. LoadingSettleUserPrefab reads
 * the settle users and public cards from TexasDesk's croupier. It sizes the content through
 * GamePopUIConfig for that player count and adds one HaveShowdown prefab for each user not already
 * listed. Awake applies the one-player layout first. Start hooks pointer enter, exit and wheel
 * events on mScrollRect, so the wheel moves scrollRectComponent's content only while the pointer
 * is over it, clamped to the scrollable range.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

namespace TexasHoldemPoker
{
    public class HaveShowdownPanel : MonoBehaviour
    {
        /// <summary>
        /// Holds one HaveShowdown per settled user, matched by UserId in LoadingSettleUserPrefab.
        /// Nothing in this class removes entries, so a repeated load only adds users not yet
        /// present.
        /// </summary>
        List<HaveShowdown> mHaveShowdownList = new List<HaveShowdown>();

        [SerializeField] GameObject mContent;
        //所有结果放到一个滚动面板，可根据摊牌人数调节
        public List<HaveShowdown> HaveShowdownList
        {
            // Returns the live list itself, so callers see and can change the same entries the
            // panel tracks.
            get { return mHaveShowdownList; }
        }
        [SerializeField] RectTransform mScrollRect;
        [Header(" ScrollRect 组件")]
        [SerializeField] ScrollRect scrollRectComponent;
        [SerializeField] private float scrollSensitivity = 1f;
        /// <summary>
        /// Set in Awake; if several panels exist, the last one to wake is the one referenced.
        /// </summary>
        public static HaveShowdownPanel instance;
        void Awake()
        {
            instance = this;
            // Uses the one-player layout at load. LoadingSettleUserPrefab resizes it later for the
            // real count. A null context leaves the prefab's own layout as it is.
            HaveShowdownContext haveShowdownContext = GamePopUIConfig.GetHaveShowdownContext(1);
            if (haveShowdownContext == null)
            {
                return;
            }
            mScrollRect.GetComponent<ScrollRect>().enabled = haveShowdownContext.mScrollRectEnabled;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, haveShowdownContext.mHaveShowdownContextHeight);
            // In this one-player layout the content is anchored at the centre with a top pivot;
            // ContentHeight later re-anchors it to the top edge.
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        }
        /// <summary>
        /// Toggled by the PointerEnter and PointerExit entries added in Start; OnScroll ignores
        /// wheel input while it is false.
        /// </summary>
        private bool isPointerOver = false; // 是否在滚动面板区域内
        void Start()
        {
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
            // The Scroll trigger hands over BaseEventData, which is cast to PointerEventData so
            // the wheel delta can be read.
            scrollEntry.callback.AddListener((data) => { OnScroll((PointerEventData)data); });
            eventTrigger.triggers.Add(scrollEntry);
        }

        /// <summary>
        /// Moves the content by minus the wheel delta times scrollSensitivity, then clamps y
        /// between 0 and the amount the content overflows the viewport. Example: content 900 high,
        /// viewport 600, sensitivity 1 gives maxY 300. At y 0 a delta of +1 gives -1, clamped back
        /// to 0, while a delta of -1 gives y 1.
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
                // Mathf.Max keeps the range valid when the content fits inside the viewport, where
                // the difference would be negative and y is pinned at 0.
                float maxY = Mathf.Max(0, contentHeight - viewportHeight);

                targetPos.y = Mathf.Clamp(targetPos.y, minY, maxY);

                // 更新滚动条位置
                scrollRectComponent.content.anchoredPosition = targetPos;
            }
        }

        // 可以通过按钮或键盘事件模拟滚动（例如鼠标滚轮）
        public void TestScroll(float scrollDelta)
        {
            // Applies the offset directly, without the pointer check or the range clamp that
            // OnScroll uses.
            if (scrollRectComponent != null)
            {
                Vector2 newPos = new Vector2(0, -scrollDelta * scrollSensitivity);
                scrollRectComponent.content.anchoredPosition += newPos;
            }
        }

        /// <summary>
        /// Sizes the content for the current settle-user count, then loads entries one user at a
        /// time. For each user whose UserId is not yet in mHaveShowdownList, it awaits a
        /// HaveShowdown prefab under the content and fills it with that user's result and the
        /// public cards. Loads run in sequence because each await finishes before the next user is
        /// checked.
        /// </summary>
        public async Task LoadingSettleUserPrefab()
        {
            ContentHeight(GamePopUIConfig.GetHaveShowdownContext(TexasDesk.instance.CroupierControl.SettleUesrList.Count));
            for (int i = 0; i < TexasDesk.instance.CroupierControl.SettleUesrList.Count; i++)
            {
                if (mHaveShowdownList.Find(s => s.UserId == TexasDesk.instance.CroupierControl.SettleUesrList[i].UserId) == null)
                {
                    GameObject player = await LoadGameObjectManager.LoadGameObject(GameObjectConfig.PlayerHaveShowdown, mContent.transform);
                    // Scale and position are reset so the entry starts at unit scale at the
                    // content's origin, whatever transform it was loaded with.
                    player.transform.localScale = Vector3.one;
                    player.transform.localPosition = Vector3.zero;
                    mHaveShowdownList.Add(player.GetComponent<HaveShowdown>());
                    player.GetComponent<HaveShowdown>().SetSettleUesrInfo(TexasDesk.instance.CroupierControl.SettleUesrList[i]);
                    player.GetComponent<HaveShowdown>().SetPublicCardInfo(TexasDesk.instance.CroupierControl.PublicCard);
                }
            }
        }

        /// <summary>
        /// Applies a config entry's scroll enablement and content height; a null entry leaves
        /// everything unchanged. Unlike Awake's one-player setup, anchors and pivot go to the top
        /// centre, so the content hangs from the top and extra height extends downward.
        /// </summary>
        public void ContentHeight(HaveShowdownContext haveShowdownContext)
        {
            if (haveShowdownContext == null)
            {
                return;
            }
            mScrollRect.GetComponent<ScrollRect>().enabled = haveShowdownContext.mScrollRectEnabled;
            mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x, haveShowdownContext.mHaveShowdownContextHeight);
            mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
            mContent.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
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
    }
}
