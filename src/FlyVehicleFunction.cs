/*
 * Connects the flight HUD to the local player's vehicle: a missile button with a cooldown, a view
 * switch for the helicopter, and a speed slider. The click handlers look up the local player on
 * each click. Update stores the player in a field and, once it has one, copies the slider value
 * every frame into the speed of whichever of the warjet or helicopter is active, and shows that
 * value as a percentage.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using MS;

public class FlyVehicleFunction : MonoBehaviour
{
    public Button btnShootMissile;
    public Image imgCooling;
    Tween tweenCoolingAnim;

    private float coolingTime = 2f;//冷却时间

    public Text textSpeedPercent;

    public Slider sliderAdjustSpeed;


    public Button btnSwitchView;

    //本地玩家
    private Transform player;



    private void Awake()
    {
        btnShootMissile.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // The button stays disabled while the cooling image drains linearly from full to empty
            // over coolingTime, and the tween's completion callback enables it again.
            btnShootMissile.enabled = false;
            imgCooling.fillAmount = 1;

            //本地玩家
            Transform player = PlayerRolesMaster.Ins.localPlayer;
            if (player == null)
            {
                return;
            }
            if (player.GetComponent<MirrorPlayer>().currentDriveWarjet.activeSelf)
            {
                player.GetComponent<WarjetController>().CmdShootMissile();
            }
            tweenCoolingAnim = imgCooling.DOFillAmount(0, coolingTime).SetEase(Ease.Linear).OnComplete(() =>
             {

                 btnShootMissile.enabled = true;
             });

        });

        btnSwitchView.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            Transform player = PlayerRolesMaster.Ins.localPlayer;
            if (player == null)
            {
                return;
            }
            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
            if (mirrorPlayer.currentDriveHelicopter.activeSelf)
            {
                mirrorPlayer.currentDriveHelicopter.GetComponent<DriveHelicopter>().ChangeHelicopterView();
            }
        });
    }


    void Update()
    {
        // The frame that first finds the local player only stores it, so speeds are set from the
        // next frame on.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            return;
        }
        if (player.GetComponent<MirrorPlayer>().currentDriveWarjet.activeSelf)
        {
            player.GetComponent<MirrorPlayer>().currentDriveWarjet.GetComponent<DriveWarjet>().airplaneSpeed = sliderAdjustSpeed.value;
        }
        if (player.GetComponent<MirrorPlayer>().currentDriveHelicopter.activeSelf)
        {
            player.GetComponent<MirrorPlayer>().currentDriveHelicopter.GetComponent<DriveHelicopter>().airplaneSpeed = sliderAdjustSpeed.value;

        }

        // The percentage is value divided by maxValue, cut to a whole number: a value of 33.7 with
        // a max of 50 gives 67.4 and shows "67%".
        textSpeedPercent.text = Math.Truncate(sliderAdjustSpeed.value / sliderAdjustSpeed.maxValue * 100).ToString() + "%";
    }

}
