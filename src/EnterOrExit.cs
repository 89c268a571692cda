/*
 * Holds teleport settings and keeps a hint object bobbing along its local Z with an endless yoyo
 * tween, turning it each frame to face the main camera while it is active.
 */
using UnityEngine;
using MS;
using DG.Tweening;
using Mirror;

public class EnterOrExit : MonoBehaviour
{

    public TeleportType teleportType;

    public GameObject hintObj;
    Tween tweenHintAnim;

    public bool isAutoEnterSpace;
    public SpaceTemplate spaceTemplate;

    Transform player;
    Transform teleportParticle;

    void Awake()
    {
        tweenHintAnim = hintObj.transform.DOLocalMoveZ(5, 0.5f).SetLoops(-1, LoopType.Yoyo);
        teleportParticle = this.transform.GetChild(0).transform;
    }

    void Update()
    {
        if (this.hintObj != null && this.hintObj.activeSelf == true)
        {
            this.hintObj.transform.LookAt(Camera.main.transform.position);
        }
    }
}
