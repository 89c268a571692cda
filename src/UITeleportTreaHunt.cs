/*
 * Offers to teleport the player to the address of a detected treasure box. FocusIn reads that
 * address from NetData and builds the message. If an address was found, Teleport clears the quest
 * flags, removes the key and raises a geocode search event with the address. Cancel returns the
 * key and the camera to the player.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UITeleportTreaHunt : UIBase
{
    public Text txtContent;
    public Button btnTeleport;
    public Button btnCancel;
    private string treasNameAddress;
    public override void FocusIn()
    {
        base.FocusIn();
        // Reset on each focus, so empty address data leaves Teleport doing nothing but closing
        // rather than reusing an earlier box's address.
        treasNameAddress = "";
        if (!string.IsNullOrEmpty(NetData.tipTreasureBoxData.data.address))
        {
            treasNameAddress = NetData.tipTreasureBoxData.data.address;
            NetData.currNetAddress = treasNameAddress;
        }
        txtContent.text = "Congratulations! A treasure box is detected in “<color=cyan>" + treasNameAddress + "</color>”.  Click Teleport to go there. The treasure box is near that location.  Hurry up, go get it before someone else finds it.";
    }

    protected override void Awake()
    {
        base.Awake();

        btnTeleport.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
            if (!string.IsNullOrEmpty(treasNameAddress))
            {
                LocalData.isStartAnswerQuest = false;
                LocalData.isStartGroundTreasHunt = true;
                LocalData.isLookForNPC_WiseMan = false;
                TreasureMgr.Ins.DestroyKey();
                UIMgr.Ins.Close(UIType.UIDirectTip);
                // The address travels as the event argument, and the handler of
                // BtnInputSearchGeocode performs the actual move.
                EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, treasNameAddress);
            }
            UIMgr.Ins.Close(UIType.UIRaycastMask);
            Close();
        });
        btnCancel.onClick.AddListener(() =>
        {
            PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
            AudioMgr.Ins.PlayClickAudio("Close");
            TreasureMgr.Ins.KeyMoveToPlayer();
            LocalData.isStartAnswerQuest = false;
            TreasureMgr.Ins.CamReFollowPlayer();
            UIMgr.Ins.Close(UIType.UIRaycastMask);
            Close();
        });
    }
}
