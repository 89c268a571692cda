/*
 * Ticket purchase prompt with two buttons. One opens the fixed ticket page in the system browser
 * through Application.OpenURL and then closes the panel; the other only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// BuyTickets
    /// </summary>
    public class BuyTicketsPanel : MonoBehaviour
    {
        private string mUrl = "https://tickets.example:9527/api/v1/game/pokerticket/showpokerticket";

        /// <summary>
        /// 跳转链接
        /// </summary>
        [Header("跳转")]
        [SerializeField]
        private Button mJumpLinkBtn;

        /// <summary>
        /// 退出
        /// </summary>
        [Header("关闭")]
        [SerializeField]
        private Button mCloseBtn;

        void Start()
        {
            mCloseBtn.onClick.AddListener(() =>
            {
                GameUIManage.DisPanel(PanelName.BuyTicketsPanel);
            });

            mJumpLinkBtn.onClick.AddListener(() =>
            {
                // OpenURL hands the page to the platform and does not wait for it, so the panel is
                // hidden in the same click.
                Application.OpenURL(mUrl);
                GameUIManage.DisPanel(PanelName.BuyTicketsPanel);
            });
        }
    }
}
