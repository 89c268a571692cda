/*
 * Lets the local player pick a camp from a set of toggles and then commit it. The camp is read
 * from a toggle's object name as the text after its first underscore, so a name such as "Camp_Red"
 * gives "Red". The camp is read when the panel opens and again whenever a toggle turns on. Confirm
 * sends the stored camp through the local player's commands, then swaps the main UI for the play
 * UI.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISelectCamp : UIBase
{
    public Toggle[] toggsSelectCamp;
    public Button btnConfirm;
    public string currCamp;


    public override void Open(params object[] args)
    {
        base.Open(args);

        // Clearing first means the camp stays empty if no toggle is on; only the first toggle that
        // is on is used.
        currCamp = "";
        if(toggsSelectCamp.Length > 0)
        {
            for(int i = 0; i < toggsSelectCamp.Length; i++)
            {
                if (toggsSelectCamp[i].isOn)
                {
                    currCamp = toggsSelectCamp[i].name.Split('_')[1];
                    return;
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (toggsSelectCamp.Length > 0)
        {
            for(int i = 0; i < toggsSelectCamp.Length; i++)
            {
                // A copy of i so each listener reads its own toggle rather than the loop's final
                // index.
                int temp = i;
                toggsSelectCamp[i].onValueChanged.AddListener((bool idOn) =>
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);

                   // Turning a toggle off leaves currCamp unchanged.
                   if(idOn)
                    {
                        currCamp = toggsSelectCamp[temp].name.Split('_')[1];
                    }
                });
            }
        }

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
            // Without a local player nothing is sent and the panel just closes.
            if (localPlayerTrans != null)
            {
                PlayerGameController playerGameController = localPlayerTrans.GetComponent<PlayerGameController>();
                playerGameController.CmdSetCampName(currCamp);
                //如果有复选框，当前玩家只能选阵营，不能选择玩家名字
                string newPlayerName = playerGameController.playerName + "_" + currCamp;
                playerGameController.CmdSetOnlineBattlePlayerName_Camp(newPlayerName);
                playerGameController.CmdCreateBattlePlayerItem();
                playerGameController.CmdCreatePlayerMapWarjet();

                UIMgr.Ins.Open2DUI(UIType.UIPlayGame, null);
                UIMgr.Ins.Close(UIType.UIMain);

                BattleMgr.Ins.CmdAddBattlePlayersCount();
            }
           
            Close();
        });
    }
}
