/*
 * Fills one row of the settlement view for a player: name, chip change, hand description, hole
 * cards and the shared board. SetSettleUesrInfo returns early when the user has no chair at the
 * desk, colours the name yellow for the local player and the result green for a gain or red
 * otherwise. A folded player's hand text is blanked and their cards are shown only when the row
 * belongs to the local player. UserId exposes the id stored during that call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class HaveShowdown : MonoBehaviour
    {

        private string mUserId;

        [Header("玩家的昵称")]
        [SerializeField] private Text mNikeName;

        [Header("玩家输赢筹码")] [SerializeField] private Text mChipUpdateCount;

        [Header("高牌")] [SerializeField] private Text mHighCard;

        [Header("玩家的牌列表")]
        [SerializeField] private List<UICard> mPlayerCardList;

        [Header("公共牌的列表")]
        [SerializeField]
        private List<UICard> mPublicCardList;

        public string UserId
        {
            get { return mUserId; }
        }

        public void SetSettleUesrInfo(SettleUesr settleUesr)
        {
            // The chair is looked up again further down for the fold check, so a missing chair
            // stops the whole fill.
            if (TexasDesk.instance.GetUserChair(settleUesr.UserId) == null) { return; }

            mUserId = settleUesr.UserId;


            if (GameInfoConfig.GetPlayerName(settleUesr.UserId) == string.Empty)
            {
                TexasDesk.instance.DestroyGameObject(this.gameObject);
            }
            else
            {
                mNikeName.text = settleUesr.PlayerName;
            }

            if (GameInfoManager.PlayerId == settleUesr.UserId)
            {
                mNikeName.color = Color.yellow;
            }
            else
            {
                mNikeName.color = Color.white;
            }

            mChipUpdateCount.text = settleUesr.UpdateChip.ToString();

            // Zero counts as a loss here, so an unchanged stack shows red.
            if (settleUesr.UpdateChip > 0)

            {
                mChipUpdateCount.color = Color.green;
                mHighCard.color = Color.green;
            }
            else
            {
                mChipUpdateCount.color = Color.red;
                mHighCard.color = Color.red;
            }


            if (TexasDesk.instance.GetUserChair(mUserId).PlayerCardPool.IsFold)

            {
                mHighCard.text = string.Empty;

                if (mUserId == GameInfoConfig.PlayerInfo.UserId)

                {
                    if (settleUesr.HighCardMap.Keys.Count > 0)

                    {
                        // Only the first key of HighCardMap is shown as the hand description.
                        mHighCard.text = settleUesr.HighCardMap.Keys.First();
                    }

                    if (settleUesr.PlayerCard != null)

                    {
                        LoadingPlayerCard(settleUesr.PlayerCard);
                    }
                }
            }
            else
            {
                if (settleUesr.HighCardMap.Keys.Count > 0)

                {
                    mHighCard.text = settleUesr.HighCardMap.Keys.First();
                }

                if (settleUesr.PlayerCard != null)

                {
                    LoadingPlayerCard(settleUesr.PlayerCard);
                }
            }
        }

        /// <summary>
        /// Copies board cards by position and stops at the first null card or null slot; a board of
        /// three cards fills only the first three slots.
        /// </summary>
        public void SetPublicCardInfo(Google.Protobuf.Collections.RepeatedField<Card> _publicCard)
        {
            for (int i = 0; i < _publicCard.Count; i++)
            {
                if (_publicCard[i] == null) { return; }

                if (mPublicCardList[i] == null)
                {
                    return;
                }


                mPublicCardList[i].CardSprite = _publicCard[i];
            }
        }

        public void LoadingPlayerCard(PlayerCard playerCard)
        {
            for (int i = 0; i < playerCard.Card.Count; i++)

            {
                // Cards are matched to slots by CardIndex rather than by list position; a card
                // with no matching slot is skipped.
                UICard uiCard =
                    mPlayerCardList.Find((UICard s) => s.CardIndex == playerCard.Card[i].CardIndex);

                if (uiCard != null)

                {
                    uiCard.CardSprite = playerCard.Card[i];
                }
            }
        }
    }
}
