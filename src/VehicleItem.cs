/*
 * A vehicle button that switches the local networked player into the VehicleType set on the item.
 * Before switching, it checks that the player exists, is not in the isRotateAroundPlayer state, is
 * allowed to switch state and has an active state object. A Warjet click also locks the button for
 * 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class VehicleItem : MonoBehaviour
{
    public VehicleType vehicleType;
    public Button btnSelectVehicle;
    public Text textVehicleName;
    public string vehicleName;
    private Transform player;

    private void OnEnable()
    {
        if (vehicleType == VehicleType.Warjet)
        {
            btnSelectVehicle.interactable = true;
        }
    }

    private void Awake()
    {
        textVehicleName.text = vehicleName;
        btnSelectVehicle.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // If any check fails, the handler returns before switching, so the click only plays
            // the sound.
            if (PlayerRolesMaster.Ins.localPlayer == null)
            {
                return;
            }
            player = PlayerRolesMaster.Ins.localPlayer;
            var playerCom = player.GetComponent<MirrorPlayer>();
            if (playerCom.isRotateAroundPlayer)
            {
                return;
            }
            if (!playerCom.isCanSwitchPlayerState)
            {
                return;
            }
            PlayerVehicleController playerVehicleController = player.GetComponent<PlayerVehicleController>();
            if (playerCom.currPlayerStateObj.activeSelf == false)
            {
                return;
            }
            switch (vehicleType)
            {
                case VehicleType.Drone:
                    playerCom.SwitchToFlyMode();
                    break;
                case VehicleType.Dragon:
                    playerCom.SwitchToDriveDragon();
                    break;
                case VehicleType.Car:
                    // Only Car and Warjet pass vehicleName on.
                    playerCom.SwitchToDriveCar(vehicleName);
                    break;
                case VehicleType.Warjet:
                    // The Warjet button is disabled until DelayActiveBtn runs 0.5 s later, so
                    // clicks within that window do nothing.
                    btnSelectVehicle.interactable = false;
                    // Invoke finds the method by name, so renaming DelayActiveBtn means changing
                    // this string and the one in OnDisable's CancelInvoke.
                    Invoke("DelayActiveBtn", 0.5f);
                    playerCom.SwitchToDriveWarjet(vehicleName);
                    break;
                case VehicleType.Helicopter:
                    playerCom.SwitchToDriveHelicopter();
                    break;
            }
        });
    }

    private void DelayActiveBtn()
    {
        btnSelectVehicle.interactable = true;
    }

    private void OnDisable()
    {
        if (vehicleType == VehicleType.Warjet)
        {
            // A pending re-enable is cancelled when the item is hidden. OnEnable then turns the
            // Warjet button back on, so it is not left disabled.
            CancelInvoke("DelayActiveBtn");
        }
    }
}
