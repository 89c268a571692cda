/*
 * Confirmation panel for leaving a table: one button only closes the panel, and the other sends an
 * exit-room request and then closes it. The desk croupier's dealing state decides whether the
 * leave is also flagged first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class ExitGamePanel : MonoBehaviour
    {
        [SerializeField] private Button mExitGame; // 离开游戏按钮
        [SerializeField] private Button mExitPanel; // 离开面板按钮
        void Start()
        {
            // The cancel path only hides this panel and sends no request.
            mExitPanel.onClick.AddListener(() =>
            {
                 GameUIManage.DisPanel(PanelName.ExitGame);
            });
            mExitGame.onClick.AddListener(() =>
            {
                Debugger.Log("玩家点击离开游戏");
                Debugger.Log(" TexasDesk.instance.CroupierControl.DealPlayerCard  + " + TexasDesk.instance.CroupierControl.DealPlayerCard);
                switch(TexasDesk.instance.CroupierControl.DealPlayerCard)
                {
                    case DealPlayerCard.GameNotStarted: // 游戏还没开始
                        MessageSendScript.RequestExitRoom();
                        GameUIManage.DisPanel(PanelName.ExitGame);
                        break;
                    case DealPlayerCard.GameDealCard:   // 正在发牌
                        // Only while cards are being dealt is the desk flagged as leaving, and the
                        // menu panel reads this flag to disable its exit button. States outside
                        // these three cases do nothing.
                        TexasDesk.instance.ClickLeaveGame = true;
                        MessageSendScript.RequestExitRoom();
                        GameUIManage.DisPanel(PanelName.ExitGame);
                        break;
                    case DealPlayerCard.GameDealOver:   // 发牌结束
                        MessageSendScript.RequestExitRoom();
                        GameUIManage.DisPanel(PanelName.ExitGame);
                        break;
                }
            });
        }
    }
}
