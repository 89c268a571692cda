/*
 * Lets the player choose flying before treasure boxes are created. No-fly sets difficulty 2,
 * forbids flying and switches the local player to walking when its state string is "Fly"; fly sets
 * difficulty 1 and allows it. Both then start treasure box creation and close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UINoUseFlyMode : UIBase
{
    public Button btnNoFly;
    public Button btnFly;


    protected override void Awake()
    {
        base.Awake();


        btnNoFly.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            NetData.gameDifficValue = 2;
            LocalData.isAllowUseFlyMode = false;


            var tempState = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().currPlayerState;

            if (tempState == "Fly")
            {
                MathCalc.IsFlyMode = false;
                PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().SwitchToWalkMode();
            }

            PlayerMapsMgr.Ins.StartCreateTreasBox();

            Close();
        });

        btnFly.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            NetData.gameDifficValue = 1;
            LocalData.isAllowUseFlyMode = true;

            PlayerMapsMgr.Ins.StartCreateTreasBox();

            Close();
        });

    }
}
