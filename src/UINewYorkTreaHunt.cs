/*
 * Yes or no prompt for the New York treasure hunt; both buttons act only while TreasureMgr has a
 * key object. Yes starts the hunt: hunt flags set, key moved to the player, old man trigger off,
 * camera back on the player, difficulty 2, fly allowed, treasure boxes created, and the raycast
 * mask and this dialog closed. No asks TreasureMgr for treasure info and finishes in
 * TipTreaCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UINewYorkTreaHunt : UIBase
{
    public Button btnYes;
    public Button btnNo;

    protected override void Awake()
    {
        base.Awake();


        btnYes.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            PlayerRolesMaster.Ins.SetPlayerRunSkin(true);

            // With no key object the click only sets the run skin and the dialog stays open.
            if (TreasureMgr.Ins.keyObj != null)
            {
                LocalData.isStartGroundTreasHunt = true;
                LocalData.isCompleteAnswerQuest = false;
                LocalData.isStartAnswerQuest = false;

                TreasureMgr.Ins.KeyMoveToPlayer();
                TreasureMgr.Ins.SetNPC_OldManTrigger(false);
                TreasureMgr.Ins.CamReFollowPlayer();

                NetData.gameDifficValue = 2;
                LocalData.isAllowUseFlyMode = true;
                PlayerMapsMgr.Ins.StartCreateTreasBox();


                SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
                Close();
            }
        });

        btnNo.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");


            if (TreasureMgr.Ins.keyObj != null)
            {
                // The dialog stays open until TipTreaCallBack runs and closes it.
                TreasureMgr.Ins.GetTreasureInfo(TipTreaCallBack);
            }
        });

    }


    void TipTreaCallBack()
    {
        // With treasure data, the key is loaded, the quest is marked complete and the mask and
        // teleport panels open; without it, all three hunt flags are reset, the camera returns to
        // the player and a tip explains the empty address.
        if (!NetData.isNullTreasData)
        {
            TreasureMgr.Ins.LoadKey();

            LocalData.isCompleteAnswerQuest = true;
            LocalData.isStartAnswerQuest = false;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRaycastMask);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITeleportTreaHunt);
        }
        else
        {
            LocalData.isStartGroundTreasHunt = false;
            LocalData.isCompleteAnswerQuest = false;
            LocalData.isStartAnswerQuest = false;
            TreasureMgr.Ins.CamReFollowPlayer();

            PlayerRolesMaster.Ins.SetPlayerRunSkin(true);

            SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The treasure chest address is empty. Please try again.");
        }

        Close();
    }
}
