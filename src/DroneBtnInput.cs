/*
 * Passes presses and releases of an on-screen drone button to the local player's DroneMovement, as
 * true and false for the button's input type. Both handlers do nothing when there is no local
 * player or its state is not "Fly", so a release in any other state is not passed on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DroneBtnInput : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    public DroneInputType droneInputType;
    public void OnPointerDown(PointerEventData eventData)
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        if (player.GetComponent<MirrorPlayer>().currPlayerState != "Fly")
        {
            return;
        }
        player.GetComponent<DroneMovement>().DroneBtnInput(droneInputType, true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        if (player.GetComponent<MirrorPlayer>().currPlayerState != "Fly")
        {
            return;
        }
        player.GetComponent<DroneMovement>().DroneBtnInput(droneInputType, false);
    }
}
