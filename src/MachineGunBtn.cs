/*
 * Fires the warjet machine gun while the button is held, at most once per 0.1 s of physics time.
 * Pointer down and up only set or clear a flag. FixedUpdate does the timing, casts a ray along the
 * camera's view to pick a lock target, and sends the lock and shoot commands through the local
 * player's WarjetController.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MachineGunBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private float maxShootTimeInterval = 0.1f;
    float currShootTimeInterval;
    bool isStartShoot;
    int index;
    private void Awake()
    {
        // The timer starts at the full interval and is reset to it on release, so the first
        // physics step after a press fires at once.
        currShootTimeInterval = maxShootTimeInterval;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        isStartShoot = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isStartShoot = false;
        currShootTimeInterval = maxShootTimeInterval;
    }

    private void FixedUpdate()
    {
        if (isStartShoot)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 s step the
            // total reaches 0.1 about every fifth step.
            currShootTimeInterval += Time.deltaTime;
            if (currShootTimeInterval >= maxShootTimeInterval)
            {

                Transform player = PlayerRolesMaster.Ins.localPlayer;
                if (player == null)
                {
                    return;
                }
                if (player.GetComponent<MirrorPlayer>().currentDriveWarjet.activeSelf)
                {
                    CamFollowPlayer followPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                    // The ray starts currDis + 15 units ahead of the camera and only hits objects
                    // on layer 8 within 10000 units.
                    Vector3 rayOriginPos = Camera.main.transform.position + Camera.main.transform.forward * (followPlayer.currDis + 15);
                    Vector3 dir = Camera.main.transform.forward * 10000;
                    Ray worldRay = new Ray(rayOriginPos, dir);


                    RaycastHit raycastHit;
                    LayerMask layerMask = 1 << 8;
                    if (Physics.Raycast(worldRay, out raycastHit, 10000, layerMask))
                    {
                        PlayerGameController targetPlayer = raycastHit.collider.GetComponent<PlayerGameController>();
                        PlayerGameController mePlayer = player.GetComponent<PlayerGameController>();

                        //判断设置是否能被锁定
                        if (targetPlayer != null && !string.IsNullOrEmpty(targetPlayer.campName) && !targetPlayer.campName.Equals(mePlayer.campName))
                        {
                            player.GetComponent<WarjetController>().CmdSetBulletLockedPlayer(raycastHit.transform);
                        }
                    }
                    else
                    {
                        player.GetComponent<WarjetController>().CmdSetBulletLockedPlayer(null);
                    }

                    player.GetComponent<WarjetController>().CmdShootBullet();
                    
                    
                    
                }

                currShootTimeInterval = 0;
            }
        }
    }
}
