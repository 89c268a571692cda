/*
 * Shows, each frame, the local player's helicopter speed as a percentage of its maximum. Frames
 * where the player or helicopter reference is missing only try to resolve them and show nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using MS;

public class UIHelicopterController : UIBase
{
    public Text textSpeed;
    private Transform player;
    private DriveHelicopter driveHelicopter;
    private GameObject driveHelicopterObj;
    protected override void Update()
    {
        base.Update();

        if (player == null || driveHelicopterObj == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;

            if (player.GetComponent<MirrorPlayer>().currentDriveHelicopter != null)
            {
                driveHelicopterObj = player.GetComponent<MirrorPlayer>().currentDriveHelicopter;
                driveHelicopter = driveHelicopterObj.GetComponent<DriveHelicopter>();
            }

            return;
        }
        if (driveHelicopterObj.activeSelf)
        {
            // For example, airplaneSpeed 45 and maxSpeed 60 give 0.75, displayed as "Speed:75";
            // Truncate drops the fraction rather than rounding.
            float tempSpeed = driveHelicopter.airplaneSpeed / driveHelicopter.maxSpeed;

            textSpeed.text = "Speed:" + (System.Math.Truncate(tempSpeed * 100)).ToString();
        }




    }
}
