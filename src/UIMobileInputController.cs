/*
 * Chooses which mobile touch controls are visible for the player's current mode and handles the
 * jump button. OnEnable picks "Run" in the EditorSpace scene and "Fly" in the PlayerMaps scenes,
 * then turns the joystick on. The jump handler wired in Awake first ends a running dance in the
 * player map scenes, resetting the animator bool, the LocalData flags and the matching network
 * commands, then jumps through NetPlayerControl. In EditorSpace it jumps through
 * LocalPlayerControl. SetBtnObjActiveByMode is public; every named case except the empty one sets
 * all six control objects, so the result does not depend on the previous mode.
 */
using UnityEngine;
using UnityEngine.UI;

using MS;

/// <summary>
/// UGC的摇杆控制
/// </summary>
public class UIMobileInputController : UIBase
{
    /// <summary>
    /// Movement joystick, visible in every mode except Car while the vehicle is in its run state.
    /// </summary>
    public GameObject eTCJoystickObj;
    public GameObject droneInputObj;
    public FlyVehicleFunction flyVehicleFunction;
    public GameObject mobileBtnPlayerJumpObj;
    /// <summary>
    /// Button on mobileBtnPlayerJumpObj, cached in Awake; the empty mode name hides the jump button
    /// through it.
    /// </summary>
    private Button btnMobilePlayerJump;
    public GameObject shootBtnsObj;//UGC小游戏 战斗机 上的射击按钮
    public GameObject speedCtrlObj;//UGC小游戏 战斗机 的速度调整按钮
    /// <summary>
    /// Shown only in Helicopter mode.
    /// </summary>
    public GameObject switchViewBtnObj;
    /// <summary>
    /// Shown only in Car mode while isRunState is true, in place of the joystick.
    /// </summary>
    public GameObject carRunFunctionObj;

    protected override void OnEnable()
    {
        base.OnEnable();
        string sceneName = SceneMgr.Ins.GetCurrSceneName();
        // The scene checks are separate; any other scene leaves the controls as they were, apart
        // from the joystick below.
        if (sceneName == "EditorSpace")
        {
            SetBtnObjActiveByMode("Run");
        }
        if(sceneName== "PlayerMaps" || sceneName == "PlayerMapsMapBox")
        {
            SetBtnObjActiveByMode("Fly");
        }
        // The joystick is turned on after the mode call because SetBtnObjActiveByMode returns
        // early when there is no local player yet.
        eTCJoystickObj.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();

        btnMobilePlayerJump = mobileBtnPlayerJumpObj.GetComponent<Button>();
        btnMobilePlayerJump.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
            // Without a local player the click only plays the sound.
            if (localPlayer == null)
            {
                return;
            }         
            string sceneName = SceneMgr.Ins.GetCurrSceneName();
            if (sceneName == "PlayerMaps" || sceneName == "PlayerMapsMapBox")
            {
                // A jump while dancing first cancels the dance, and then the jump below still runs
                // in the same click.
                if (localPlayer.GetComponent<MirrorPlayer>().isPlayDanceAnim)
                {
                    // If the dance panel or its last animation name is missing, the animator reset
                    // is skipped but the flags below are still cleared.
                    if (UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null && UIMgr.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName != null)
                    {
                        string lastDanceAnimName = UIMgr.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName;
                        if (!string.IsNullOrEmpty(lastDanceAnimName))
                        {
                            localPlayer.GetComponent<Mirror.NetworkAnimator>().animator.SetBool(lastDanceAnimName, false);
                        }
                    }
                    // The same three values are set locally and sent by command, so the local
                    // flags and the networked player state agree.
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isPlayDanceAnim = false;
                    if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
                    {
                        MirrorPlayer playerScript = localPlayer.GetComponent<MirrorPlayer>();
                        playerScript.CmdSetOtherInteracBool(false);
                        playerScript.CmdSetCanCtrlUserBool(true);
                        playerScript.CmdSetPlayDanceAnimBool(false);
                    }
                }
                localPlayer.GetComponent<NetPlayerControl>().PlayerJump();
            }
            
            // The scene names are exclusive, so a click makes at most one jump call.
            if (sceneName == "EditorSpace")
            {
                localPlayer.GetComponent<LocalPlayerControl>().PlayerJump();
            }
        });
    }

    protected override void Update()
    {
        base.Update();
    }


    #region public

    /// <summary>
    /// Sets the visibility of the control objects for a mode name. Each SetActive call is guarded
    /// by the current state, so it only changes objects that differ, and the end state matches
    /// setting them directly. With no local player it returns without changes, and a name that
    /// matches no case also changes nothing.
    /// </summary>
    public void SetBtnObjActiveByMode(string modeName)
    {
        Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayer == null)
        {
            return;
        }
        // Only the Car case reads this, to choose between the joystick and the car run controls.
        PlayerVehicleController playerVehicleController = localPlayer.GetComponent<PlayerVehicleController>();
        switch (modeName)
        {
            // Run is the only mode that shows the jump button.
            case "Run":

                if (!mobileBtnPlayerJumpObj.activeSelf)
                {
                    mobileBtnPlayerJumpObj.SetActive(true);
                }
                if (carRunFunctionObj.activeSelf)
                {
                    carRunFunctionObj.SetActive(false);
                }
                if (shootBtnsObj.activeSelf)
                {
                    shootBtnsObj.SetActive(false);
                }
                if (speedCtrlObj.activeSelf)
                {
                    speedCtrlObj.SetActive(false);
                }
                if (switchViewBtnObj.activeSelf)
                {
                    switchViewBtnObj.SetActive(false);
                }
                if (!eTCJoystickObj.activeSelf)
                {
                    eTCJoystickObj.SetActive(true);
                }
                break;
            // Fly and Dragon leave only the joystick visible.
            case "Fly":
                if (mobileBtnPlayerJumpObj.activeSelf)
                {
                    mobileBtnPlayerJumpObj.SetActive(false);
                }
                if (carRunFunctionObj.activeSelf)
                {
                    carRunFunctionObj.SetActive(false);
                }
                if (shootBtnsObj.activeSelf)
                {
                    shootBtnsObj.SetActive(false);
                }
                if (speedCtrlObj.activeSelf)
                {
                    speedCtrlObj.SetActive(false);
                }
                if (switchViewBtnObj.activeSelf)
                {
                    switchViewBtnObj.SetActive(false);
                }
                if (!eTCJoystickObj.activeSelf)
                {
                    eTCJoystickObj.SetActive(true);
                }

                break;
            case "Dragon":
                if (mobileBtnPlayerJumpObj.activeSelf)
                {
                    mobileBtnPlayerJumpObj.SetActive(false);
                }
                if (carRunFunctionObj.activeSelf)
                {
                    carRunFunctionObj.SetActive(false);
                }
                if (shootBtnsObj.activeSelf)
                {
                    shootBtnsObj.SetActive(false);
                }
                if (speedCtrlObj.activeSelf)
                {
                    speedCtrlObj.SetActive(false);
                }
                if (switchViewBtnObj.activeSelf)
                {
                    switchViewBtnObj.SetActive(false);
                }
                if (!eTCJoystickObj.activeSelf)
                {
                    eTCJoystickObj.SetActive(true);
                }
                break;

            // Car hides the jump, shoot, speed and view buttons, then shows exactly one of the
            // joystick and the car run controls; isRunState true hides the joystick and shows
            // carRunFunctionObj.
            case "Car":
                if (mobileBtnPlayerJumpObj.activeSelf)
                {
                    mobileBtnPlayerJumpObj.SetActive(false);
                }
                if (shootBtnsObj.activeSelf)
                {
                    shootBtnsObj.SetActive(false);
                }
                if (speedCtrlObj.activeSelf)
                {
                    speedCtrlObj.SetActive(false);
                }
                if (switchViewBtnObj.activeSelf)
                {
                    switchViewBtnObj.SetActive(false);
                }
                if (playerVehicleController.isRunState)
                {
                    if (eTCJoystickObj.activeSelf)
                    {
                        eTCJoystickObj.SetActive(false);
                    }
                    if (!carRunFunctionObj.activeSelf)
                    {
                        carRunFunctionObj.SetActive(true);
                    }
                }
                else
                {
                    if (!eTCJoystickObj.activeSelf)
                    {
                        eTCJoystickObj.SetActive(true);
                    }
                    if (carRunFunctionObj.activeSelf)
                    {
                        carRunFunctionObj.SetActive(false);
                    }
                }
                break;
            // Warjet adds the shoot and speed controls to the joystick.
            case "Warjet":
                if (mobileBtnPlayerJumpObj.activeSelf)
                {
                    mobileBtnPlayerJumpObj.SetActive(false);
                }
                if (carRunFunctionObj.activeSelf)
                {
                    carRunFunctionObj.SetActive(false);
                }
                if (!shootBtnsObj.activeSelf)
                {
                    shootBtnsObj.SetActive(true);
                }
                if (!speedCtrlObj.activeSelf)
                {
                    speedCtrlObj.SetActive(true);
                }
                if (switchViewBtnObj.activeSelf)
                {
                    switchViewBtnObj.SetActive(false);
                }
                if (!eTCJoystickObj.activeSelf)
                {
                    eTCJoystickObj.SetActive(true);
                }

                break;
            // Helicopter adds the speed and view-switch controls to the joystick but no shoot
            // buttons.
            case "Helicopter":
                if (mobileBtnPlayerJumpObj.activeSelf)
                {
                    mobileBtnPlayerJumpObj.SetActive(false);
                }
                if (carRunFunctionObj.activeSelf)
                {
                    carRunFunctionObj.SetActive(false);
                }
                if (shootBtnsObj.activeSelf)
                {
                    shootBtnsObj.SetActive(false);
                }
                if (!speedCtrlObj.activeSelf)
                {
                    speedCtrlObj.SetActive(true);
                }
                if (!switchViewBtnObj.activeSelf)
                {
                    switchViewBtnObj.SetActive(true);
                }
                if (!eTCJoystickObj.activeSelf)
                {
                    eTCJoystickObj.SetActive(true);
                }
                break;
            // The empty name hides only the jump button and leaves every other control as it was.
            case "":
                btnMobilePlayerJump.gameObject.SetActive(false);
                break;
        }
    }

    #endregion
}
