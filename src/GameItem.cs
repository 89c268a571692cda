/*
 * A button for one battle game in the join-or-create-game menu. Awake shows the game name and
 * registers a click handler. On click, the handler points the scroll view at the location list,
 * records the game name, hides the game list and turns the player away if the room is full.
 * Online, with no location synchronized yet, it opens the location list, and BattleLocationItem
 * carries on from there. Online with a synchronized location, or offline, it starts the battle at
 * once if a national flag is chosen, and opens the flag list if not. Offline without a local
 * player, it restores the game list instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using MS;
using DG.Tweening;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;

public class GameItem : MonoBehaviour
{
    /// <summary>
    /// 选择对战游戏的按钮
    /// </summary>
    public Button btnSelectGame;
    /// <summary>
    /// 对战游戏名称的文本
    /// </summary>
    public Text textGameName;
    /// <summary>
    /// 游戏名称
    /// </summary>
    public string gameName;

    void Awake()
    {
        textGameName.text = gameName;

        //给按钮点击事件添加监听
        btnSelectGame.onClick.AddListener(async () =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            var uijoinOrCreateGame = UIMgr.Ins.GetUI<UIJoinOrCreateGame>();
            if (uijoinOrCreateGame != null)
            {
                // The scroll content is switched to the location list before the path is known, so
                // it stays there even when the flow goes to the flag list or straight into battle.
                uijoinOrCreateGame.scrollRect.content = uijoinOrCreateGame.battleLocatListContentObj.GetComponent<RectTransform>();

                uijoinOrCreateGame.SetTitle("Select battle location");

                // The game name is recorded before the capacity check, so it stays in the room
                // data even when the room turns out to be full.
                GameData.currRoomData.gameName = gameName;
                GameData.currRoomData.battleResultData.gameName = gameName;

                uijoinOrCreateGame.gameListContentObj.SetActive(false);

                // The check uses >=, so with a limit of 4 and 4 synchronized players the join is
                // refused. The menu closes, and the button stays disabled until the item is
                // enabled again.
                if (BattleMgr.Ins.syncBattlePlayersCount >= GameData.maxBattlePlayersCount)
                {
                    UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The current player limit for the battle room has been reached. Please try again later." });
                    UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);

                    btnSelectGame.enabled = false;
                    return;
                }

                //设置对战方式
                GameBattleType tempBattleType = BattleMgr.Ins.gameBattleType;
                string tempOnlineBattleLocation = "";
                string tempCountryName = "";

                switch (tempBattleType)
                {
                    case GameBattleType.Online:
                        {
                            //判断同步对战场地是否进行了选择
                            if (string.IsNullOrEmpty(BattleMgr.Ins.syncOnlineBattleLocation))
                            {
                                // The location list becomes visible, and the next click is handled
                                // by a BattleLocationItem.
                                uijoinOrCreateGame.battleLocatListContentObj.SetActive(true);
                            }
                            else
                            {
                                tempCountryName = LocalData.currPlayerNationalFlagPre;
                                if (!string.IsNullOrEmpty(tempCountryName))
                                {
                                    GameData.currRoomData.countryName = tempCountryName;

                                    UIMgr.Ins.Close(UIType.UIMain);
                                    UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);

                                    // A location is already synchronized, so unlike the path in
                                    // BattleLocationItem, nothing is sent to the server; the
                                    // player is only moved there.
                                    BattleMgr.Ins.AddOnlineBattlePlayer();

                                    tempOnlineBattleLocation = BattleMgr.Ins.syncOnlineBattleLocation;

                                    GameData.currRoomData.battleLocation = tempOnlineBattleLocation;
                                    GameData.currRoomData.battleResultData.battleLocation = tempOnlineBattleLocation;

                                    BattleMgr.Ins.BattleLocationTeleport(tempOnlineBattleLocation);
                                }
                                else
                                {
                                    uijoinOrCreateGame.nationFlagListContentObj.SetActive(true);
                                }
                            }

                            break;
                        }
                    case GameBattleType.Offline:
                        {
                            // The offline path never shows the location list; the battle starts
                            // without a location chosen in this handler.
                            tempCountryName = LocalData.currPlayerNationalFlagPre;
                            if (!string.IsNullOrEmpty(tempCountryName))
                            {
                                GameData.currRoomData.countryName = tempCountryName;

                                Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
                                // With a flag chosen but no local player, nothing starts and the
                                // game list is shown again.
                                if (localPlayerTrans == null)
                                {
                                    uijoinOrCreateGame.scrollRect.content = uijoinOrCreateGame.gameListContentObj.GetComponent<RectTransform>();
                                    uijoinOrCreateGame.gameListContentObj.SetActive(true);
                                    uijoinOrCreateGame.SetTitle("Select the game you want to play");
                                    // The button is re-enabled and the handler returns before the
                                    // final disable, so the game can be picked again.
                                    btnSelectGame.enabled = true;
                                    return;
                                }
                                else
                                {
                                    var localPlayerScript = localPlayerTrans.GetComponent<MirrorPlayer>();
                                    var playerInputCtrl = localPlayerTrans.GetComponent<PlayerGameController>();
                                    var playerVehicleCtrl = localPlayerTrans.GetComponent<PlayerVehicleController>();

                                    UIMgr.Ins.Close(UIType.UIMain);

                                    BattleMgr.Ins.AddOfflineBattlePlayer();

                                    // As in BattleLocationItem, the vehicle is switched in before
                                    // UIPlayGame opens and the menu closes.
                                    localPlayerScript.SwitchToDriveWarjet(playerVehicleCtrl.currAirplaneName);

                                    UIMgr.Ins.Open2DUI(UIType.UIPlayGame, null);
                                    UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);
                                }
                            }
                            else
                            {
                                // The location list stays hidden; only the flag list is shown.
                                uijoinOrCreateGame.nationFlagListContentObj.SetActive(true);
                            }
                            break;
                        }
                }
            }

            // Every path reaches this line except the two early returns: the full room, which
            // disables the button itself, and the missing local player, which keeps the button
            // enabled.
            btnSelectGame.enabled = false;
        });
    }

    void OnEnable()
    {
        btnSelectGame.enabled = true;
    }
}
