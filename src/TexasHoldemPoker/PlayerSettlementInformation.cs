/*
 * Fills one row of the showdown result: nickname, chip change with WIN or LOSE, hand-type name and
 * card faces. Assigning OperatingecordHaveShowdown does all the work. A player whose IfFood is 0
 * has their cards and hand name shown. Otherwise the fold icons are enabled and the cards are
 * revealed only for the local player. OnEnable clears the texts so a reused row starts blank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class PlayerSettlementInformation : MonoBehaviour
    {
        //高牌
        [Header("高牌")] [SerializeField] private Text mHighCard;

        /// <summary>
        /// 玩家昵称
        /// </summary>
        [SerializeField] private Text mNikeName;

        /// <summary>
        /// 玩家牌信息
        /// </summary>
        [SerializeField] private List<UICard> mPlayerCardList;

        /// <summary>
        /// 一手牌形状图片
        /// </summary>
        [SerializeField] private Image mCardActionImage;

        /// <summary>
        /// Enabled together with mCardActionImage only for rows whose IfFood is non-zero.
        /// </summary>
        [SerializeField] private Image mCardActionTextIcon;

        /// <summary>
        /// 输赢 文本
        /// </summary>
        [SerializeField] private Text mUpdateChipText;

        /// <summary>
        /// 输赢 数值
        /// </summary>
        [SerializeField] private Text mUpdateChipNumber;
        public void OnEnable()
        {
            mHighCard.text = string.Empty;
            mNikeName.text = string.Empty;
            mUpdateChipText.text = string.Empty;
            mUpdateChipNumber.text = string.Empty;
        }

        /// <summary>
        /// 比牌玩家结果
        /// </summary>
        public OperatingecordHaveShowdown OperatingecordHaveShowdown
        {
            set
            {
                //输赢额
                // 昵称
                mUpdateChipNumber.text = value.UpdateChip.ToString(); 
                mNikeName.text = value.NikeName;
                // Only a positive change counts as a win. A change of exactly 0 is shown as LOSE
                // in red.
                if (value.UpdateChip > 0)
                {
                    mUpdateChipText.text = "WIN";
                    mUpdateChipText.color = Color.green;

                    // mHighCard takes the result colour here even when its text is later emptied.
                    mHighCard.color = Color.green;
                    mUpdateChipNumber.text = value.UpdateChip.ToString();
                    mUpdateChipNumber.color = Color.green;
                }
                else
                {
                    mUpdateChipText.text = "LOSE";
                    mUpdateChipText.color = Color.red;

                    mHighCard.color = Color.red;
                    mUpdateChipNumber.text = value.UpdateChip.ToString();
                    mUpdateChipNumber.color = Color.red;
                }

                //是否 Fold
                if (value.IfFood == 0)
                {
                    mCardActionImage.enabled = false;//禁用花色
                    mCardActionTextIcon.enabled = false;//禁用文本
                    // Only the first key of HighCardMap is used as the hand name. An empty map
                    // leaves mHighCard as it was.
                    if (value.HighCardMap.Keys.Count > 0)
                    {
                        UpdateHighCard(value.HighCardMap.Keys.First());//牌型名称
                    }
                    for (int i = 0; i < value.Card.Count; i++)
                    {
                        // Each server card goes to the UI slot with the same CardIndex. Cards with
                        // no matching slot are skipped, and slots with no card keep their previous
                        // sprite.
                        var uICard = mPlayerCardList.Find(s => s.CardIndex == value.Card[i].CardIndex);
                        if (uICard != null)
                        {
                            uICard.CardSprite = value.Card[i];//牌
                        }
                    }
                }
                else
                {
                    mCardActionImage.enabled = true;//启用花色
                    mCardActionTextIcon.enabled = true;//启用文本
                    // Hand name is cleared for every non-zero IfFood row. The local player's own
                    // row may refill it below.
                    mHighCard.text = string.Empty;
                    if (value.UserId == GameInfoManager.PlayerId)
                    {
                        for (int i = 0; i < value.Card.Count; i++)
                        {
                            var uICard = mPlayerCardList.Find(s => s.CardIndex == value.Card[i].CardIndex);
                            if (uICard != null)
                            {
                                uICard.CardSprite = value.Card[i];
                            }
                        }

                        if (value.HighCardMap.Keys.Count > 0)
                        {
                            UpdateHighCard(value.HighCardMap.Keys.First());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 高牌的种类
        /// </summary>
        void UpdateHighCard(string highCard)
        {
            // The literal "no" stands for no hand type and shows as blank. Any other string is
            // displayed as given.
            if (highCard == "no")
            {
                mHighCard.text = string.Empty;
            }
            else
            {
                mHighCard.text = highCard;
            }
        }
    }
}
