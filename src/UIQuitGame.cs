/*
 * Confirms leaving the current mini-game; on confirmation it returns to the main UI and tears down
 * the battle. In an online battle it resets name colours and missile locks on every listed player.
 * It then sends the camp and battle player-count decrements and removes this player's battle
 * records through BattleMgr commands. An offline battle is simply stopped. Open must receive the
 * game's name as args[0].
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UIQuitGame : UIBase
{
    public Text txtContent;
    public Button btnQuitGame;
    public Button btnCancel;

    public override void Open(params object[] args)
    {
        base.Open(args);
        string gameName = args[0].ToString();
        // The name sits inside a rich-text colour tag, so it shows coloured only if the Text
        // component has rich text enabled.
        txtContent.text = "Are you sure you want to stop <color=cyan>" + gameName + "</color> game?";
    }

    protected override void Awake()
    {
        base.Awake();

        btnQuitGame.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            UIMgr.Ins.Open2DUI(UIType.UIMain);
            UIMgr.Ins.Close(UIType.UIPlayGame);
            // Re-enables the follow script on the main camera; this expects Camera.main to exist
            // and to carry CamFollowPlayer.
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;


            var localPlayer = PlayerRolesMaster.Ins.localPlayer;
            // Without a local player the battle teardown is skipped, but the panel still closes.
            if (localPlayer != null)
            {
                switch (BattleMgr.Ins.gameBattleType)
                {
                    case GameBattleType.Online:
                        if (BattleMgr.Ins.ourSidePlayersList.Count > 0)
                        {
                            for (int i = 0; i < BattleMgr.Ins.ourSidePlayersList.Count; i++)
                            {
                                // Null entries in the player lists are skipped.
                                if (BattleMgr.Ins.ourSidePlayersList[i] != null)
                                {
                                    var playerGameController = BattleMgr.Ins.ourSidePlayersList[i].GetComponent<PlayerGameController>();
                                    playerGameController.SetPlayerNameAndHpColor(Color.cyan);
                                    playerGameController.GetComponent<WarjetController>().CmdSetMissileLockedPlayer(null);
                                }
                            }
                        }
                        if (BattleMgr.Ins.enemyPlayersList.Count > 0)
                        {
                            for (int i = 0; i < BattleMgr.Ins.enemyPlayersList.Count; i++)
                            {
                                if (BattleMgr.Ins.enemyPlayersList[i] != null)
                                {
                                    var playerGameController = BattleMgr.Ins.enemyPlayersList[i].GetComponent<PlayerGameController>();
                                    playerGameController.SetPlayerNameAndHpColor(Color.cyan);
                                    var warjetController = playerGameController.GetComponent<WarjetController>();
                                    warjetController.CmdSetMissileLockedPlayer(null);
                                    // Enemies also get their local isLocked flag cleared, which is
                                    // not done for players on our side.
                                    warjetController.isLocked = false;
                                }
                            }
                        }
                        var localPlayerGameController = localPlayer.GetComponent<PlayerGameController>();
                        var mirrorPlayer = localPlayer.GetComponent<MirrorPlayer>();
                        // The camp name is read before CmdSetCampName("") clears it, so the
                        // matching camp count is decremented; names other than "Camp1" and "Camp2"
                        // decrement neither count.
                        string campName = localPlayerGameController.campName;
                        if (!string.IsNullOrEmpty(campName))
                        {
                            switch (campName)
                            {
                                case "Camp1":
                                    BattleMgr.Ins.CmdReduceCampOnePlayersCount();
                                    break;
                                case "Camp2":
                                    BattleMgr.Ins.CmdReduceCampTwoPlayersCount();
                                    break;
                                default:
                                    break;
                            }
                        }
                        localPlayerGameController.CmdRemoveOnlineBattlePlayerName_Camp();
                        localPlayerGameController.CmdSetCampName("");
                        BattleMgr.Ins.StopOnlineBattle();
                        string serverUserId = mirrorPlayer.serverUserId;
                        BattleMgr.Ins.CmdRemoveOnlineBattlePlayerDatasDict(serverUserId);
                        // The count is checked before CmdReduceBattlePlayersCount is sent, so the
                        // reset runs when the synced count is 1 or less at that moment.
                        if (BattleMgr.Ins.syncBattlePlayersCount <= 1)
                        {
                            BattleMgr.Ins.CmdResetBattleData();
                        }
                        BattleMgr.Ins.CmdReduceBattlePlayersCount();
                        break;
                    case GameBattleType.Offline:
                        BattleMgr.Ins.StopOfflineBattle();
                        break;
                    default:
                        break;
                }
            }

            // Runs for both battle types and also when there is no local player.
            Close();
        });
        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }
}
