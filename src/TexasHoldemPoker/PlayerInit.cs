/*
 * Drives a seat's overhead name plate: the player's nickname, a short-lived amount won, and a
 * status icon for trustee or disconnected players. Assigning PlayerInfo decides whether the plate
 * is visible and, for the local account, pushes the seat's drag-in chips to GameBasePanel.
 * UpdateAction switches the status icon from PlayerSitOut values, and for the local player it also
 * toggles the cancel-escrow button. PlayerWinChip shows a win amount and clears it two seconds
 * later through a coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class PlayerInit : MonoBehaviour
    {
        // 玩家昵称
        [SerializeField] private TextMeshProUGUI mPlayerName;

        // 玩家赢得筹码
        [SerializeField] private TextMeshProUGUI mPlayerWinChipNumber;

        // 玩家的状态
        [SerializeField] private Image mPlayerPlayerSitOutImage;

        // 控制摄像机方向
        [SerializeField] private Canvas infoCanvas;

        private void OnEnable()
        {
            CameraDirection(CameraControl.instance.GetComponent<Camera>());
            // The status icon starts hidden on each enable until UpdateAction reports trustee or
            // disconnection.
            mPlayerPlayerSitOutImage.enabled = false;
            infoCanvas.sortingOrder = 4;
        }

        /// <summary>
        /// 玩家信息设置
        /// </summary>
        public PlayerInfo PlayerInfo
        {
            // The GameInfoManager.PlayerId player is always shown. Any other player is shown only
            // when their PlayerControl reports SitDownAction.Yes. None and No deactivate the whole
            // plate.
            set
            {
                // 自己是玩家
                if (value.UserId == GameInfoManager.PlayerId)
                {
                    // 玩家昵称
                    gameObject.SetActive(true);
                    mPlayerName.text = value.NikeName;
                    // 入座本金
                    if (value.UserId == App.instance.UserId)
                    {
                        // The chip display is driven only by the account in App.instance.UserId,
                        // so other seats never overwrite it.
                        GameBasePanel.instance.PlayerChipText = value.DragInChip;
                    }
                    // An old win amount is cleared whenever the player info is assigned again.
                    mPlayerWinChipNumber.text = string.Empty;

                    mPlayerName.color = value.UserId == GameInfoManager.PlayerId ? Color.green : Color.yellow;
                }
                // 其他玩家
                else
                {
                    // GetPlayerControl must return a control for this id, because its
                    // SitDownAction is read with no null check.
                    var sitDownAction = GameControl.instance.GetPlayerControl(value.UserId).SitDownAction;
                    switch (sitDownAction)
                    {
                        case SitDownAction.None:
                        case SitDownAction.No:
                            gameObject.SetActive(false);
                            break;
                        case SitDownAction.Yes:
                            gameObject.SetActive(true);
                            mPlayerName.text = value.NikeName;
                            // 入座本金
                            if (value.UserId == App.instance.UserId)
                            {
                                GameBasePanel.instance.PlayerChipText = value.DragInChip;
                            }
                            mPlayerWinChipNumber.text = string.Empty;

                            mPlayerName.color = value.UserId == GameInfoManager.PlayerId ? Color.green : Color.yellow;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 更新玩家状态
        /// </summary>
        public void UpdateAction(string _userId, PlayerSitOut _playerSitOut)
        {
            Debugger.Log(_playerSitOut);
            // PlayerSitOut values with no case here leave the icon and the button unchanged.
            switch (_playerSitOut)
            {
                case PlayerSitOut.Order:
                    // Order hides the icon but still assigns its sprite. For the local player it
                    // also hides the cancel-escrow button.
                    mPlayerPlayerSitOutImage.enabled = false;
                    mPlayerPlayerSitOutImage.sprite = GameObjectConfig.GetSitOutSprite(_playerSitOut);
                    // The local-player check here compares against
                    // GameInfoConfig.PlayerInfo.UserId, not GameInfoManager.PlayerId as the setter
                    // does.
                    if (_userId == GameInfoConfig.PlayerInfo.UserId)
                    {
                        GameBasePanel.instance.CancelEscrowButtonShow = false;
                    }
                    break;
                case PlayerSitOut.TrusteeStatus:
                    mPlayerPlayerSitOutImage.enabled = true;
                    mPlayerPlayerSitOutImage.sprite = GameObjectConfig.GetSitOutSprite(_playerSitOut);
                    if (_userId == GameInfoConfig.PlayerInfo.UserId)
                    {
                        GameBasePanel.instance.CancelEscrowButtonShow = true;
                    }
                    break;
                case PlayerSitOut.DisconnectionStatus:
                    // A disconnection shows its own sprite but leaves the cancel-escrow button as
                    // it was.
                    mPlayerPlayerSitOutImage.enabled = true;
                    mPlayerPlayerSitOutImage.sprite = GameObjectConfig.GetSitOutSprite(_playerSitOut);
                    break;
            }
        }

        /// <summary>
        /// 方向控制
        /// </summary>
        public void CameraDirection(Camera _camera)
        {
            infoCanvas.transform.rotation = Quaternion.LookRotation(_camera.transform.forward, _camera.transform.up);
        }
        /// <summary>
        /// 赢得筹码数
        /// </summary>
        public void PlayerWinChip(PlayerInfo _playerInfo, int _winChip)
        {
            mPlayerWinChipNumber.text = _winChip.ToString();
            // Green marks the App account's own win. Every other player's win is white.
            mPlayerWinChipNumber.color = _playerInfo.UserId == App.instance.UserId ? Color.green : Color.white;
            // If the plate is deactivated before two seconds pass, Unity stops the coroutine and
            // the amount stays until the next PlayerInfo assignment.
            StartCoroutine(ClosePlayerWinChip());
        }

        /// <summary>
        /// 关闭 赢得筹码数
        /// </summary>
        private IEnumerator ClosePlayerWinChip()
        {
            yield return new WaitForSeconds(2);
            mPlayerWinChipNumber.text = string.Empty;
            mPlayerWinChipNumber.color = Color.white;
        }

    }
}
