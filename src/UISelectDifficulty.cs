/*
 * Two buttons set the game difficulty and whether fly mode is allowed. Normal stores 1 and allows
 * flying, while hard stores 2 and forbids it. Either button then starts treasure-box creation and
 * closes the panel.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISelectDifficulty : UIBase
{
    public Button btnNormal;
    public Button btnHard;

    protected override void Awake()
    {
        base.Awake();
        btnNormal.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            NetData.gameDifficValue = 1;
            LocalData.isAllowUseFlyMode = true;
          
            PlayerMapsMgr.Ins.StartCreateTreasBox();
            Close();
        });

        btnHard.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            NetData.gameDifficValue = 2;
            LocalData.isAllowUseFlyMode = false;
            // Because hard mode forbids flying, a local player already flying is switched to
            // walking before the boxes are created.
            if(PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                //修改奔跑模式的参数
                MathCalc.IsFlyMode = false;
                //切换到奔跑的模式
                PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().SwitchToWalkMode();
            }
            PlayerMapsMgr.Ins.StartCreateTreasBox();
            Close();
        });
    }
}
