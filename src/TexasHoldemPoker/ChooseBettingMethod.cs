/*
 * Drives the fold, check, call and raise buttons for the local player's turn. Start wires each
 * button: fold, check and call set the panel's Operation flag and send a bet request with amount
 * 0, while raise only opens the betting panel. CurrentMaxBetAmount decides which buttons are live
 * from the betting round, the last recorded bet action and whether the seated player has
 * dragged-in chips. OnDisable turns all four off.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TexasHoldemPoker
{
    public class ChooseBettingMethod : MonoBehaviour
    {

        /// <summary>
        /// 放弃
        /// </summary>
        [SerializeField] private Button mFoldButton;

        /// <summary>
        /// 检查。
        /// </summary>
        [SerializeField] private Button mCheckBotton;

        /// <summary>
        ///  加注输入
        /// </summary>
        [SerializeField] private Button mRaiseButton;

        /// <summary>
        /// 跟注
        /// </summary>
        [SerializeField] private Button mCallButton;


        /// <summary>
        /// True only while the local seat's DragInChip is above zero; every call and raise
        /// enablement below depends on it.
        /// </summary>
        private bool HasChips
        {
            get { return GameBasePanel.instance.Chair.PlayerCardPool.PlayerInfo.DragInChip > 0; }
        }

        private bool LastBetAmountValid
        {
            get { return TexasDesk.instance.LastBot.mCurrentMaxBetAmount > 0; }
        }

        LastBot _LastBot
        {
            get { return TexasDesk.instance.LastBot; }
        }

        private void OnEnable()
        {
            mFoldButton.interactable = true;
            mCheckBotton.interactable = true;
            mCallButton.interactable = false;
            mCheckBotton.interactable = false;
        }

        private void Start()
        {

            mFoldButton.onClick.AddListener(() =>
            {
                GameBasePanel.instance.Operation = true;
                MessageSendScript.RequestBottomPour(BotAction.Fold, 0);
            });
            mCheckBotton.onClick.AddListener(() =>
            {
                GameBasePanel.instance.Operation = true;
                MessageSendScript.RequestBottomPour(BotAction.Check, 0);
            });
            mRaiseButton.onClick.AddListener(() => { GameBasePanel.instance.BettingPanel.SetActive(true); });
            mCallButton.onClick.AddListener(() =>
            {
                Debugger.Log("点击加注信息");
                GameBasePanel.instance.Operation = true;
                MessageSendScript.RequestBottomPour(BotAction.Call, 0);
            });
        }

        /// <summary>
        /// Starts with check, call and raise all off, then enables per case. Pre-flop: call and
        /// raise follow HasChips and check stays off. After a Call or Raise: check stays off; with
        /// a zero max bet only raise is offered, otherwise both call and raise. Any other last
        /// action: check is on and raise follows HasChips. Fold is not touched here.
        /// </summary>
        public void CurrentMaxBetAmount()

        {
            Debugger.Log("LastBot  ： " + _LastBot);
            // With no last bet recorded, the buttons keep whatever state they already had.
            if (_LastBot == null) { return; }

            mCheckBotton.interactable = false;
            mCallButton.interactable = false;
            mRaiseButton.interactable = false;
            if (TexasDesk.instance.AtPresentBotAction == AtPresentBotAction.PreFlop)

            {
                mCallButton.interactable = HasChips;
                mRaiseButton.interactable = HasChips;
                return;
            }

            Debugger.Log("LastBot  ： " + _LastBot.mBotAction);
            switch (_LastBot.mBotAction)
            {

                case BotAction.Call:
                case BotAction.Raise:
                    mCheckBotton.interactable = false;
                    Debugger.Log("LastBetAmountValid  + " + LastBetAmountValid);
                    Debugger.Log("HasChips  + " + HasChips);
                    if (!LastBetAmountValid)

                    {
                        mRaiseButton.interactable = HasChips;
                    }
                    else
                    {
                        mCallButton.interactable = HasChips;
                        mRaiseButton.interactable = HasChips;
                    }

                    break;
                default:
                    mCheckBotton.interactable = true;
                    mRaiseButton.interactable = HasChips;
                    break;
            }
        }

        private void OnDisable()

        {
            mFoldButton.interactable = false;
            mCheckBotton.interactable = false;
            mCallButton.interactable = false;
            mRaiseButton.interactable = false;
        }
    }
}
