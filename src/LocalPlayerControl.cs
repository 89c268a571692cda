/*
 * Moves a physics-driven Unity character and ties its contacts and triggers to the game's UI. Each
 * physics step, while the local user has control and the global player state is not "Fly",
 * FixedUpdate reads the keyboard axes and moves the character in tank or camera-relative style.
 * JumpingAndLanding then applies jump impulses and fires the Jump and Land animator triggers from
 * changes in grounded state. Grounded state comes from the collision callbacks, which keep a list
 * of colliders touched on upward-facing surfaces. CustomUpdate is a second path that takes axis
 * values, a user id, an "x:y:z" position string and a PlayerCMD for the "Run" and "Fly" states.
 * Update handles the jump key, double-click seating, standing up again with DOTween camera moves,
 * and trigger callbacks that open and close UI panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ThirdPersonCamera;
using DG.Tweening;
using System.Linq;
using YooAsset;
using MS;

/// <summary>
/// Expects an Animator in m_animator, a Rigidbody and a Collider on the same GameObject, and a main
/// camera that carries CameraController and FreeForm components, which the seat transitions switch
/// off and on.
/// </summary>
public class LocalPlayerControl : MonoBehaviour
{
    /// <summary>
    /// Tank turns the body with the horizontal axis and moves along transform.forward. Direct moves
    /// along a camera-relative, flattened direction and faces that way. No code here assigns
    /// m_controlMode, so it stays at Direct.
    /// </summary>
    private enum ControlMode
    {
        Tank,
        Direct
    }
    public Animator m_animator;
    public Rigidbody m_rigidBody;
    public float m_moveSpeed = 3;
    /// <summary>
    /// Degrees per second, because transform.Rotate takes degrees; a full horizontal axis turns 120
    /// degrees each second.
    /// </summary>
    public float m_turnSpeed = 120;
    /// <summary>
    /// Impulse size passed to AddForce with ForceMode.Impulse, which changes velocity by force
    /// divided by mass: a 1 kg body gains 4 m/s upward, or 6 m/s in the WATER scene, where the
    /// impulse is multiplied by 1.5.
    /// </summary>
    public float m_jumpForce = 4;

    private ControlMode m_controlMode = ControlMode.Direct;
    /// <summary>
    /// Used as Time.deltaTime * 15 in Lerp and Slerp. With a 0.02 s physics step the factor is 0.3,
    /// so a smoothed axis chasing 1 from 0 reads 0.3, 0.51, 0.657 and so on.
    /// </summary>
    private float m_interpolation = 15;
    /// <summary>
    /// In TankUpdate, Shift marks walking and these factors shrink input: forward ×0.6, backward
    /// walk ×0.16, backward run ×0.66. In DirectUpdate, Shift divides by m_walkScale, which speeds
    /// movement up by about 1.67.
    /// </summary>
    private float m_walkScale = 0.6f;
    private float m_backwardsWalkScale = 0.16f;
    private float m_backwardRunScale = 0.66f;
    /// <summary>
    /// Smoothed vertical and horizontal axes, shared by every movement path. The seat code zeroes
    /// them so that no input is left over after standing up.
    /// </summary>
    private float m_currentV = 0;
    private float m_currentH = 0;

    /// <summary>
    /// Grounded value from the end of the previous update. JumpingAndLanding compares it with
    /// m_isGrounded, so it must be written only after that call.
    /// </summary>
    private bool m_wasGrounded;
    /// <summary>
    /// Smoothed heading that the character faces and moves along. It is kept between steps so Slerp
    /// can turn gradually toward new input.
    /// </summary>
    private Vector3 m_currentDirection = Vector3.zero;
    /// <summary>
    /// Time.time of the last impulse. A new jump needs at least m_minJumpInterval (0.25 s) to have
    /// passed since then.
    /// </summary>
    private float m_jumpTimeStamp = 0;
    private float m_minJumpInterval = 0.25f;
    /// <summary>
    /// Latch set by Update or PlayerJump and cleared after each movement step. It lets a key press
    /// seen in a frame survive until the next physics step uses it.
    /// </summary>
    private bool m_jumpInput = false;

    /// <summary>
    /// Set false whenever DirectUpdateNew receives one of the dance commands, and reset to true at
    /// the start of that method and by Reset.
    /// </summary>
    private bool isExecuteDefault = true;
    public bool m_isGrounded;
    /// <summary>
    /// Colliders currently counted as ground. The character stops being grounded only once every
    /// one of them has left or no longer offers an upward contact.
    /// </summary>
    private List<Collider> m_collisions = new List<Collider>();
    private bool isSpaceKeyInput = false; // 当前控制的角色是否在接收空格跳跃命令
    private bool isUserInputStart = false;
    private RuntimeAnimatorController droneController;
    private RuntimeAnimatorController personController;
    [System.NonSerialized]
    public GameObject currSitPointObj = null;
    [System.NonSerialized]
    public GameObject standHintObj;
    private GameObject particleBoiling;
    /// <summary>
    /// Helper created on first use with one child, "Child Point". Moving the parent carries the
    /// child along, which gives the camera's destination when the character changes place.
    /// </summary>
    private GameObject toolPointObj;


    /// <summary>
    /// Two left clicks within timeInterval (0.2 s of real time) count as a double click.
    /// </summary>
    private double lastClickTime = 0.0f;
    private float timeInterval = 0.2f;
    /// <summary>
    /// Multiplier for keyboard axes in DirectUpdate, chosen by scene name and grounded state. In
    /// any other scene it keeps its last value, which starts at 1.
    /// </summary>
    float moveRate = 1;

    private float currRayTimeInterval = 0;
    private float maxRayTimeInterval = 1;

    private void Awake()
    {
        // Caches the Rigidbody. Update and CustomUpdate fetch it again if it is still null.
        m_rigidBody = GetComponent<Rigidbody>();
    }
    void OnEnable()
    {
        // Clears contacts and latches so a re-enabled character does not start out grounded from
        // stale collisions.
        Reset();
    }

    /// <summary>
    /// Also called from OnCollisionExit when no ground collider remains. That drops any pending
    /// jump and restores isExecuteDefault.
    /// </summary>
    public void Reset()
    {
        m_collisions.Clear();
        m_isGrounded = false;
        m_jumpInput = false;
        isSpaceKeyInput = false;
        isUserInputStart = false;
        isExecuteDefault = true;
    }
    void Start()
    {
    }
    private void OnCollisionEnter(Collision collision)
    {
        // In the WATER scene only objects tagged "Groud" count as ground. Touching one clears the
        // "Drop" animator flag and spawns a bubble effect on every such contact.
        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                m_animator.SetBool("Drop", false);
                LoadBubble();
                for (int i = 0; i < collision.contacts.Length; i++)
                {
                    // A dot product with up above 0.5 means the contact surface is tilted less
                    // than 60 degrees from horizontal. Walls and steep slopes do not ground the
                    // character.
                    if (Vector3.Dot(collision.contacts[i].normal, Vector3.up) > 0.5f)
                    {
                        if (!m_collisions.Contains(collision.collider))
                        {
                            m_collisions.Add(collision.collider);
                        }
                        m_isGrounded = true;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < collision.contacts.Length; i++)
            {
                if (Vector3.Dot(collision.contacts[i].normal, Vector3.up) > 0.5f)
                {
                    if (!m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Add(collision.collider);
                    }
                    m_isGrounded = true;
                }
            }
        }
        // Touching a collider tagged "Water" opens the water-area panel unless flying;
        // OnCollisionExit closes it under the same condition.
        if (MathCalc.currPlayerState != "Fly" && collision.gameObject.tag == "Water")
        {
            UIMgr.Ins.Open2DUI(UIType.UIEnterWaterArea);
        }
    }

    void LoadBubble()
    {
        string assetName = "Particle jiggly bubble boiling mobile";

        // Spawns the bubble particle at the character's current position at half scale. The last
        // two arguments are passed through to AssetMgr.LoadParticle as they are.
        AssetMgr.Ins.LoadParticle(assetName, null, transform.position, Vector3.one * 0.5f, true, 2.0f);
    }

    /// <summary>
    /// Re-checks ground every frame of contact, because one collider can change from floor to wall
    /// as the character moves over it.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                bool validSurfaceNormal = false;
                for (int i = 0; i < collision.contacts.Length; i++)
                {
                    if (Vector3.Dot(collision.contacts[i].normal, Vector3.up) > 0.5f)
                    {
                        validSurfaceNormal = true; break;
                    }
                }

                if (validSurfaceNormal)
                {
                    m_isGrounded = true;
                    if (!m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Add(collision.collider);
                    }
                }
                else
                {
                    // A collider that no longer offers an upward contact is dropped. Grounded is
                    // cleared only if the list is now empty, so walking along a wall while
                    // standing on another floor keeps the character grounded.
                    if (m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Remove(collision.collider);
                    }
                    if (m_collisions.Count == 0)
                    {
                        m_isGrounded = false;
                    }
                }
            }
        }
        else
        {
            bool validSurfaceNormal = false;
            for (int i = 0; i < collision.contacts.Length; i++)
            {
                if (Vector3.Dot(collision.contacts[i].normal, Vector3.up) > 0.5f)
                {
                    validSurfaceNormal = true; break;
                }
            }

            if (validSurfaceNormal)
            {
                m_isGrounded = true;
                if (!m_collisions.Contains(collision.collider))
                {
                    m_collisions.Add(collision.collider);
                }
            }
            else
            {
                if (m_collisions.Contains(collision.collider))
                {
                    m_collisions.Remove(collision.collider);
                }
                if (m_collisions.Count == 0)
                {
                    m_isGrounded = false;
                }
            }
        }
    }
    /// <summary>
    /// In the WATER scene only "Groud" colliders are removed here. The empty-list check below still
    /// runs for any collider, so leaving anything while no ground is listed resets the latches.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                if (m_collisions.Contains(collision.collider))
                {
                    m_collisions.Remove(collision.collider);
                }
                if (m_collisions.Count == 0)
                {
                    m_isGrounded = false;
                }
            }
        }
        else
        {
            if (m_collisions.Contains(collision.collider))
            {
                m_collisions.Remove(collision.collider);
            }
            if (m_collisions.Count == 0)
            {
                m_isGrounded = false;
            }
        }

        if (MathCalc.currPlayerState != "Fly" && collision.gameObject.tag == "Water")
        {
            UIMgr.Ins.Close(UIType.UIEnterWaterArea);
        }
        // With no ground colliders left, Reset also drops a jump request that was latched while
        // airborne.
        if (m_collisions.Count == 0)
        {
            Reset();
        }
    }

    /// <summary>
    /// CustomUpdate's tank variant, driven by a command rather than by Shift: PlayerCMD.Walk
    /// selects the walking scales, and PlayerCMD.Stand fires the "Land" trigger on each call that
    /// carries it.
    /// </summary>
    private void TankUpdate(float v, float h, PlayerCMD cmd)
    {
        bool walk = false;
        if (cmd == PlayerCMD.Walk)
        {
            walk = true;
        }
        if (v < 0)
        {
            if (walk)
            {
                v *= m_backwardsWalkScale;
            }
            else
            {
                v *= m_backwardRunScale;
            }
        }
        else if (walk)
        {
            v *= m_walkScale;
        }

        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        transform.position += transform.forward * m_currentV * m_moveSpeed * Time.deltaTime;
        transform.Rotate(0, m_currentH * m_turnSpeed * Time.deltaTime, 0);

        m_animator.SetFloat("MoveSpeed", m_currentV);

        if (cmd == PlayerCMD.Stand)
        {
            m_animator.SetTrigger("Land");
        }

        JumpingAndLanding();
    }

    private void DirectUpdate(float v, float h, PlayerCMD cmd)
    {
        // Unlike the other direct paths, this one does not read v, h or cmd. It moves from the
        // smoothed axes stored in m_currentV and m_currentH.
        Transform camera = Camera.main.transform;

        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;
        float tempMagnitude = direction.magnitude;

        // Removing y and rescaling keeps the length of the unflattened vector, so camera pitch
        // does not slow the character. With the camera pitched 45 degrees down and forward input
        // 1, forward is about (0, -0.707, 0.707); flattening gives length 0.707, and rescaling
        // restores it to 1.
        direction.y = 0;
        direction = direction.normalized * tempMagnitude;

        // With no input the character keeps its last heading and position, and the animator's
        // MoveSpeed is left at whatever it was last set to.
        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;
            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }
        JumpingAndLanding();
    }

    /// <summary>
    /// Path used by CustomUpdate in the "Run" state. A Walk command scales both axes by 0.6 before
    /// smoothing, and the direction is built from the main camera the same way as in DirectUpdate.
    /// </summary>
    private void DirectUpdateNew(float v, float h, string currentUserId, string position, PlayerCMD cmd)
    {
        Transform camera = Camera.main.transform;

        bool walk = false;
        if (cmd == PlayerCMD.Walk)
        {
            walk = true;
        }
        else
        {
            walk = false;
        }
        if (walk)
        {
            v *= m_walkScale;
            h *= m_walkScale;
        }

        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;
        float tempMagnitude = direction.magnitude;

        direction.y = 0;
        direction = direction.normalized * tempMagnitude;

        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);
            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            // The local user integrates its own movement. For any other user, position is a
            // "x:y:z" string parsed with the invariant culture it is written in and set directly.
            if (GameStart.CurrentUserId.Equals(currentUserId))
            {
                transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;
            }
            else
            {
                // The position string must hold at least three ':'-separated numbers in invariant
                // format, such as "1.5:0:-2". float.Parse throws on text it cannot read.
                string[] positionArray = position.Split(":");
                transform.position = new Vector3(float.Parse(positionArray[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[2], System.Globalization.CultureInfo.InvariantCulture));
            }
            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }
        JumpingAndLanding();

        // The smoothed axes decay over several steps, so a Stand command sets MoveSpeed to zero at
        // once instead of waiting for the movement block to stop.
        if (cmd == PlayerCMD.Stand)
        {
            m_animator.SetFloat("MoveSpeed", 0);
        }

        isExecuteDefault = true;
        // Each dance command fires its own named trigger and marks the default behaviour as off
        // for this call.
        if (cmd == PlayerCMD.Dance1)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("Bryce - Hip Hop Dancing");
        }
        if (cmd == PlayerCMD.Dance2)
        {
            m_animator.SetTrigger("BellyDancing");
            isExecuteDefault = false;
        }
        if (cmd == PlayerCMD.Dance3)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("MacarenaDancing");
        }
        if (cmd == PlayerCMD.Dance4)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("RumbaDancing");

        }
        
        if (cmd == PlayerCMD.Dance6)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("Bryce - Flair");

        }
        // Whenever CommonFunction.IsOnWaterLayer returns true for this transform, the
        // "RumbaDancing" trigger fires on every call, whatever the command.
        if (CommonFunction.IsOnWaterLayer(transform))
        {
            m_animator.SetTrigger("RumbaDancing");
        }
    }

    /// <summary>
    /// Only the local user's input moves the character here. Any other user is snapped to the
    /// parsed position, and no rotation or animator value is changed for them.
    /// </summary>
    private void FlyUpdate(float v, float h, string currentUserId, string position, PlayerCMD cmd)
    {
        if (GameStart.CurrentUserId.Equals(currentUserId))
        {
            Transform camera = Camera.main.transform;

            m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
            m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

            Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;
            float tempMagnitude = direction.magnitude;

            direction.y = 0;
            direction = direction.normalized * tempMagnitude;

            // The Up and Down commands are handled inside this block, so they take effect only
            // while the smoothed horizontal direction is non-zero.
            if (direction != Vector3.zero)
            {
                m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);
                // Up replaces the heading with straight up only below a height of 150, and Down
                // with straight down only above 5. Outside those bounds the horizontal heading is
                // kept.
                if (cmd == PlayerCMD.Up)
                {
                    if (transform.position.y < 150)
                        m_currentDirection = Vector3.up;
                }
                else if (cmd == PlayerCMD.Down)
                {
                    if (transform.position.y > 5)
                        m_currentDirection = Vector3.down;
                }
                // Shift gives 20 times m_moveSpeed and no Shift gives 10 times; with the default
                // speed of 3 that is 60 or 30 units per second along the heading.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    if (GameStart.CurrentUserId.Equals(currentUserId))
                    {
                        transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 20f;
                    }
                    else
                    {
                        string[] positionArray = position.Split(":");
                        transform.position = new Vector3(float.Parse(positionArray[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    if (GameStart.CurrentUserId.Equals(currentUserId))
                    {
                        transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 10f;
                    }
                    else
                    {
                        string[] positionArray = position.Split(":");
                        transform.position = new Vector3(float.Parse(positionArray[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }

        }
        else
        {
            string[] positionArray = position.Split(":");
            transform.position = new Vector3(float.Parse(positionArray[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(positionArray[2], System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    private void Update()
    {
        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody>();
        }
        if (standHintObj != null)//使站立提示恒帮向相机
        {
            standHintObj.transform.LookAt(Camera.main.transform.position);

        }

        // GetKey, not GetKeyDown, so holding Space re-latches after each physics step clears the
        // latch. The 0.25 s cooldown, and outside WATER the ground check, limit how often an
        // impulse actually happens.
        if (!LocalData.isOtherInterac && LocalData.isCanCtrlUser && MathCalc.currPlayerState != "Fly" && !m_jumpInput && Input.GetKey(KeyCode.Space))
        {
            m_jumpInput = true;
        }

        // Any movement key or Space pressed while seated starts the stand-up sequence.
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D) ||
            Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) ||
            Input.GetKeyDown(KeyCode.Space))
        {
            if (LocalData.isSitDown)//从座位上站起
            {
                StopSitAnim();

                // Camera controllers are switched off so the DOTween moves below are the only
                // thing moving the camera until the callback turns them back on.
                Camera.main.GetComponent<CameraController>().enabled = false;
                Camera.main.GetComponent<FreeForm>().enabled = false;

                if (toolPointObj == null)
                {
                    toolPointObj = new GameObject("Tool Point");
                    toolPointObj.transform.parent = null;

                    if (toolPointObj.transform.childCount == 0)
                    {
                        GameObject childPointObj = new GameObject("Child Point");
                        childPointObj.transform.parent = toolPointObj.transform;
                        childPointObj.transform.localScale = Vector3.one;
                        childPointObj.transform.localPosition = Vector3.zero;
                        childPointObj.transform.localEulerAngles = Vector3.zero;
                    }
                }
                // Places the helper at the seat and pins its child to the camera's world position.
                // Then both the character and the helper jump to the stand target, which carries
                // the child along by the same offset. From seat (0,0,0) to target (1,0,0) with the
                // camera at (0,2,-3), the camera heads for (1,2,-3).
                toolPointObj.transform.position = Camera.main.transform.position;
                toolPointObj.transform.eulerAngles = Camera.main.transform.eulerAngles;
                toolPointObj.transform.position = transform.position;
                toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;

                transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                toolPointObj.transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                Vector3 offset = Vector3.up * 1.3f;

                Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 0.4f);
                // The look-at tween (0.5 s) outlasts the move (0.4 s), so this callback runs after
                // both. It restores physics, the collider, control flags, scene input and camera
                // controllers, and clears the seat.
                Camera.main.transform.DODynamicLookAt(transform.position + offset, 0.5f).OnComplete(() =>
                {
                    GetComponent<Rigidbody>().isKinematic = false;
                    GetComponent<Collider>().enabled = true;
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isSitDown = false;
                    m_currentH = 0;
                    m_currentV = 0;

                    EditorSpaceMgr.Ins.runtimeSceneInput.enabled = true;
                    Camera.main.GetComponent<CameraController>().enabled = true;
                    Camera.main.GetComponent<FreeForm>().enabled = true;
                    currSitPointObj = null;
                });
            }
        }



        // lastClickTime is updated on every click that reaches this block, so a third quick click
        // pairs with the second and counts as another double click.
        if (Input.GetMouseButtonDown(0) && MathCalc.currPlayerState != "Fly" && LocalData.isCanDoubleClick)
        {
            if (Time.realtimeSinceStartup - lastClickTime < timeInterval)
            {
                Debugger.Log("Double click");
                // A double click over UI returns before lastClickTime is updated, and the rest of
                // Update is skipped for this frame.
                if (ToolMgr.Ins.WhetherSelectedUI())
                {
                    return;
                }
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); //创建一条射线，源为touch或TouchPad的位置
                RaycastHit hit;                      //射线点碰撞的地方

                // Bit shifts build a mask of layers 3 and 21, so the ray ignores every other
                // layer.
                LayerMask layerMask = 1 << 3 | 1 << 21;

                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
                {
                    if (hit.collider.tag == "Sit")
                    {
                        // Blocks further double clicks until the camera tween completes, so a
                        // second seat cannot be chosen mid-transition.
                        LocalData.isCanDoubleClick = false;

                        EditorSpaceMgr.Ins.runtimeSceneInput.enabled = false;
                        currSitPointObj = hit.collider.gameObject;

                        // A kinematic body with its collider off is not pushed by physics. With
                        // isOtherInterac set, FixedUpdate also stops reading keys and only lets
                        // MoveSpeed fade.
                        GetComponent<Rigidbody>().isKinematic = true;
                        GetComponent<Collider>().enabled = false;

                        Camera.main.GetComponent<CameraController>().enabled = false;
                        Camera.main.GetComponent<FreeForm>().enabled = false;

                        LocalData.isOtherInterac = true;

                        LocalData.isCanCtrlUser = false;
                        LocalData.isSitDown = true;

                        transform.eulerAngles = currSitPointObj.transform.eulerAngles;

                        if (toolPointObj == null)
                        {
                            toolPointObj = new GameObject("Tool Point");
                            toolPointObj.transform.parent = null;

                            if (toolPointObj.transform.childCount == 0)
                            {
                                GameObject childPointObj = new GameObject("Child Point");
                                childPointObj.transform.parent = toolPointObj.transform;
                                childPointObj.transform.localScale = Vector3.one;
                                childPointObj.transform.localPosition = Vector3.zero;
                                childPointObj.transform.localEulerAngles = Vector3.zero;
                            }
                        }
                        // Same helper trick as standing up: the child starts at the camera, and
                        // moving the helper from the character to the seat gives a camera target
                        // shifted by the character's displacement.
                        toolPointObj.transform.position = transform.position;
                        toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;



                        transform.position = currSitPointObj.transform.position;
                        toolPointObj.transform.position = currSitPointObj.transform.position;

                        PlaySitAnim();

                        Vector3 offset = Vector3.up * 1.3f;

                        Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 1f).SetEase(Ease.InOutCubic);
                        // On completion only the camera and double clicking are restored. Movement
                        // stays off until a movement key or Space runs the stand-up branch above.
                        Camera.main.transform.DODynamicLookAt(transform.position + offset, 1.2f).OnComplete(() =>
                        {
                            Camera.main.GetComponent<CameraController>().enabled = true;
                            Camera.main.GetComponent<FreeForm>().enabled = true;
                            LocalData.isCanDoubleClick = true;
                        });
                    }
                }

            }
            lastClickTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Sets the jump latch under the same conditions as the Space key in Update, for callers
    /// outside this class.
    /// </summary>
    public void PlayerJump()
    {
        if (!LocalData.isOtherInterac && LocalData.isCanCtrlUser && MathCalc.currPlayerState != "Fly" && !m_jumpInput)
        {
            m_jumpInput = true;
        }
    }

    /// <summary>
    /// Coroutine that uses the prefab cached in AssetMgr when present, otherwise loads it through
    /// YooAssets and waits on the handle. It then parents an instance 1.6 units above the
    /// character.
    /// </summary>
    IEnumerator IECreateStandHintObj()
    {

        string assetName = "StandHint";

        Dictionary<string, UnityEngine.Object> dicTemp = AssetMgr.Ins.assetObjsDict;
        if (dicTemp.ContainsKey(assetName))
        {
            standHintObj = Instantiate(dicTemp[assetName] as GameObject);
            standHintObj.name = assetName;
        }
        else
        {
            YooAsset.AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return handle;
            // The dictionary is checked again after the yield, since the same key may have been
            // added while the load was running. Add would throw on a duplicate key.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
            }
            standHintObj = Instantiate(handle.AssetObject as GameObject);
            standHintObj.name = handle.AssetObject.name;
        }
        standHintObj.transform.parent = transform;
        standHintObj.transform.localPosition = Vector3.zero + Vector3.up * 1.6f;
        standHintObj.transform.localEulerAngles = Vector3.zero;
        standHintObj.transform.localScale = Vector3.one * 1f;
    }


    IEnumerator IEDelaySetPlayerOnSitPoint()
    {
        yield return new WaitForSeconds(0.1f);
    }

    public void PlaySitAnim()
    {
        // Root motion is off while seated, so the sitting animation does not move the character
        // away from the seat position.
        m_animator.applyRootMotion = false;
        m_animator.SetBool("Sitting Idle", true);
    }

    public void StopSitAnim()
    {
        m_animator.applyRootMotion = true;
        m_animator.SetBool("Sitting Idle", false);
    }

    private void FixedUpdate()
    {
        if (LocalData.currSceneName == "WATER")
        {
            // In the WATER scene height is held between -20 and 500; for example y = -35 becomes
            // -20, while x and z are left as they are.
            float clampY = Mathf.Clamp(transform.position.y, -20, 500);
            transform.position = new Vector3(transform.position.x, clampY, transform.position.z);
        }

        if (!LocalData.isOtherInterac)
        {
            if (LocalData.isCanCtrlUser && MathCalc.currPlayerState != "Fly")
            {
                // Grounded is written before movement so the animator matches the state that
                // JumpingAndLanding compares against.
                m_animator.SetBool("Grounded", m_isGrounded);

                switch (m_controlMode)
                {
                    case ControlMode.Tank:
                        TankUpdate();
                        break;

                    case ControlMode.Direct:
                        DirectUpdate();
                        break;

                    default:
                        Debugger.LogError("Unsupported state");
                        break;
                }
                // Stored after JumpingAndLanding has compared the two values, so a change in
                // grounded state is seen exactly once. The jump latch is cleared so one press asks
                // for one impulse.
                m_wasGrounded = m_isGrounded;
                m_jumpInput = false;
            }
        }
        else if (MathCalc.currPlayerState != "Fly")
        {
            // While seated or otherwise interacting, MoveSpeed eases toward zero by a factor of
            // Time.deltaTime * 2 (0.04 per 0.02 s step), fading out the walk animation.
            float curV = Mathf.Lerp(m_animator.GetFloat("MoveSpeed"), 0f, Time.deltaTime * 2);
            m_animator.SetFloat("MoveSpeed", curV);
        }
    }

    /// <summary>
    /// Keyboard tank mode. Shift walks here: full backward input gives -0.16 with Shift and -0.66
    /// without, and full forward with Shift gives 0.6.
    /// </summary>
    private void TankUpdate()
    {
        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");

        bool walk = Input.GetKey(KeyCode.LeftShift);

        if (v < 0)
        {
            if (walk)
            {
                v *= m_backwardsWalkScale;
            }
            else
            {
                v *= m_backwardRunScale;
            }
        }
        else if (walk)
        {
            v *= m_walkScale;
        }

        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        transform.position += transform.forward * m_currentV * m_moveSpeed * Time.deltaTime;
        transform.Rotate(0, m_currentH * m_turnSpeed * Time.deltaTime, 0);

        m_animator.SetFloat("MoveSpeed", m_currentV);

        JumpingAndLanding();
    }

    /// <summary>
    /// Working values for DirectUpdate, kept as fields; other methods use locals of the same name
    /// for direction.
    /// </summary>
    float vRate;
    float hRate;
    private Vector3 direction;
    /// <summary>
    /// Scales the axes by moveRate for the scene and grounded state, and by 1/0.6 with Shift. On
    /// GROUND, in the air with Shift, a full axis targets 1 × 2.5 / 0.6 ≈ 4.17.
    /// </summary>
    private void DirectUpdate()
    {
        vRate = Input.GetAxis("Vertical");
        hRate = Input.GetAxis("Horizontal");

        if (LocalData.currSceneName == "WATER")
        {

            if (m_isGrounded)
            {
                moveRate = 0.7f;
            }
            else
            {
                moveRate = 5;
            }
        }

        if (LocalData.currSceneName == "GROUND")
        {
            if (m_isGrounded)
            {
                moveRate = 1;
            }
            else
            {
                moveRate = 2.5f;
            }
        }

        if (LocalData.currSceneName == "EDITORSPACE")
        {
            if (m_isGrounded)
            {
                moveRate = 1;
            }
            else
            {
                moveRate = 8;
            }
        }
        vRate = vRate * moveRate;
        hRate = hRate * moveRate;

        Transform camera = Camera.main.transform;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            vRate /= m_walkScale;
            hRate /= m_walkScale;
        }

        m_currentV = Mathf.Lerp(m_currentV, vRate, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, hRate, Time.deltaTime * m_interpolation);

        direction = camera.forward * m_currentV + camera.right * m_currentH;
        float tempMagnitude = direction.magnitude;

        direction.y = 0;
        direction = direction.normalized * tempMagnitude;

        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            // The extra 0.4 factor slows keyboard movement. Grounded on GROUND with full forward
            // input and a level camera, the speed settles at 3 × 0.4 = 1.2 units per second.
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 0.4f;
            // Receives the unclamped direction length, so MoveSpeed can exceed 1; in the air in
            // WATER a full axis drives it toward 5.
            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }
        JumpingAndLanding();
    }

    private void JumpingAndLanding()
    {
        // The cooldown applies in every scene. Outside WATER the character must also be grounded,
        // while in WATER it can push upward again every 0.25 s without touching ground.
        bool jumpCooldownOver = (Time.time - m_jumpTimeStamp) >= m_minJumpInterval;

        if (LocalData.currSceneName == "WATER")
        {
            if (jumpCooldownOver && m_jumpInput)
            {
                m_jumpTimeStamp = Time.time;
                m_rigidBody.AddForce(Vector3.up * m_jumpForce * 1.5f, ForceMode.Impulse);
            }
        }
        else
        {
            if (jumpCooldownOver && m_isGrounded && m_jumpInput)
            {
                m_jumpTimeStamp = Time.time;
                m_rigidBody.AddForce(Vector3.up * m_jumpForce, ForceMode.Impulse);
            }
        }

        // Grounded changing from false to true fires a landing trigger, and true to false a jump
        // trigger. Walking off a ledge therefore fires "Jump" too, not only an impulse.
        if (!m_wasGrounded && m_isGrounded)
        {
            if (LocalData.currSceneName == "WATER")
            {
                m_animator.SetTrigger("SwimmingLand");
            }
            else
            {
                m_animator.SetTrigger("Land");
            }
        }

        if (!m_isGrounded && m_wasGrounded)
        {
            if (LocalData.currSceneName == "WATER")
            {
                m_animator.SetTrigger("SwimmingJump");
            }
            else
            {
                m_animator.SetTrigger("Jump");
            }
        }
    }

    /// <summary>
    /// Runs FlyUpdate in the "Fly" state and the full movement path in the "Run" state; in any
    /// other state the call does nothing. In "Run" the Animator and Rigidbody are fetched when null
    /// and the body is made non-kinematic.
    /// </summary>
    public void CustomUpdate(float curV, float curH, string currentUserId, string position, PlayerCMD cmd)
    {
        if (MathCalc.currPlayerState == "Fly")
        {
            FlyUpdate(curV, curH, currentUserId, position, cmd);
        }
        if (MathCalc.currPlayerState == "Run")
        {
            if (m_animator == null)
            {
                m_animator = this.gameObject.GetComponent<Animator>();
            }
            if (m_rigidBody == null)
            {
                m_rigidBody = this.gameObject.GetComponent<Rigidbody>();
            }
            isUserInputStart = true;

            if (m_rigidBody != null)
            {
                m_rigidBody.isKinematic = false;
            }

            // Below a local height of -12 the character is moved back to y = 5, with gravity off
            // during the move.
            if (transform.localPosition.y < -12 && m_rigidBody != null)
            {
                m_rigidBody.useGravity = false;
                transform.position = new Vector3(transform.localPosition.x, 5, transform.position.z);
                m_rigidBody.useGravity = true;
            }

            // isSpaceKeyInput follows the command on each call. The jump latch used by
            // JumpingAndLanding is not set here.
            if (cmd == PlayerCMD.Jump)
            {
                isSpaceKeyInput = true;
            }
            else
            {
                isSpaceKeyInput = false;
            }
            // Animator parameters are written only once the Animator is initialized.
            if (m_animator.isInitialized)
            {
                m_animator.SetBool("Grounded", m_isGrounded);
            }


            switch (m_controlMode)
            {
                case ControlMode.Tank:
                    TankUpdate(curV, curH, cmd);
                    break;

                case ControlMode.Direct:
                    DirectUpdateNew(curV, curH, currentUserId, position, cmd);
                    break;

                default:
                    Debugger.LogError("Unsupported state");
                    break;
            }
            // Same ordering as FixedUpdate: the grounded history is stored after the landing
            // check, then the jump latch is cleared.
            m_wasGrounded = m_isGrounded;
            m_jumpInput = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the first SphereCollider on the other object counts, so larger or extra spheres on
        // the same NPC do not open the panel. The object must carry at least one SphereCollider.
        if (other.tag == "NPC" && other == other.GetComponents<SphereCollider>()[0])
        {
            if (!LocalData.isCompleteAnswerQuest)
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnswerQuestion);
            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UITeleportTreaHunt);
            }
        }

        if (other.tag == "Treasure")
        {
            // The chest's first sphere opens the tool panel when NetData.notBoughtLandHint is
            // empty, and otherwise shows that hint text.
            if (other == other.GetComponents<SphereCollider>()[0] && MathCalc.currPlayerState != "Fly")
            {
                if (string.IsNullOrEmpty(NetData.notBoughtLandHint))
                {
                    UIMgr.Ins.Open2DUI(UIType.UISelectTool);
                }
                else
                {
                    UIMgr.Ins.Open2DUI(UIType.UIStaticTip2D, NetData.notBoughtLandHint);
                }

            }
            // The chest's second sphere casts a ray down from y = 10000 at the chest's x and z,
            // skipping layers 8, 9, 11 and 13. This branch reads index 1, so every Treasure
            // trigger object needs at least two SphereColliders.
            if (other == other.GetComponents<SphereCollider>()[1])
            {
                Ray ray = new Ray(new Vector3(other.gameObject.transform.position.x, 10000, other.gameObject.transform.position.z), -Vector3.up);
                RaycastHit hit;
                LayerMask layerMask = ~(1 << 8 | 1 << 9 | 1 << 11 | 1 << 13);
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
                {
                    // When the first surface hit is not tagged "Groud", the chest's position is
                    // passed to SetBornPos.SetTrigDetecPos; otherwise it is only logged.
                    if (hit.collider.tag != "Groud")
                    {
                        Vector3 trigPos = other.gameObject.transform.position;
                        other.GetComponent<SetBornPos>().SetTrigDetecPos(trigPos);
                        Debugger.Log("<color=yellow>The treasure chest is not on the ground===========" + hit.collider.tag + "</color>");
                    }
                    else
                    {
                        Debugger.Log("<color=yellow>The treasure chest is on the ground===========" + hit.collider.tag + "</color>");
                    }
                }
            }
        }
        if (other.tag == "Coin")
        {
            AudioMgr.Ins.PlaySpecificAudio_VolumeAnim("GetCoin", false);

            TreasureMgr.Ins.AddPlayerCoinsNumber();

            // Untagging and disabling the coin's collider stops it from being counted again while
            // CoinItem moves it toward the player.
            other.tag = "Untagged";
            other.enabled = false;
            other.GetComponent<CoinItem>().StartMoveToPlayer(transform);
        }

        if (other.tag == "Elevetor")
        {
            // The entered object is stored in shared LocalData for the elevator panel. It is
            // cleared on exit.
            LocalData.currEnterElevatorObj = other.gameObject;
            UIMgr.Ins.Open2DUI(UIType.UIElevatorControl);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "NPC")
        {
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Mirrors OnTriggerEnter: the same first-sphere rule applies, and the flag read at exit
        // time chooses which panel to close.
        if (other.tag == "NPC" && other == other.GetComponents<SphereCollider>()[0])
        {
            if (!LocalData.isCompleteAnswerQuest)
            {
                UIMgr.Ins.Close(UIType.UIAnswerQuestion);
            }
            else
            {
                UIMgr.Ins.Close(UIType.UITeleportTreaHunt);
            }
        }

        // The panel to close is chosen from NetData.notBoughtLandHint at exit time, in the same
        // way as when it was opened.
        if (other.tag == "Treasure" && other == other.GetComponents<SphereCollider>()[0])
        {
            if (MathCalc.currPlayerState != "Fly")
            {
                if (string.IsNullOrEmpty(NetData.notBoughtLandHint))
                {
                    UIMgr.Ins.Close(UIType.UISelectTool);
                }
                else
                {
                    UIMgr.Ins.Close(UIType.UIStaticTip2D);
                }
            }
        }

        if (other.tag == "Elevetor")
        {
            UIMgr.Ins.Close(UIType.UIElevatorControl);
            LocalData.currEnterElevatorObj = null;
        }
    }
}
