/*
 * Moves an elevator between preset floor positions with a DOTween local-move tween, carrying the
 * local player by parenting it to the elevator for the ride. MoveToTargetFloor kills any running
 * move and sizes the duration from the floor distance. It shows the door object while moving. On
 * completion it hides the door and re-parents the player according to the current scene name.
 */
using Mirror;
using MS;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class ElevatorCtrl : MonoBehaviour
{
    /// <summary>
    /// Local-space floor positions where entry 0 is floor 1, so a floor number n moves to
    /// floorPosList[n - 1].
    /// </summary>
    public List<Vector3> floorPosList = new List<Vector3>();
    private int lastFloor = 1;
    private int currFloor = 1;
    public int floorCount = 0;
    public GameObject elevetorDoorObj;

    Tween tweenMoveToTargetFloor;

    void Awake()
    {
        floorCount = floorPosList.Count;
    }

    public void MoveToTargetFloor(string floorIndex)
    {
        currFloor = int.Parse(floorIndex);
        if (tweenMoveToTargetFloor != null)
        {
            tweenMoveToTargetFloor.Kill();
        }
        // One second per floor crossed, e.g. going from floor 1 to floor 4 gives 3 seconds; the
        // same floor gives 0.
        float time = Mathf.Abs(currFloor - lastFloor) * 1.0f;
        PlayerRolesMaster.Ins.localPlayer.parent = this.transform;
        var sceneName = MS.SceneMgr.Ins.GetCurrSceneName();
        if (sceneName == "PlayerMaps" || sceneName == "PlayerMapsMapBox")
        {
            PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdSetLocalPlayerParent(Vector3.zero);
        }
        elevetorDoorObj.SetActive(true);

        tweenMoveToTargetFloor = this.transform.DOLocalMove(floorPosList[currFloor - 1], time).OnComplete(() =>
        {
            elevetorDoorObj.SetActive(false);

            if (sceneName == "EditorSpace")
            {
                PlayerRolesMaster.Ins.localPlayer.parent = PlayerRolesMaster.Ins.transform;
            }
            else
            {
                PlayerRolesMaster.Ins.localPlayer.parent = null;
                PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdSetLocalPlayerParent(Vector3.one);
            }
        });
        lastFloor = currFloor;
    }

}
