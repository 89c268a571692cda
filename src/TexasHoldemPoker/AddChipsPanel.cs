/*
 * Singleton chip top-up panel. The exit button asks the server to leave the room and hides the
 * panel. The add button sends an add-chip request. InitAddChipsPanelInfo fills in the amount from
 * the server response and the room's small and big blinds.
 */
using Cysharp.Threading.Tasks;
using TexasHoldemPoker;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class AddChipsPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other code can reach the live panel; if several panels wake, the last
        /// one assigned is kept.
        /// </summary>
        public static AddChipsPanel instance;

        [SerializeField]
        private Button mExitPanel;

        [SerializeField]
        private Button mAddChip;

        [SerializeField]
        private Text mAddToText;

        [SerializeField]
        private Text mAddChipsTips;


        [SerializeField]
        private Text mBlindText;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            //退出房间
            mExitPanel.onClick.AddListener(() =>
            {
                MessageSendScript.RequestExitRoom();
                GameUIManage.DisPanel(PanelName.AddChipPanel);
            });

            //增加筹码
            mAddChip.onClick.AddListener(() =>
            {
                // This only sends the request, and the panel stays open, unlike the exit path,
                // which hides it at once.
                MessageSendScript.RequestAddChip();
            });
        }




        public void InitAddChipsPanelInfo(DediciencyChipsResp _dediciencyChipsResp)
        {
            mAddToText.text = _dediciencyChipsResp.AddChipsNumber.ToString();

            mBlindText.text = "This game is " + GameInfoManager.RoomMinBlind.ToString() + " / " + GameInfoManager.RoomBigBlind.ToString() + " blinds.";
        }
    }
}
