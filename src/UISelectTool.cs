/*
 * Single-button tool popup: the key count shown on the main UI decides what a click does. With
 * zero keys it shows a tip and turns the server treasure trigger back on. Otherwise it opens the
 * box from NetData.tipTreasureBoxData, locks player control both in LocalData and through the
 * player's Mirror commands, selects the key tool and raises a raycast mask. The popup closes in
 * both cases.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MS;

public class UISelectTool : UIBase
{
    public Button btnKey;

    protected override void Awake()
    {
        base.Awake();

        btnKey.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // The count is parsed from the label text, so the label must hold a plain integer.
            if (int.Parse(SingletonMono<UIMgr>.Ins.GetUI<UIMain>().txtKeysNum.text.ToString()) == 0)
            {

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,
                    "You currently do not have a key. Please obtain the key before opening it.");
                TreasureMgr.Ins.SetServerTreasTrigger(true);
            }
            else
            {
                TreasureMgr.Ins.OpenTreasureBoxByTip(NetData.tipTreasureBoxData.data);

                PlayerRolesMaster.Ins.SetPlayerRunSkin(false);
                TreasureMgr.Ins.SetServerTreasTrigger(false);
                LocalData.isCanCtrlUser = false;
                LocalData.isOtherInterac = true;

                Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
                if (localPlayerTrans != null
                    && localPlayerTrans.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer localPlayer = localPlayerTrans.GetComponent<MirrorPlayer>();
                    localPlayer.CmdSetOtherInteracBool(true);
                    localPlayer.CmdSetCanCtrlUserBool(false);
                }

                TreasureMgr.Ins.SelectTool(EnumTreasType.Key.ToString());
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRaycastMask, null);
            }
            Close();
        });
    }
}
