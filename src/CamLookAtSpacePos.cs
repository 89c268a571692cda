/*
 * Moves the main camera to frame the selected scene object, either from a chosen world axis or
 * from the side facing away from the camera, and later returns camera control to the local player.
 * Buttons wired in Awake, and the N key in Update, call the two framing methods. Each framing
 * method first switches off the follow camera used by the player's current state object. It then
 * runs a DOTween look-at and a move, and enables SetSpacePosCam when the move ends. ResetCam
 * undoes this: it disables SetSpacePosCam, moves the player to where the camera stopped,
 * re-enables the matching follow camera and deactivates this GameObject. The isMove flag is
 * cleared in OnEnable and set by a framing call, and it tells ResetCam whether there is anything
 * to restore.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ThirdPersonCamera;
using MS;



public class CamLookAtSpacePos : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds shared by the look-at tween and the move tween.
    /// </summary>
    float animTime = 0.5f;

    private Camera mainCam;
    public Button btn_Y;
    public Button btn_Z;
    public Button btn_X;
    public Button btnCamProjection;
    public Button btn_MinusZ;
    public Button btn_MinusX;

    public Button btn_Opposite;

    /// <summary>
    /// Handles to the running tweens, kept so a new framing request or ResetCam can kill them
    /// before starting over.
    /// </summary>
    Tween tweenLookAt;
    Tween tweenMove;

    /// <summary>
    /// Camera rotation and position captured on the first framing call. Vector3.zero means nothing
    /// has been captured yet, and ResetCam sets both back to zero.
    /// </summary>
    Vector3 camLastEulerAngles = Vector3.zero;
    Vector3 camLastPos = Vector3.zero;
    /// <summary>
    /// Set once a framing call passes its checks and cleared in OnEnable. ResetCam restores the
    /// player and follow cameras only when this is true.
    /// </summary>
    private bool isMove;

    /// <summary>
    /// Current projection choice, flipped by btnCamProjection and forced back to perspective by
    /// ResetCam.
    /// </summary>
    private bool isOrthographic;

    private Vector3 lastDirectPos;



    void Awake()
    {
        // Cached here, but each public method fetches Camera.main again if this is null.
        mainCam = Camera.main;
        btn_Y.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // The top view adds no extra height because its direction already lifts the camera.
            // The four side views add 10 units of height.
            SetCamLookAtWorldObjPos(Vector3.up, 30f, 0);
        });
        btn_Z.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SetCamLookAtWorldObjPos(Vector3.forward, 30f, 10f);
        });
        btn_X.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SetCamLookAtWorldObjPos(Vector3.right, 30f, 10f);
        });

        btnCamProjection.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Each press flips the flag and applies it, so presses alternate between orthographic
            // and perspective.
            if (isOrthographic)
            {
                isOrthographic = false;
            }
            else
            {
                isOrthographic = true;
            }
            SetCamProjection(isOrthographic);
        });

        btn_MinusZ.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SetCamLookAtWorldObjPos(-Vector3.forward, 30f, 10f);
        });
        btn_MinusX.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            SetCamLookAtWorldObjPos(-Vector3.right, 30f, 10f);
        });

        btn_Opposite.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Uses the same offsets as the N key shortcut in Update.
            SetCamLookAtWorldObjOppositePos(30f, 10f);
        });

    }

    void OnEnable()
    {
        // A fresh activation starts with nothing to restore, so ResetCam only deactivates this
        // object until a framing call succeeds.
        isMove = false;
    }

    /// <summary>
    /// 设置一个物体位置摄像机
    /// </summary>
    /// <param name="directPos"></param>
    /// <param name="allAroundOffsetRate">360°偏移量系数</param>
    /// <param name="heightOffsetRate">高度偏移量</param>
    public void SetCamLookAtWorldObjPos(Vector3 directPos, float allAroundOffsetRate, float heightOffsetRate)
    {
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }

        // Only two kinds of object can be framed: one with an ObjectCtrl of type AssetBundle, or
        // one with no ObjectCtrl that is tagged Space. Anything else returns without touching the
        // camera.
        if (LocalData.currSelectedObj == null)
        {
            return;
        }

        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType != ObjectType.AssetBundle)
            {
                return;
            }
        }
        else
        {
            if (LocalData.currSelectedObj.tag != "Space")
            {
                return;
            }
        }
        // The player's state object decides which follow camera must be switched off, so the call
        // stops if there is no local player.
        Transform playerTransform = PlayerRolesMaster.Ins.localPlayer;
        if (playerTransform == null)
        {
            return;
        }
        isMove = true;

        if (camLastEulerAngles == Vector3.zero)
        {
            camLastEulerAngles = mainCam.transform.eulerAngles;
        }

        if (camLastPos == Vector3.zero)
        {
            camLastPos = mainCam.transform.position;
        }

        GameObject playerStateObj = playerTransform.GetComponent<MirrorPlayer>().currPlayerStateObj;
        // Substrings of the state object's name pick the control mode. Fly releases the drone
        // camera's hold on the drone, Run disables CameraController and FreeForm, and Warjet or
        // Car disables CamFollowPlayer. This keeps those controllers from fighting the tweens, and
        // ResetCam turns the same set back on.
        if (playerStateObj.name.Contains("Fly"))
        {
            mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
            mainCam.GetComponent<DroneCamera>().ourDrone = null;
        }

        if (playerStateObj.name.Contains("Run"))
        {
            mainCam.GetComponent<CameraController>().enabled = false;
            mainCam.GetComponent<FreeForm>().enabled = false;
        }
        if (playerStateObj.name.Contains("Warjet") || playerStateObj.name.Contains("Car"))
        {
            mainCam.GetComponent<CamFollowPlayer>().enabled = false;
        }

        Transform objTrans = LocalData.currSelectedObj.transform;
        // objLength is the object's local scale along the view axis, and objLengthScale is the
        // collider's size on that axis. With no box, capsule or sphere collider both stay 0, so
        // only the fixed offsets place the camera.
        float objLength = 0;
        float objLengthScale = 0;
        // Killing the running tweens first stops repeated clicks from leaving two moves competing
        // for the camera transform.
        if (tweenLookAt != null)
        {
            tweenLookAt.Kill();
        }

        if (tweenMove != null)
        {
            tweenMove.Kill();
        }

        // The collider checks run one after another, so on an object with several of these
        // colliders a later check overwrites an earlier one.
        if (objTrans.GetComponent<BoxCollider>() != null)
        {
            BoxCollider box = objTrans.GetComponent<BoxCollider>();

            // directPos is matched against the six world unit axes by exact equality. Any other
            // direction leaves the box values at 0.
            if (directPos == Vector3.right || directPos == -Vector3.right)
            {
                objLength = objTrans.localScale.x;
                objLengthScale = box.size.x;
            }

            if (directPos == Vector3.forward || directPos == -Vector3.forward)
            {
                objLength = objTrans.localScale.z;
                objLengthScale = box.size.z;
            }

            if (directPos == Vector3.up || directPos == -Vector3.up)
            {
                objLength = objTrans.localScale.y;
                objLengthScale = box.size.y;
            }
        }

        if (objTrans.GetComponent<CapsuleCollider>() != null)
        {
            CapsuleCollider capsule = objTrans.GetComponent<CapsuleCollider>();

            if (directPos == Vector3.right || directPos == -Vector3.right)
            {
                objLength = objTrans.localScale.x;
                // Across the capsule the size is its diameter. Along y the capsule's height is
                // used instead.
                objLengthScale = capsule.radius * 2;
            }

            if (directPos == Vector3.forward || directPos == -Vector3.forward)
            {
                objLength = objTrans.localScale.z;
                objLengthScale = capsule.radius * 2;
            }

            if (directPos == Vector3.up || directPos == -Vector3.up)
            {
                objLength = objTrans.localScale.y;
                objLengthScale = capsule.height;
            }
        }

        if (objTrans.GetComponent<SphereCollider>() != null)
        {
            SphereCollider sphere = objTrans.GetComponent<SphereCollider>();

            if (directPos == Vector3.right || directPos == -Vector3.right)
            {
                objLength = objTrans.localScale.x;
            }

            if (directPos == Vector3.forward || directPos == -Vector3.forward)
            {
                objLength = objTrans.localScale.z;
            }

            if (directPos == Vector3.up || directPos == -Vector3.up)
            {
                objLength = objTrans.localScale.y;
            }

            // A sphere has the same size on every axis, so its diameter is set outside the
            // direction checks.
            objLengthScale = sphere.radius * 2;
        }

        // DODynamicLookAt keeps turning the camera toward the object's position while the move
        // tween changes the camera position over the same 0.5 seconds.
        tweenLookAt = mainCam.transform.DODynamicLookAt(objTrans.position, animTime);
        // The camera stands off by half the scaled collider extent plus allAroundOffsetRate along
        // directPos, plus heightOffsetRate upward. For btn_Z with localScale.z 2 and box size.z 1:
        // 2 × 0.5 = 1, plus 30, gives position + (0, 10, 31).
        Vector3 targetPos = objTrans.position + directPos * objLength * (objLengthScale / 2) + directPos * allAroundOffsetRate + Vector3.up * heightOffsetRate;

        // SetSpacePosCam is enabled only when the move finishes. A move killed by a newer request
        // does not run this callback, and ResetCam disables SetSpacePosCam again.
        tweenMove = mainCam.transform.DOMove(targetPos, animTime).OnComplete(() =>
        {
            mainCam.GetComponent<SetSpacePosCam>().enabled = true;
        });
    }

    /// <summary>
    /// Frames the selected object from the face on the far side of it from the camera, using the
    /// object's own axes rather than world axes. The guard checks and the follow camera shutdown
    /// match SetCamLookAtWorldObjPos.
    /// </summary>
    public void SetCamLookAtWorldObjOppositePos(float allAroundOffsetRate, float heightOffsetRate)
    {
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }

        if (LocalData.currSelectedObj == null)
        {
            return;
        }

        if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            if (LocalData.currSelectedObj.GetComponent<ObjectCtrl>().objectType != ObjectType.AssetBundle)
            {
                return;
            }
        }
        else
        {
            if (LocalData.currSelectedObj.tag != "Space")
            {
                return;
            }
        }
        Transform playerTransform = PlayerRolesMaster.Ins.localPlayer;
        if (playerTransform == null)
        {
            return;
        }
        isMove = true;

        if (camLastEulerAngles == Vector3.zero)
        {
            camLastEulerAngles = mainCam.transform.eulerAngles;
        }

        if (camLastPos == Vector3.zero)
        {
            camLastPos = mainCam.transform.position;
        }

        GameObject playerStateObj = playerTransform.GetComponent<MirrorPlayer>().currPlayerStateObj;
        if (playerStateObj.name.Contains("Fly"))
        {
            mainCam.GetComponent<DroneCamera>().pickedMyDrone = false;
            mainCam.GetComponent<DroneCamera>().ourDrone = null;
        }

        if (playerStateObj.name.Contains("Run"))
        {
            mainCam.GetComponent<CameraController>().enabled = false;
            mainCam.GetComponent<FreeForm>().enabled = false;
        }
        if (playerStateObj.name.Contains("Warjet") || playerStateObj.name.Contains("Car"))
        {
            mainCam.GetComponent<CamFollowPlayer>().enabled = false;
        }

        Transform objTrans = LocalData.currSelectedObj.transform;
        float objLength = 0;
        float objLengthScale = 0;
        if (tweenLookAt != null)
        {
            tweenLookAt.Kill();
        }

        if (tweenMove != null)
        {
            tweenMove.Kill();
        }
        // direct is the object axis the camera is sent along. It stays zero when the object has
        // none of the three colliders, so the camera then ends heightOffsetRate straight above the
        // object's centre.
        Vector3 direct = Vector3.zero;
        Vector3 camObjDirect = Vector3.zero;
        if (objTrans.GetComponent<BoxCollider>() != null)
        {
            BoxCollider box = objTrans.GetComponent<BoxCollider>();

            bool camIsForward;
            bool camIsRight;

            // The two side tests split the space around the object into four quadrants, using the
            // object's forward and right axes.
            camIsForward = IsForward(objTrans, mainCam.transform.position);
            camIsRight = IsRight(objTrans, mainCam.transform.position);

            // The camera offset is flattened onto the horizontal plane, so only its horizontal
            // direction is compared with the object's forward axis.
            camObjDirect = mainCam.transform.position - objTrans.position;
            camObjDirect = new Vector3(camObjDirect.x, 0, camObjDirect.z);
            //右前
            if (camIsForward && camIsRight)
            {
                // Within 45° of forward the camera faces the front face, so it is sent behind
                // along -forward. Beyond 45° it faces the right face, so it is sent to the left
                // along -right. For example, a camera straight to the object's right gives 90°, so
                // direct is -right.
                if (Vector3.Angle(objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = box.size.z;
                    direct = -objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = box.size.x;
                    direct = -objTrans.right;
                }
            }
            //左前
            if (camIsForward == true && camIsRight == false)
            {
                // Mirrors the right side: a camera more than 45° off forward is sent to +right.
                if (Vector3.Angle(objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = box.size.z;
                    direct = -objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = box.size.x;
                    direct = objTrans.right;
                }
            }
            //右后
            if (camIsForward == false && camIsRight == true)
            {
                objLength = objTrans.localScale.x;
                objLengthScale = box.size.x;
                // In the rear quadrants the test uses -forward, and a camera within 45° of it is
                // sent to the front along +forward.
                if (Vector3.Angle(-objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = box.size.z;
                    direct = objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = box.size.x;
                    direct = -objTrans.right;
                }
            }
            //左后
            if (camIsForward == false && camIsRight == false)
            {
                objLength = objTrans.localScale.x;
                objLengthScale = box.size.x;
                if (Vector3.Angle(-objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = box.size.z;
                    direct = objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = box.size.x;
                    direct = objTrans.right;
                }
            }

        }

        // The capsule picks the same directions as the box and uses its diameter as the size on
        // both horizontal axes.
        if (objTrans.GetComponent<CapsuleCollider>() != null)
        {
            CapsuleCollider capsule = objTrans.GetComponent<CapsuleCollider>();
            bool camIsForward;
            bool camIsRight;

            camIsForward = IsForward(objTrans, mainCam.transform.position);
            camIsRight = IsRight(objTrans, mainCam.transform.position);

            camObjDirect = mainCam.transform.position - objTrans.position;
            camObjDirect = new Vector3(camObjDirect.x, 0, camObjDirect.z);

            //右前
            if (camIsForward && camIsRight)
            {
                if (Vector3.Angle(objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = capsule.radius * 2;
                    direct = -objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = capsule.radius * 2;
                    direct = -objTrans.right;
                }
            }
            //左前
            if (camIsForward == true && camIsRight == false)
            {
                objLength = objTrans.localScale.x;
                objLengthScale = capsule.radius * 2;
                if (Vector3.Angle(objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = capsule.radius * 2;
                    direct = -objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = capsule.radius * 2;
                    direct = objTrans.right;
                }
            }
            //右后
            if (camIsForward == false && camIsRight == true)
            {
                if (Vector3.Angle(-objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = capsule.radius * 2;
                    direct = objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = capsule.radius * 2;
                    direct = -objTrans.right;
                }
            }
            //左后
            if (camIsForward == false && camIsRight == false)
            {
                objLength = objTrans.localScale.x;
                objLengthScale = capsule.radius * 2;
                if (Vector3.Angle(-objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    objLengthScale = capsule.radius * 2;
                    direct = objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    objLengthScale = capsule.radius * 2;
                    direct = objTrans.right;
                }
            }

        }

        // The sphere picks the same directions, and its diameter is set once after the quadrant
        // checks.
        if (objTrans.GetComponent<SphereCollider>() != null)
        {
            SphereCollider sphere = objTrans.GetComponent<SphereCollider>();
            bool camIsForward;
            bool camIsRight;


            camIsForward = IsForward(objTrans, mainCam.transform.position);
            camIsRight = IsRight(objTrans, mainCam.transform.position);
            camObjDirect = mainCam.transform.position - objTrans.position;
            camObjDirect = new Vector3(camObjDirect.x, 0, camObjDirect.z);
            //右前
            if (camIsForward && camIsRight)
            {
                if (Vector3.Angle(objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    direct = -objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    direct = -objTrans.right;
                }
            }
            //左前
            if (camIsForward == true && camIsRight == false)
            {
                if (Vector3.Angle(objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    direct = -objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    direct = objTrans.right;
                }
            }
            //右后
            if (camIsForward == false && camIsRight == true)
            {
                if (Vector3.Angle(-objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    direct = objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    direct = -objTrans.right;
                }
            }
            //左后
            if (camIsForward == false && camIsRight == false)
            {
                if (Vector3.Angle(-objTrans.forward, camObjDirect) <= 45f)
                {
                    objLength = objTrans.localScale.z;
                    direct = objTrans.forward;
                }
                else
                {
                    objLength = objTrans.localScale.x;
                    direct = objTrans.right;
                }
            }

            objLengthScale = sphere.radius * 2;
        }

        tweenLookAt = mainCam.transform.DODynamicLookAt(objTrans.position, animTime);
        // Here objLength scales allAroundOffsetRate as well as the half size. With localScale.z 2,
        // box size.z 1 and the button's 30 and 10: 2 × (0.5 + 30) = 61 units along direct, plus 10
        // up.
        Vector3 targetPos = objTrans.position + direct * objLength * (objLengthScale / 2 + allAroundOffsetRate) + Vector3.up * heightOffsetRate;

        tweenMove = mainCam.transform.DOMove(targetPos, animTime).OnComplete(() =>
        {
            mainCam.GetComponent<SetSpacePosCam>().enabled = true;
        });
    }

    //判断物体中心点的forward方向，与中心点-相机点的向量方向是否同向或者反向
    public static bool IsForward(Transform baseTrans, Vector3 pos)
    {
        // A point exactly on the object's side plane, where the dot product is 0, counts as in
        // front.
        return GetIsForwardValue(baseTrans, pos) < 0 ? false : true;
    }
    //判断物体中心点的right方向，与中心点-相机点的向量方向是否同向或者反向
    public static bool IsRight(Transform baseTrans, Vector3 pos)
    {
        // A value of 0, meaning a point straight ahead of or behind the object, counts as right.
        return GetIsRightValue(baseTrans, pos) < 0 ? false : true;
    }

    public static float GetIsForwardValue(Transform baseTrans, Vector3 pos)
    {
        // Positive when pos lies ahead of the plane through the object's centre facing its forward
        // axis, negative when it lies behind.
        return Vector3.Dot(baseTrans.forward, pos - baseTrans.position);
    }

    public static float GetIsRightValue(Transform baseTrans, Vector3 pos)
    {
        // With forward (0,0,1) this y component reduces to the offset's x, so an offset of (1,0,0)
        // gives 1. Seen from above, a positive value means the point is on the object's right.
        return Vector3.Cross(baseTrans.forward, pos - baseTrans.position).y;
    }

    /// <summary>
    /// Switching back to perspective also restores a 60° field of view. The orthographic size is
    /// left unchanged.
    /// </summary>
    private void SetCamProjection(bool isOrthographic)
    {
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }
        if (isOrthographic)
        {
            mainCam.orthographic = true;
        }
        else
        {
            mainCam.orthographic = false;
            mainCam.fieldOfView = 60;
        }
    }

    /// <summary>
    /// Whenever a local player exists, this resets the projection and disables SetSpacePosCam. The
    /// player, the tweens and the follow cameras are restored only if a framing call ran since this
    /// object was enabled.
    /// </summary>
    public void ResetCam()
    {
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }
        Transform playerTransform = PlayerRolesMaster.Ins.localPlayer;
        if (playerTransform == null)
        {
            return;
        }

        isOrthographic = false;
        SetCamProjection(isOrthographic);

        GameObject playerStateObj = playerTransform.GetComponent<MirrorPlayer>().currPlayerStateObj;

        mainCam.GetComponent<SetSpacePosCam>().enabled = false;
        if (!playerStateObj.activeSelf)
        {
            playerStateObj.SetActive(true);
        }

        // Without a framing call there is nothing to undo, so the object is only deactivated.
        if (!isMove)
        {
            gameObject.SetActive(false);
            return;
        }

        transform.localScale = Vector3.zero;

        if (tweenLookAt != null)
        {
            tweenLookAt.Kill();
        }

        if (tweenMove != null)
        {
            tweenMove.Kill();
        }

        // The player is moved to where the camera stopped and turned to the camera's yaw only, so
        // control resumes from the framing viewpoint without pitch or roll.
        playerTransform.position = mainCam.transform.position;
        playerTransform.eulerAngles = new Vector3(0, mainCam.transform.eulerAngles.y, 0);
        if (playerStateObj.name.Contains("Fly"))
        {
            // Both current and wanted yaw are set to the camera's yaw before the drone camera
            // takes the drone back.
            playerTransform.GetComponent<DroneMovement>().currentYRotation = mainCam.transform.eulerAngles.y;
            playerTransform.GetComponent<DroneMovement>().wantedYRotation = mainCam.transform.eulerAngles.y;
            mainCam.GetComponent<DroneCamera>().pickedMyDrone = true;
            mainCam.GetComponent<DroneCamera>().ourDrone = playerTransform.gameObject;
        }

        if (playerStateObj.name.Contains("Run"))
        {
            mainCam.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
            mainCam.GetComponent<FreeForm>().enabled = true;

            playerTransform.GetComponent<NetPlayerControl>().m_isGrounded = false;
        }

        if (playerStateObj.name.Contains("Warjet") || playerStateObj.name.Contains("Car"))
        {
            mainCam.GetComponent<CamFollowPlayer>().enabled = true;
        }

        playerStateObj.SetActive(true);

        // Clearing the saved values lets the next framing call capture the camera again.
        camLastEulerAngles = Vector3.zero;
        camLastPos = Vector3.zero;
        // Deactivating the GameObject does not end this method, so the roll correction below still
        // runs.
        gameObject.SetActive(false);

        Vector3 camEulerAngles = mainCam.transform.eulerAngles;
        // Only roll is cleared, and the camera's pitch and yaw are kept.
        mainCam.transform.eulerAngles = new Vector3(camEulerAngles.x, camEulerAngles.y, 0);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            SetCamLookAtWorldObjOppositePos(30f, 10);
        }
    }

}
