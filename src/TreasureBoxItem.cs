/*
 * Runs the opening sequence of a treasure box. SetTreasureType picks one child as a template and
 * clones it once per treasure count in NetData. OpenTreaCover then tilts the lid and chooses
 * between an empty result, which sends the camera back and resets the hunt flags, and a reward. On
 * a reward the clones fan out and IEDelayFlyToPlayer flies them into the player and starts the
 * celebration; DelayCtrlPlayer returns control after a fixed delay. SetTreasureType must run
 * before OpenTreaCover, since the empty check and the fly-out both read the clones it creates.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using DG.Tweening;
using CesiumForUnity;
using Mapbox.Unity.Map;

public class TreasureBoxItem : MonoBehaviour
{
    private float openTreaDis = 3.0f;
    public Transform treasureCover;
    public GameObject treasureParObj;
    private GameObject currTreasureObj;
    /// <summary>
    /// Entry 1 is shrunk as the lid opens, and every entry is disabled once the camera has turned
    /// to the player after a reward.
    /// </summary>
    public GameObject[] particles;
    public Transform treasureTargetPos;
    /// <summary>
    /// Spacing along local x between fanned-out clones when there is more than one.
    /// </summary>
    float treasDistance = 0.9f;
    /// <summary>
    /// Clones made by SetTreasureType; they are animated on open and destroyed after the camera
    /// returns.
    /// </summary>
    public List<GameObject> currTreasureList = new List<GameObject>();
    /// <summary>
    /// Scratch list rebuilt on each open to count inactive children.
    /// </summary>
    List<GameObject> noActiveTreasList = new List<GameObject>();
    Tween tweenTreaCover;

    /// <summary>
    /// Type is 1-based: type 1 activates child 0 and makes it the template, and every other child
    /// is hidden. If the parent has no children, currTreasureObj keeps its earlier value.
    /// </summary>
    public void SetTreasureType(int type)
    {
        if (treasureParObj.transform.childCount > 0)
        {
            for (int i = 0; i < treasureParObj.transform.childCount; i++)
            {
                if (i == (type - 1))
                {
                    treasureParObj.transform.GetChild(i).gameObject.SetActive(true);
                    currTreasureObj = treasureParObj.transform.GetChild(i).gameObject;
                }
                else
                {
                    treasureParObj.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        // Only the list is reset here; objects already under the parent stay there.
        currTreasureList.Clear();
        // One clone per treasure reported by NetData; a count of zero or below creates none, which
        // OpenTreaCover later reads as an empty box.
        int haveTreaNumber = NetData.treasure.treasureNumber;
        if (haveTreaNumber >= 1)
        {
            for (int i = 0; i < haveTreaNumber; i++)
            {
                // The template is still active here, so each clone starts active; copying its
                // rotation, world position and scale stacks all clones on it.
                GameObject newTreasureObj = Instantiate(currTreasureObj);
                newTreasureObj.name = "Treasure" + i.ToString();
                newTreasureObj.transform.parent = treasureParObj.transform;
                newTreasureObj.transform.localEulerAngles = currTreasureObj.transform.localEulerAngles;
                newTreasureObj.transform.position = currTreasureObj.transform.position;
                newTreasureObj.transform.localScale = currTreasureObj.transform.localScale;
                currTreasureList.Add(newTreasureObj);
            }
        }
        // Hiding the template last leaves only the clones active, which the empty check in
        // OpenTreaCover relies on.
        currTreasureObj.SetActive(false);
    }

    /// <summary>
    /// Needs particles to hold at least two entries, as entry 1 is shrunk here. Everything else
    /// runs in the lid tween's completion callback, one second later.
    /// </summary>
    public void OpenTreaCover()
    {
        particles[1].transform.DOScale(Vector3.zero, 0.7f);
        tweenTreaCover = treasureCover.transform.DOLocalRotate(new Vector3(0, 0, -20.0f), 1.0f).OnComplete(() =>
        {
            if (!NetData.isNullTreasData)
            {
                noActiveTreasList.Clear();
                if (treasureParObj.transform.childCount >= 0)
                {
                    for (int i = 0; i < treasureParObj.transform.childCount; i++)
                    {
                        if (!treasureParObj.transform.GetChild(i).gameObject.activeSelf && !noActiveTreasList.Contains(treasureParObj.transform.GetChild(i).gameObject))
                        {
                            noActiveTreasList.Add(treasureParObj.transform.GetChild(i).gameObject);
                        }
                    }
                }

                // With 4 template children and a treasure count of 3 there are 7 children, 4 of
                // them inactive, so 4 < 7 takes the reward path. With a count of 0 all 4 are
                // inactive and the box counts as empty.
                if (noActiveTreasList.Count >= treasureParObj.transform.childCount)
                {
                    // Empty box: restore the run skin, show the tip and turn the camera to the
                    // local player before sending it back.
                    PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The current treasure is empty. Please restart the Hunt 2 Earn game.");
                    Transform player = PlayerRolesMaster.Ins.localPlayer;
                    Tween tweenCamRotate = Camera.main.transform.DOLookAt(player.transform.position + Vector3.up * 0.5f, 1.0f).OnComplete(() =>
                    {
                        // The camera returns to the position and rotation stored in LocalData; the
                        // state reset below waits for that rotation to finish.
                        Camera.main.transform.DOMove(LocalData.camMainLastPos, 1.0f);
                        tweenCamRotate = Camera.main.transform.DORotate(LocalData.camMainLastEuler, 1.0f).OnComplete(() =>
                        {
                            // Clears the hunt flags so the player can move again; the MirrorPlayer
                            // commands pass the same two flags on through its networked commands.
                            NetData.serverTreasureBoxObj = null;
                            LocalData.isStartGroundTreasHunt = false;
                            LocalData.isCanCtrlUser = true;
                            LocalData.isOtherInterac = false;
                            if (player != null && player.GetComponent<MirrorPlayer>() != null)
                            {
                                MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                                mirrorPlayer.CmdSetOtherInteracBool(false);
                                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            }
                            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                            // Disabling the box's SphereCollider takes it out of collision and
                            // trigger checks.
                            gameObject.GetComponent<SphereCollider>().enabled = false;

                            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                            LocalData.isOpenTreasure = false;
                            NetData.serverTreasureBoxObj = null;

                            SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
                            // Only in the GROUND scene at one location: enables the NPC trigger
                            // through TreasureMgr and opens the direction tip unless a UIDirectTip
                            // is already active.
                            if (LocalData.currSceneName == "GROUND" && LocalData.currLocationAddress == "New York America")
                            {
                                TreasureMgr.Ins.SetNPC_OldManTrigger(true);
                                if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() == null)
                                {
                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");
                                }
                                else
                                {
                                    if (!SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().gameObject.activeSelf)
                                    {
                                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");
                                    }
                                }
                            }
                        });
                    });

                }
                else
                {
                    //新相机飞贴脸特效
                    Vector3 nextPos = transform.forward * 2.4f + transform.position + Vector3.up * 1.0f;
                    // The target is 2.4 units in front of the box and 1 unit up; the dynamic
                    // look-at keeps aiming at treasureTargetPos while the camera moves.
                    Camera.main.transform.DOMove(nextPos, 1.0f);
                    Camera.main.transform.DODynamicLookAt(treasureTargetPos.transform.position, 1.0f).OnComplete(() =>
                    {
                        PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
                        // The coroutine waits another second, so the fly-out below has finished
                        // before the treasures head to the player.
                        StartCoroutine("IEDelayFlyToPlayer");//延迟飞向玩家
                    });

                    //宝箱内物体飞出特效               
                    if (currTreasureList.Count > 0)
                    {                      
                        if (currTreasureList.Count == 1)
                        {
                            // A single treasure moves straight to the target in world space, and
                            // only a ruby is flipped over.
                            currTreasureList[0].transform.DOMove(treasureTargetPos.transform.position, 1.0f);
                            if (NetData.treasure.treasureName == "ruby")
                            {
                                currTreasureList[0].transform.DOLocalRotate(new Vector3(180.0f, 0, 0), 1.0f);
                            }
                        }
                        else if (currTreasureList.Count > 1)
                        {
                            Vector3 lastPos = Vector3.zero;
                            float nextXPos = 0;
                            int count = currTreasureList.Count;
                            // Clones are spread along local x, treasDistance apart and centred on
                            // 0. Even count 4: half 2, start -(1.8 - 0.45) = -1.35, giving -1.35,
                            // -0.45, 0.45, 1.35. Odd count 3: half 1, start -0.9, giving -0.9, 0,
                            // 0.9.
                            if (count % 2 == 0)
                            {
                                int half = count / 2;
                                nextXPos = -(treasDistance * half - treasDistance / 2);
                            }
                            else
                            {
                                int half = count / 2;
                                nextXPos = -(treasDistance * (half));
                            }
                            for (int i = 0; i < currTreasureList.Count; i++)
                            {
                                // Each clone takes the target's local y and z = 0 in its parent's
                                // space, and is flipped 180 degrees on x.
                                lastPos = new Vector3(nextXPos, treasureTargetPos.transform.localPosition.y, 0.0f);
                                currTreasureList[i].transform.DOLocalMove(lastPos, 1.0f);
                                currTreasureList[i].transform.DOLocalRotate(new Vector3(180.0f, 0, 0), 1.0f);
                                nextXPos += treasDistance;
                            }
                        }
                    }

                }
            }
            else
            {
                // Same teardown as the empty-box case above, taken when NetData flags the treasure
                // data as missing.
                PlayerRolesMaster.Ins.SetPlayerRunSkin(true);
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The current treasure is empty. Please restart the Hunt 2 Earn game.");
                Transform player = PlayerRolesMaster.Ins.localPlayer;
                Tween tweenCamRotate = Camera.main.transform.DOLookAt(player.transform.position + Vector3.up * 0.5f, 1.0f).OnComplete(() =>
                {
                    Camera.main.transform.DOMove(LocalData.camMainLastPos, 1.0f);
                    tweenCamRotate = Camera.main.transform.DORotate(LocalData.camMainLastEuler, 1.0f).OnComplete(() =>
                    {
                        NetData.serverTreasureBoxObj = null;
                        LocalData.isStartGroundTreasHunt = false;
                        LocalData.isCanCtrlUser = true;
                        LocalData.isOtherInterac = false;
                        if (player != null && player.GetComponent<MirrorPlayer>() != null)
                        {
                            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                            mirrorPlayer.CmdSetOtherInteracBool(false);
                            mirrorPlayer.CmdSetCanCtrlUserBool(true);
                        }
                        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                        gameObject.GetComponent<SphereCollider>().enabled = false;

                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
                        LocalData.isOpenTreasure = false;
                        NetData.serverTreasureBoxObj = null;

                        SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
                        if (LocalData.currSceneName == "GROUND" && LocalData.currLocationAddress == "New York America")
                        {
                            TreasureMgr.Ins.SetNPC_OldManTrigger(true);
                            if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() == null)
                            {
                                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");
                            }
                            else
                            {
                                if (!SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().gameObject.activeSelf)
                                {
                                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");
                                }
                            }
                        }
                    });
                });

            }

        });
    }

    /// <summary>
    /// After one second it shows a count message, sends every clone into the player while shrinking
    /// it, then turns the camera to the player and starts the dance.
    /// </summary>
    IEnumerator IEDelayFlyToPlayer()
    {
        yield return new WaitForSeconds(1.0f);

        //增加文字提示
        int currType = NetData.treasure.type;
        TreasureType itemType = TreasureType.none;
        // Types 1 to 4 pick the tip wording, and gold and silver say bars; any other type shows no
        // tip and leaves itemType at none.
        switch (currType)
        {
            case 1:
                itemType = TreasureType.gold;
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Congratulations on finding " + currTreasureList.Count + " " + itemType + " bars!");
                break;
            case 2:
                itemType = TreasureType.silver;
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Congratulations on finding " + currTreasureList.Count + " " + itemType + " bars!");
                break;
            case 3:
                itemType = TreasureType.diamond;
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Congratulations on finding " + currTreasureList.Count + " " + itemType + "!");
                break;
            case 4:
                itemType = TreasureType.ruby;
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Congratulations on finding " + currTreasureList.Count + " " + itemType + "!");
                break;
        }

        if (currTreasureList.Count > 0)
        {
            for (int i = 0; i < currTreasureList.Count; i++)
            {
                currTreasureList[i].GetComponent<TreasureItem>().PlayLightAndEffectAnim(false);//宝藏飞向玩家时，灯光和粒子特效消失
                // Each clone flies to 0.6 units above the player and shrinks to zero over the same
                // second.
                currTreasureList[i].transform.DOMove(LocalData.currPlayer.transform.position + Vector3.up * 0.6f, 1.0f);
                currTreasureList[i].transform.DOScale(Vector3.zero, 1.0f);
            }
        }

        // This tween and the celebration calls below are set up in the same frame, so the effect
        // and audio start at once, not after the camera turns.
        Tween tweenCamRotate = Camera.main.transform.DOLookAt(LocalData.currPlayer.transform.position + Vector3.up * 0.6f, 1.0f).OnComplete(() =>
           {
               if (particles.Length != 0)
               {
                   for (int i = 0; i < particles.Length; i++)
                   {
                       particles[i].SetActive(false);
                   }
               }

               Camera.main.transform.DOMove(LocalData.camMainLastPos, 1.0f);
               tweenCamRotate = Camera.main.transform.DORotate(LocalData.camMainLastEuler, 1.0f).OnComplete(() =>
               {
                   // Template and clones are destroyed only after the camera is back, by which
                   // time their fly and shrink tweens have ended.
                   Destroy(currTreasureObj);
                   if (currTreasureList.Count > 0)
                   {
                       for (int i = 0; i < currTreasureList.Count; i++)
                       {
                           Destroy(currTreasureList[i]);
                       }
                   }
                   Transform player = PlayerRolesMaster.Ins.GetCurrPlayer();
                   Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                   Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                   // The player dances for 14 seconds before DelayCtrlPlayer returns control; root
                   // motion is off during the dance except in the UnderWater scene.
                   float randomTime = 14;
                   Animator animator = player.GetComponent<Animator>();
                   if (SceneMgr.Ins.GetCurrSceneName() != "UnderWater")
                   {
                       animator.applyRootMotion = false;
                   }
                   animator.SetTrigger("Gangnam Style");
                   StartCoroutine(DelayCtrlPlayer(randomTime));
               });

           });

        TreasureMgr.Ins.LoadCelebrateEffect();
        AudioMgr.Ins.PlaySpecificAudio_VolumeAnim("Celebrate", true);
        AudioMgr.Ins.PauseBGM();
    }

    /// <summary>
    /// Undoes what the celebration set up: restores root motion outside UnderWater, returns
    /// control, disables the box collider, and removes the effect, NPC and audio. It also closes
    /// the mask and tip and raises NetData's count of opened boxes.
    /// </summary>
    IEnumerator DelayCtrlPlayer(float time)
    {
        yield return new WaitForSeconds(time);
        Animator animator = LocalData.currPlayer.GetComponent<Animator>();
        if (SceneMgr.Ins.GetCurrSceneName() != "UnderWater")
        {
            animator.applyRootMotion = true;
        }
        PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
        gameObject.GetComponent<SphereCollider>().enabled = false;
        LocalData.isOpenTreasure = false;
        NetData.serverTreasureBoxObj = null;
        TreasureMgr.Ins.DestroyCelebrateEffect();
        TreasureMgr.Ins.DestroyOldMan();
        AudioMgr.Ins.StopSpecificAudio();
        SingletonMono<UIMgr>.Ins.Close(UIType.UIRaycastMask);
        SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip2D);
        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
        NetData.serverTreasureBoxObj = null;
        NetData.currOpenTreasBoxTimes++;
        LocalData.isStartGroundTreasHunt = false;
        LocalData.isAllowUseFlyMode = true;
        // In the GROUND scene the player is then asked whether to keep playing.
        if (LocalData.currSceneName == "GROUND")
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIJoinTreaHuntGame, "Hi, do you want to continue to play Hunt2Earn game?");
        }
    }
}
