/*
 * In-game menu popup with exit, add-chip and settings buttons. Each button closes the menu after
 * acting, and a click on the panel outside the button area also closes it. The exit button uses
 * the game and dealing states to choose between asking for confirmation and leaving at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class GameMenuPanel : MonoBehaviour
    {
        [SerializeField] private RectTransform mButtonPanel;
        [SerializeField] private Button mExitGameButton;
        [SerializeField] private Button mAddChipButton;
        [SerializeField] private Button mSettingButton;
        public static GameMenuPanel instance;
        private void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// Checked on every enable, so once the desk is flagged as leaving, the exit button stays
        /// disabled each time the menu opens.
        /// </summary>
        public void OnEnable()
        {
            mExitGameButton.interactable = true;
            if(TexasDesk.instance.ClickLeaveGame)
            {
                mExitGameButton.interactable = false;
            }
        }
        private void Start()
        {
            //监听面板按钮
            EventTrigger listener = gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry onClickEntry = new EventTrigger.Entry();
            onClickEntry.eventID = EventTriggerType.PointerClick; // 监听点击事件
            onClickEntry.callback.AddListener((data) => 
            { 
                OnPanelClicked((PointerEventData)data); // 处理点击事件
            });
            listener.triggers.Add(onClickEntry);


            mExitGameButton.onClick.AddListener(() => 
            {
                Debugger.Log("GameControl.instance.GameAction" + GameControl.instance.GameAction);
                switch(GameControl.instance.GameAction)
                {
                    // While waiting, leaving during dealing goes through the confirmation panel
                    // and otherwise sends the exit request directly. During play the confirmation
                    // is always shown, and any other action only closes the menu.
                    case GameAction.Game_wait:
                        if(TexasDesk.instance.CroupierControl.DealPlayerCard == DealPlayerCard.GameDealCard)
                        {
                            GameUIManage.ShowUIPanel(PanelName.ExitGame);
                        }
                        else
                        {
                            MessageSendScript.RequestExitRoom();
                        }
                        break;
                    case GameAction.Game_Playing:
                        GameUIManage.ShowUIPanel(PanelName.ExitGame);
                        break;
                }
                GameUIManage.DisPanel(PanelName.MianMenuList);
            });
            mAddChipButton.onClick.AddListener(() =>
            {
                GameUIManage.ShowUIPanel(PanelName.AddChipPanel);
                GameUIManage.DisPanel(PanelName.MianMenuList);
            });
            mSettingButton.onClick.AddListener(() => 
            {
                // The settings panel is opened only when no instance exists, but the settings
                // request is sent every time.
                if(!SetPanel.instance)
                {
                    GameUIManage.ShowUIPanel(PanelName.Set); 
                }
                MessageSendScript.RequestSet(GetSetAction.Game);
                GameUIManage.DisPanel(PanelName.MianMenuList);
            });
        }

        private void OnPanelClicked(PointerEventData eventData)
        {
            // 判断点击位置是否在面板RectTransform范围内
            if (!RectTransformUtility.RectangleContainsScreenPoint(mButtonPanel, eventData.position, eventData.pressEventCamera))
            {
                GameUIManage.DisPanel(PanelName.MianMenuList);
            } 
        }
    }
}
