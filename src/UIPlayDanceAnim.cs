/*
 * Dance list panel: toggles under danceListContentObj pick dances, and FocusIn clears every
 * selection. OnDisable resets the local and networked interaction flags and calls PlayDanceAnim
 * with lastDanceAnimName before clearing that name.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIPlayDanceAnim : UIBase
{
    public Button btnClose;
    public GameObject danceListContentObj;
    [HideInInspector]
    public ToggleGroup toggleGroup;
    private Toggle[] danceAnimToggles;
    public string lastDanceAnimName;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() => {
            AudioMgr.Ins.PlayClickAudio("Close", false);

            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().isOpenPlayDanceAnimWin = true;
            }

            Close();
        });

        toggleGroup = danceListContentObj.GetComponent<ToggleGroup>();
        // The toggles are cached once here, so ActiveDanceToggleByIndex does not reach items added
        // to the list later, while FocusIn queries the children afresh.
        danceAnimToggles = danceListContentObj.GetComponentsInChildren<Toggle>();
    }

    public override void FocusIn()
    {
        base.FocusIn();
        // Switch-off must be allowed first, otherwise the ToggleGroup would keep one toggle on.
        toggleGroup.allowSwitchOff = true;
        Toggle[] toggles = danceListContentObj.transform.GetComponentsInChildren<Toggle>();
        if(toggles.Length != 0)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                {
                    toggles[i].isOn = false;
                }
            }
        }
    }

    public void ActiveDanceToggleByIndex(int index)
    {
        // Only turns on the toggle at index and leaves the others untouched here; an out-of-range
        // index does nothing.
        if(danceAnimToggles.Length != 0)
        {
            for (int i = 0; i < danceAnimToggles.Length; i++)
            {
                if (i == index)
                {
                    danceAnimToggles[i].isOn = true;
                    break;
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Local flags are reset first. The matching Cmd calls reset the same state on the
        // networked player, and only when it has a MirrorPlayer.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;

        Transform playerTf = PlayerRolesMaster.Ins.localPlayer;
        if (playerTf != null && playerTf.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer mirrorPlayer = playerTf.GetComponent<MirrorPlayer>();
            mirrorPlayer.CmdSetOtherInteracBool(false);
            mirrorPlayer.CmdSetCanCtrlUserBool(true);
            mirrorPlayer.CmdSetPlayDanceAnimBool(false);
        }

        // Stops the last dance on the local player, when there is one.
        if (playerTf != null)
            playerTf.GetComponent<NetPlayerControl>().PlayDanceAnim(lastDanceAnimName, "");
        lastDanceAnimName = "";
        LocalData.isPlayDanceAnim = false;
    }
}
