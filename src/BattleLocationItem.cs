/*
 * A button for one battle location in the join-or-create-game menu. Awake shows the location name
 * and registers a click handler. On click, the handler plays a sound and hides the location list.
 * It then stores the location: online, a location that is already synchronized takes precedence
 * over this button's; offline, the location goes to BattleMgr. If a national flag is already
 * chosen, it starts the battle for the local player; otherwise it opens the flag list. The button
 * disables itself after each click, and OnEnable turns it back on when the item is shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using MS;
using DG.Tweening;
using System;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;

public class BattleLocationItem : MonoBehaviour
{
    /// <summary>
    /// 选择战场地点的按钮
    /// </summary>
    public Button btnSelectBattleLocation;
    /// <summary>
    /// 战场地点名称的文本
    /// </summary>
    public Text textBattleLocation;
    /// <summary>
    /// 战场地点
    /// </summary>
    public string battleLocation;

    void Awake()
    {
        // The label is set only once, in Awake, so a later change to battleLocation does not
        // update the shown text.
        textBattleLocation.text = battleLocation;

        //给按钮点击事件添加监听
        btnSelectBattleLocation.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            UIJoinOrCreateGame uijoinOrCreateGame = UIMgr.Ins.GetUI<UIJoinOrCreateGame>();
            // If the menu UI is not found, the whole location and flag flow is skipped, but the
            // button is still disabled at the end of the handler.
            if (uijoinOrCreateGame != null)
            {
                uijoinOrCreateGame.SetTitle("Select your country's flag");

                uijoinOrCreateGame.battleLocatListContentObj.SetActive(false);

                //设置对战方式
                GameBattleType tempBattleType = BattleMgr.Ins.gameBattleType;
                string tempOnlineBattleLocation = "";
                switch (tempBattleType)
                {
                    case GameBattleType.Online:
                        {
                            //判断同步对战场地是否进行了选择
                            if (!string.IsNullOrEmpty(BattleMgr.Ins.syncOnlineBattleLocation))
                            {
                                tempOnlineBattleLocation = BattleMgr.Ins.syncOnlineBattleLocation;
                                // When another location is already synchronized, the player only
                                // gets a notice and is not stopped; the lines below still join
                                // them at the synchronized location instead of this button's.
                                if (!battleLocation.Equals(tempOnlineBattleLocation))
                                {
                                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { $"The battle game has already started, and the battle location is <color=cyan>{tempOnlineBattleLocation}</color>. You can't choose any other battle location", 10f });
                                }

                                // The room data and the battle result data are both given the same
                                // location, so the two agree.
                                GameData.currRoomData.battleLocation = tempOnlineBattleLocation;
                                GameData.currRoomData.battleResultData.battleLocation = tempOnlineBattleLocation;
                            }
                            else
                            {
                                // An empty synchronized location means this client chooses first;
                                // the choice is stored locally here and sent later through
                                // CmdSetBattleLocation.
                                GameData.currRoomData.battleLocation = battleLocation;
                                GameData.currRoomData.battleResultData.battleLocation = battleLocation;
                            }
                            break;
                        }
                    case GameBattleType.Offline:
                        {
                            // Offline, the location is handed to BattleMgr, and
                            // GameData.currRoomData.battleLocation is not written in this branch.
                            BattleMgr.Ins.SetBattleLocation(battleLocation);
                            break;
                        }
                }

                // An empty flag stops the battle start, and the flag list is opened instead, so
                // the player must pick a flag before entering.
                string tempCountryName = LocalData.currPlayerNationalFlagPre;
                if (!string.IsNullOrEmpty(tempCountryName))
                {
                    GameData.currRoomData.countryName = tempCountryName;

                    Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
                    // With a flag chosen but no local player, neither the battle start nor the
                    // flag list happens; only the button is disabled.
                    if (localPlayerTrans != null)
                    {
                        var localPlayerScript = localPlayerTrans.GetComponent<MirrorPlayer>();
                        var playerInputCtrl = localPlayerTrans.GetComponent<PlayerGameController>();
                        var playerVehicleCtrl = localPlayerTrans.GetComponent<PlayerVehicleController>();

                        switch (tempBattleType)
                        {
                            case GameBattleType.Online:
                                {
                                    UIMgr.Ins.Close(UIType.UIMain);
                                    UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);

                                    BattleMgr.Ins.AddOnlineBattlePlayer();

                                    // tempOnlineBattleLocation is still empty only when no
                                    // synchronized location existed, so only then does this client
                                    // send its own choice; an existing synchronized location is
                                    // not sent again.
                                    if (string.IsNullOrEmpty(tempOnlineBattleLocation))
                                    {
                                        BattleMgr.Ins.CmdSetBattleLocation(GameData.currRoomData.battleLocation);
                                    }

                                    // The teleport reads the room data, which at this point holds
                                    // either the synchronized location or this button's.
                                    BattleMgr.Ins.BattleLocationTeleport(GameData.currRoomData.battleLocation);
                                    break;
                                }
                            case GameBattleType.Offline:
                                {
                                    UIMgr.Ins.Close(UIType.UIMain);

                                    BattleMgr.Ins.AddOfflineBattlePlayer();

                                    // The vehicle named by
                                    // PlayerVehicleController.currAirplaneName is switched in
                                    // before the play UI opens.
                                    localPlayerScript.SwitchToDriveWarjet(playerVehicleCtrl.currAirplaneName);

                                    UIMgr.Ins.Open2DUI(UIType.UIPlayGame, null);
                                    UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    uijoinOrCreateGame.nationFlagListContentObj.SetActive(true);
                }
            }

            // A disabled Button component ignores further clicks, so the handler runs at most once
            // per showing until OnEnable re-enables it.
            btnSelectBattleLocation.enabled = false;
        });
    }

    void OnEnable()
    {
        btnSelectBattleLocation.enabled = true;
    }
}
