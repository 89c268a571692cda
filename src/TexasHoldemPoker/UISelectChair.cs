/*
 * One seat button on the seat-selection screen. Clicking it records this seat in GameInfoConfig
 * and sends a choose-seat request. ChairActionUpdate, given the room's players, either shows the
 * seated player's icon and disables the button, or clears the seat and enables it. NoBodyPlayer
 * forces the empty state. mPlayerID remembers who holds the seat, or is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class UISelectChair : MonoBehaviour
    {
        private string mPlayerID;
        [SerializeField] private WayPointType mWayPointType;
        [SerializeField] private Button mChairButton;
        [SerializeField] private Image mChairIconImage;//玩家头像图

        private void OnEnable()
        {
            mPlayerID = string.Empty;
            mChairIconImage.gameObject.SetActive(false);
        }

        private void Start()
        {
            mChairButton.onClick.AddListener(() =>
                {
                    // The seat is stored before the request is sent, presumably for
                    // MessageSendScript to read.
                    GameInfoConfig.UpdatePlayerChair(mWayPointType);
                    MessageSendScript.RequestChooseSeatRep();
                    Debugger.Log("选择座");
                }
            );
        }
        /// <summary>
        /// 没有人
        /// </summary>
        public void NoBodyPlayer()
        {
            mPlayerID = string.Empty;
            // The icon is deactivated first, so the SelectChip call below returns early. The texts
            // are cleared instead by SelectIcon.OnEnable on the next activation.
            mChairIconImage.gameObject.SetActive(false);
            mChairIconImage.gameObject.GetComponent<SelectIcon>()
                .SelectChip(string.Empty, string.Empty, string.Empty);
            // The Button component itself is toggled, not its interactable flag, so a disabled
            // seat takes no clicks and shows no disabled styling.
            mChairButton.enabled = true;
        }

        /// <summary>
        /// 玩家已入座
        /// </summary>
        public void ChairActionUpdate(Google.Protobuf.Collections.MapField<string,PlayerInfo> playerInfoMap)
        {
            // Match is made by comparing PlayerChair with the WayPointType's integer value. If two
            // players report the same chair, the first found wins.
            var playerInfo = new List<PlayerInfo>(playerInfoMap.Values)
                .Find(s => s.PlayerChair == (int)mWayPointType);
            if (playerInfo == null)
            {
                mPlayerID = string.Empty;
                mChairIconImage.gameObject.SetActive(false);
                mChairIconImage.gameObject.GetComponent<SelectIcon>().SelectChip(string.Empty, string.Empty, string.Empty);
                mChairButton.enabled = true;
                return;
            }

            if (playerInfo.UserId == GameInfoManager.PlayerId)
            {
                // Only the local player's seat is reported to SelectChairPanel.
                SelectChairPanel.instance.SetWayPointType = mWayPointType; // 设置玩家座位方位
            }

            mPlayerID = playerInfo.UserId;
            // The icon is activated before SelectChip because SelectIcon ignores updates while
            // inactive.
            mChairIconImage.gameObject.SetActive(true);
            mChairIconImage.gameObject.GetComponent<SelectIcon>().SelectChip(playerInfo.NikeName, playerInfo.DragInChip.ToString(),playerInfo.PlayerAvatar);
            mChairIconImage.gameObject.GetComponent<SelectIcon>().UpdateTextColor(playerInfo.UserId);
            mChairButton.enabled = false;
        }
    }
}
