/*
 * Drives the vehicle HUD for the local player: each frame it shows the car's speed, and the 1 and
 * 2 keys or two buttons ask the player's vehicle controller to switch to run or hover state. The M
 * key or a button toggles the car's audio. The player transform is taken from the roles master in
 * OnEnable or Update, and the car controller is read from the player in a later Update; until both
 * exist, Update returns early and the speed reads 0. isOpenCarSound is shared by the button, the M
 * key and UpdateSwitchSoundUI, which reapplies the current setting to a given car after a short
 * delay.
 */
using DG.Tweening;
using MS;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//当前控制车辆状态UI界面
public class UICarController : UIBase
{
    /// <summary>
    /// Shared sound state: true means car audio is on. The button and M-key handlers flip it, and
    /// UpdateSwitchSoundUI only reads it.
    /// </summary>
    public bool isOpenCarSound = true;
    public Text txtSpeed;
    public Button btnGround;
    public Button btnHover;
    public Button btnSwitchView;
    public Button btnSwitchSound;
    public Text txtSwitchSound;

    /// <summary>
    /// Local player's transform, null until the roles master has one; the ground and hover button
    /// handlers return early while it is null.
    /// </summary>
    Transform player;
    /// <summary>
    /// Car controller on the local player, fetched in Update once player is known; while null, the
    /// sound button does nothing and the speed shows 0.
    /// </summary>
    RCCP_CarController rCCP_CarController;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Only fetches the player here; if it is still null, Update keeps retrying every frame.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }
    }

    /// <summary>
    /// Applies the current isOpenCarSound value to the given car without changing the flag, using
    /// the parameter rather than the cached field.
    /// </summary>
    public async void UpdateSwitchSoundUI(RCCP_CarController rCCP_CarController)
    {
        // Because the method is async void, the caller regains control at this await and cannot
        // wait for or observe the rest.
        await Task.Delay(100);
        RCCP_Audio rCCP_Audio = rCCP_CarController.Audio;

        if (isOpenCarSound)
        {
            txtSwitchSound.text = "Turn sound off";
            rCCP_Audio.enabled = true;

            // Turning sound on also reactivates each wheel's skid sound object, after the Audio
            // component is enabled.
            RCCP_WheelCollider[] AllWheelColliders = rCCP_CarController.AllWheelColliders;
            if (AllWheelColliders.Length > 0)
            {
                for (int i = 0; i < AllWheelColliders.Length; i++)
                {
                    AllWheelColliders[i].skidAudioSource.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            txtSwitchSound.text = "Turn on sound";
            rCCP_Audio.enabled = false;

            // Without the includeInactive argument, GetComponentsInChildren returns only sources
            // on active objects, so the ones already inactive are skipped.
            AudioSource[] AudioArray = rCCP_Audio.GetComponentsInChildren<AudioSource>();
            if (AudioArray.Length > 0)
            {
                for (int i = 0; i < AudioArray.Length; i++)
                {
                    AudioArray[i].gameObject.SetActive(false);
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Each button plays the click sound first, even when its action is then skipped.
        btnGround.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (player == null)
            {
                return;
            }
            player.GetComponent<PlayerVehicleController>().CmdSwitchToRunState();
        });

        btnHover.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (player == null)
            {
                return;
            }
            player.GetComponent<PlayerVehicleController>().CmdSwitchToHoverState();
        });

        btnSwitchView.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            player.GetComponent<MirrorPlayer>().currentDriveCar.GetComponent<DriveCar>().ChangeCarView();
        });

        btnSwitchSound.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Does nothing until Update has cached the car controller.
            if (rCCP_CarController == null)
            {
                return;
            }

            RCCP_Audio rCCP_Audio = rCCP_CarController.Audio;

            // The off branch deactivates every active audio child, then records the new label and
            // state.
            if (isOpenCarSound)
            {
                rCCP_Audio.enabled = false;

                AudioSource[] AudioArray = rCCP_Audio.GetComponentsInChildren<AudioSource>();
                if (AudioArray.Length > 0)
                {
                    for (int i = 0; i < AudioArray.Length; i++)
                    {
                        AudioArray[i].gameObject.SetActive(false);
                    }
                }
                txtSwitchSound.text = "Turn on sound";
                isOpenCarSound = false;
            }
            else
            {
                // Passing true includes inactive objects, so sources deactivated by the off branch
                // are found and reactivated before the Audio component is enabled again.
                foreach (AudioSource audioSource in rCCP_Audio.GetComponentsInChildren<AudioSource>(true))
                    audioSource.gameObject.SetActive(true);
                rCCP_Audio.enabled = true;

                RCCP_WheelCollider[] AllWheelColliders = rCCP_CarController.AllWheelColliders;
                if (AllWheelColliders.Length > 0)
                {
                    for (int i = 0; i < AllWheelColliders.Length; i++)
                    {
                        AllWheelColliders[i].skidAudioSource.gameObject.SetActive(true);
                    }
                }
                txtSwitchSound.text = "Turn sound off";
                isOpenCarSound = true;
            }
        });
    }

    protected override void Update()
    {
        base.Update();
        // Update first waits for the local player, then for its car controller, trying one lookup
        // per frame and returning early each time.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }

        if (rCCP_CarController == null)
        {
            txtSpeed.text = "<color=cyan>" + 0 + "</color> " + "KMH";
            // The car controller is read from the player object itself; if it is absent, this
            // branch runs again every frame and the speed stays at 0.
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
            return;
        }

        // Keys 1 and 2 are shortcuts for the ground and hover buttons.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            player.GetComponent<PlayerVehicleController>().CmdSwitchToRunState();
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            player.GetComponent<PlayerVehicleController>().CmdSwitchToHoverState();
        }

        //开关声音
        if (Input.GetKeyDown(KeyCode.M))
        {
            // The M key repeats the sound button's toggle step for step, so both stay in sync
            // through isOpenCarSound.
            RCCP_Audio rCCP_Audio = rCCP_CarController.Audio;

            if (isOpenCarSound)
            {
                rCCP_Audio.enabled = false;

                AudioSource[] AudioArray = rCCP_Audio.GetComponentsInChildren<AudioSource>();
                if (AudioArray.Length > 0)
                {
                    for (int i = 0; i < AudioArray.Length; i++)
                    {
                        AudioArray[i].gameObject.SetActive(false);
                    }
                }

                txtSwitchSound.text = "Turn on sound";
                isOpenCarSound = false;
            }
            else
            {
                foreach (AudioSource audioSource in rCCP_Audio.GetComponentsInChildren<AudioSource>(true))
                    audioSource.gameObject.SetActive(true);
                rCCP_Audio.enabled = true;

                RCCP_WheelCollider[] AllWheelColliders = rCCP_CarController.AllWheelColliders;
                if (AllWheelColliders.Length > 0)
                {
                    for (int i = 0; i < AllWheelColliders.Length; i++)
                    {
                        AllWheelColliders[i].skidAudioSource.gameObject.SetActive(true);
                    }
                }

                txtSwitchSound.text = "Turn sound off";
                isOpenCarSound = true;
            }
        }

        // The speed is formatted with no decimals, so 57.6 shows as 58, wrapped in a cyan
        // rich-text tag and followed by KMH.
        txtSpeed.text = "<color=cyan>" + rCCP_CarController.absoluteSpeed.ToString("F0") + "</color> " + "KMH";
    }
}
