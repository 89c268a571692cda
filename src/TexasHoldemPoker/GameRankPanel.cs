/*
 * Ranking popup that fills a scroll list with one row per PlayerRank entry and closes when a click
 * lands outside its background. Start adds a click entry on the panel, plus enter, exit and scroll
 * entries on the scroll view that track whether the pointer is over it and move the content by
 * hand. LoadingRankInfo throws away the previous rows, sizes the content through ContentHeight and
 * then builds the new rows.
 */
using System.Collections.Generic;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class GameRankPanel : MonoBehaviour
    {
        [SerializeField] private Transform mContent;
        [SerializeField] private RectTransform mBGPanel;
        [SerializeField] private RectTransform mScrollRect;
        /// <summary>
        /// Content units moved per unit of wheel delta in OnScroll.
        /// </summary>
        [SerializeField] private float scrollSensitivity = 1f; 
        private ScrollRect scrollRectComponent;
        private bool isPointerOver = false;
        /// <summary>
        /// Rows built by the last LoadingRankInfo call, kept so the next call can destroy them.
        /// </summary>
        private List<RankInfoPrefab> mRankInfoPrefabList = new List<RankInfoPrefab>();
        public static GameRankPanel instance;
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            scrollRectComponent = mScrollRect.GetComponent<ScrollRect>();

            EventTrigger listener = gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry onClickEntry = new EventTrigger.Entry();
            onClickEntry.eventID = EventTriggerType.PointerClick; // 监听点击事件
            onClickEntry.callback.AddListener((data) => 
            { 
                OnPanelClicked((PointerEventData)data); // 处理点击事件
            });
            listener.triggers.Add(onClickEntry);



            EventTrigger eventTrigger = mScrollRect.gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry onPointerEnterEntry = new EventTrigger.Entry();
            onPointerEnterEntry.eventID = EventTriggerType.PointerEnter;
            onPointerEnterEntry.callback.AddListener((data) => { isPointerOver = true; });
            eventTrigger.triggers.Add(onPointerEnterEntry);

            EventTrigger.Entry onPointerExitEntry = new EventTrigger.Entry();
            onPointerExitEntry.eventID = EventTriggerType.PointerExit;
            onPointerExitEntry.callback.AddListener((data) => { isPointerOver = false; });
            eventTrigger.triggers.Add(onPointerExitEntry);

            EventTrigger.Entry onScrollEntry = new EventTrigger.Entry();
            onScrollEntry.eventID = EventTriggerType.Scroll; // 监听滚动事件
            onScrollEntry.callback.AddListener((data) => 
            { 
                OnScroll((PointerEventData)data); // 处理滚动事件
            });
            eventTrigger.triggers.Add(onScrollEntry);
        }
         private void OnPanelClicked(PointerEventData eventData)
        {
            // 判断点击位置是否在面板RectTransform范围内
            if (!RectTransformUtility.RectangleContainsScreenPoint(mBGPanel, eventData.position, eventData.pressEventCamera))
            {
                GameUIManage.DisPanel( PanelName.GameRankPanel );
            } 
        }
        // 处理滚动
        private void OnScroll(PointerEventData eventData)
        {
            // Scroll events are ignored unless the pointer has entered the scroll view and not
            // left it.
            if (!isPointerOver) return;

            // 获取滚动输入
            float scroll = eventData.scrollDelta.y;
            if (scroll != 0)
            {
                // 计算新的内容位置
                Vector2 newPosition = new Vector2(0, scroll * scrollSensitivity);
                
                // 更新内容位置
                scrollRectComponent.content.anchoredPosition -= newPosition;

                // 限制内容位置在 ScrollRect 的范围内
                Vector2 clampedPosition = scrollRectComponent.content.anchoredPosition;
                clampedPosition.y = Mathf.Clamp(clampedPosition.y, 
                                                0, 
                                                scrollRectComponent.content.sizeDelta.y - scrollRectComponent.viewport.rect.height);
                
                scrollRectComponent.content.anchoredPosition = clampedPosition;
            }
        }

        public void LoadingRankInfo(RepeatedField<PlayerRank> _playerRankList,int _playerNumber)
        {
            // Old rows are destroyed before new ones are added, so repeated loads don't stack
            // rows.
            if(mRankInfoPrefabList.Count > 0)
            {
                CloseList();
            }
            // The height comes from _playerNumber rather than the list length, so the two can
            // differ.
            ContentHeight( GameRankConfig.GetRankContentHeight(_playerNumber,mContent.GetComponent<RectTransform>()) );
            if(_playerRankList.Count != 0)
            {
                for(int i = 0 ; i < _playerRankList.Count ; i++)
                {
                    // Each row is parented under the content, with its scale reset to one and
                    // local position to zero, and stored in the list before it gets its rank data;
                    // an empty list leaves only the resized content.
                    GameObject Ingame = GameObject.Instantiate(GameRankConfig.RankInfoPrefab);
                    Ingame.transform.SetParent(mContent.transform);
                    Ingame.transform.localScale = Vector3.one;
                    Ingame.transform.localPosition = Vector3.zero;
                    mRankInfoPrefabList.Add(Ingame.GetComponent<RankInfoPrefab>());
                    Ingame.GetComponent<RankInfoPrefab>().GetPlayerRankInfo(_playerRankList[i]);
                }
            }
        }

        private void CloseList()
        {
            for(int i = 0; i< mRankInfoPrefabList.Count ; i++)
            {
                // Destruction goes through TexasDesk, and the list is then cleared so the rows are
                // not referenced again.
                TexasDesk.instance.DestroyGameObject( mRankInfoPrefabList[i].gameObject );
            }
            mRankInfoPrefabList.Clear();
        }

        // 设置内容高度
        public void ContentHeight(float _height)
        {
            // Content only grows: scrolling is turned on and the top-centre pivot keeps the first
            // row at the top; if not taller, the old height stays and scrolling is on only while
            // the content overflows the viewport.
            if( _height > mContent.GetComponent<RectTransform>().sizeDelta.y)
            {
                // For example, with a current height of 400, a call with 600 grows the content to
                // 600 anchored top-centre; a later call with 300 keeps 600, and scrolling is on
                // only if 600 exceeds the viewport height.
                mScrollRect.GetComponent<ScrollRect>().enabled = true;
                mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(mContent.GetComponent<RectTransform>().sizeDelta.x,_height);
                mContent.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
                mContent.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
                mContent.GetComponent<RectTransform>().pivot     = new Vector2(0.5f, 1);
            }
            else
            {
                mScrollRect.GetComponent<ScrollRect>().enabled = mContent.GetComponent<RectTransform>().sizeDelta.y > mScrollRect.GetComponent<ScrollRect>().viewport.rect.height;
            }
        }


        /// <summary>
        /// These set the same hover flag as the EventTrigger entries added in Start; the class
        /// implements no pointer interface, so they run only when called directly.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            isPointerOver = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isPointerOver = false;
        }
    }
}
