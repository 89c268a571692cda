/*
 * Drives a networked avatar's movement, jumping, grounding and dance animations on top of Mirror.
 * For the local player, FixedUpdate reads the keyboard axes and moves the transform in Tank or
 * Direct mode. CustomUpdate is a second, externally called path that takes axis values, a user id,
 * a command and an "x:y:z" position string: it moves the avatar itself when the id is the current
 * user's and otherwise snaps it to the given position. Both paths end in JumpingAndLanding, which
 * reads the grounding state that the collision callbacks keep in m_collisions and m_isGrounded.
 * Update caches the local player's MirrorPlayer, which FixedUpdate, the triggers and CustomUpdate
 * all read, so it must run before them. Update also latches jump input, watches for the end of a
 * dance clip, and sends the position to the server every five seconds.
 */
using MS;
using Mirror;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Unity.Mathematics;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using YooAsset;

/// <summary>
/// A NetworkBehaviour, so isLocalPlayer separates the avatar this client controls from copies of
/// other players. Most callbacks return early for non-local copies.
/// </summary>
public class NetPlayerControl : NetworkBehaviour
{
    /// <summary>
    /// Tank moves along the avatar's own forward axis and turns with the horizontal axis. Direct
    /// moves relative to the main camera and turns the avatar to face the way it moves.
    /// </summary>
    private enum ControlMode
    {
        Tank,
        Direct
    }

    /// <summary>
    /// Base speed multiplier; each movement method multiplies it by a direction and Time.deltaTime,
    /// and some also apply extra factors.
    /// </summary>
    public float m_moveSpeed = 1f;
    /// <summary>
    /// Degrees per second of turning in Tank mode at a full horizontal input of 1.
    /// </summary>
    public float m_turnSpeed = 120f;
    /// <summary>
    /// Upward impulse used by JumpingAndLanding; the WATER scene uses 1.5 times this value.
    /// </summary>
    public float m_jumpForce = 4f;

    /// <summary>
    /// The switches in FixedUpdate and CustomUpdate pick the update method from this value.
    /// </summary>
    private NetPlayerControl.ControlMode m_controlMode = NetPlayerControl.ControlMode.Direct;

    public Animator m_animator;
    /// <summary>
    /// Built lazily in Update from m_animator's controller once the animator exists.
    /// </summary>
    private AnimatorOverrideController overrideController;
    public Rigidbody m_rigidBody;
    /// <summary>
    /// Smoothed vertical and horizontal inputs, eased toward the raw axis values each step by Lerp
    /// with factor deltaTime * m_interpolation.
    /// </summary>
    public float m_currentV;
    public float m_currentH;
    /// <summary>
    /// Smoothed heading. Direct and Fly updates Slerp it toward the target direction, then face and
    /// move along it.
    /// </summary>
    public Vector3 m_currentDirection = Vector3.zero;
    /// <summary>
    /// Smoothing rate per second. At deltaTime 0.02 the Lerp factor is 0.3, so a value goes 0 to
    /// 0.3 to 0.51 over two steps toward 1. OnDisable sets it to 0, which makes Lerp return its
    /// start value, and OnEnable restores 15.
    /// </summary>
    private float m_interpolation = 15f;
    /// <summary>
    /// Forward walk multiplier, also used on both axes by DirectUpdateNew. In the keyboard
    /// DirectUpdate it is a divisor instead: 1 / 0.6 is about 1.67.
    /// </summary>
    private float m_walkScale = 0.6f;
    /// <summary>
    /// Backward multipliers in Tank mode: full reverse input -1 becomes -0.16 when walking or -0.66
    /// when running.
    /// </summary>
    private float m_backwardsWalkScale = 0.16f;
    private float m_backwardRunScale = 0.66f;

    /// <summary>
    /// Grounding state of the previous movement step. It is copied from m_isGrounded after each
    /// step so JumpingAndLanding can detect take-off and landing edges.
    /// </summary>
    public bool m_wasGrounded;

    /// <summary>
    /// Set when jump is pressed. OnCollisionExit uses it to choose between ungrounding now and
    /// ungrounding after the two-second IEDelayJump wait. Outside WATER it is cleared on any new
    /// collision.
    /// </summary>
    public bool isInputJump;

    /// <summary>
    /// Time.time of the last jump impulse; a new impulse needs at least m_minJumpInterval (0.25 s)
    /// since then.
    /// </summary>
    private float m_jumpTimeStamp = 0;
    private float m_minJumpInterval = 0.25f;
    /// <summary>
    /// A one-step latch: Update or PlayerJump set it, and FixedUpdate or CustomUpdate clear it
    /// after the movement step has passed it to JumpingAndLanding.
    /// </summary>
    public bool m_jumpInput;

    /// <summary>
    /// Colliders currently counted as floor. The stay and exit paths clear m_isGrounded only when
    /// this list becomes empty, so one remaining floor keeps the avatar grounded.
    /// </summary>
    private List<Collider> m_collisions = new List<Collider>();

    /// <summary>
    /// Set true at the start of each DirectUpdateNew call and by Reset; cleared for that call by
    /// the dance commands Dance1 to Dance4 and Dance6.
    /// </summary>
    public bool isExecuteDefault = true;
    public bool m_isGrounded;

    public bool isSpaceKeyInput;    //input input space key.

    public bool isUserInputStart; //wait for user input.

    private RuntimeAnimatorController droneController;
    private RuntimeAnimatorController personController;

    [System.NonSerialized]
    public GameObject currSitPointObj;

    /// <summary>
    /// Created by IECreateStandHintObj. The local player's Update turns it to face the main camera
    /// each frame.
    /// </summary>
    [System.NonSerialized]
    public GameObject standHintObj;

    /// <summary>
    /// Mirror calls this on clients when the object spawns. Update and CustomUpdate also fetch the
    /// Rigidbody later if it is still null here.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        m_rigidBody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// A Mirror command: called on the client, it runs on the server, and the server's write to the
    /// SyncVar below is replicated to clients.
    /// </summary>
    [Command]
    private void CmdRefreshLocation(double3 newValue)
    {
        this.CurrentLocation = newValue;
    }

    /// <summary>
    /// Written only through CmdRefreshLocation. OtherPlayerControl reads each instance's copy, cast
    /// to float, to compare distances between players.
    /// </summary>
    [SyncVar]
    public double3 CurrentLocation = new double3(0, 0, 0);

    GameObject particleBoiling = null;

    /// <summary>
    /// Reset runs before the interpolation rate is restored, so a re-enabled avatar starts
    /// ungrounded with no latched jump and no remembered floor colliders.
    /// </summary>
    private void OnEnable()
    {
        Reset();
        m_interpolation = 15;
    }

    private void OnDisable()
    {
        m_interpolation = 0;
    }

    /// <summary>
    /// Clears the whole floor list and the grounding and input flags, not just one collider. It is
    /// called on enable and from OnCollisionExit.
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

    /// <summary>
    /// The most recent collision that ended. IEDelayJump reads it two seconds later, so a newer
    /// exit in between replaces the collider it removes.
    /// </summary>
    private Collision currCollision;

    private void Start()
    {
    }

    /// <summary>
    /// Counts a new contact as floor when any contact normal lies within 60 degrees of straight up.
    /// In the WATER scene only colliders tagged "Groud" count, and landing on them also clears
    /// "Drop" and spawns a bubble effect; in other scenes any collider counts.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!isLocalPlayer)
        {
            return;
        }

        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                m_animator.SetBool("Drop", false);

                // Runs on every entry into a "Groud" collider in WATER, so each landing spawns a
                // new effect.
                LoadBubble();

                ContactPoint[] contactPoints = collision.contacts;
                for (int i = 0; i < contactPoints.Length; i++)
                {
                    // Dot with up is the cosine of the normal's tilt. A 45 degree slope gives
                    // 0.707 and counts as floor; a wall gives 0 and a ceiling gives -1, so neither
                    // counts.
                    if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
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
            // Outside WATER any contact clears the jump flag, so a later exit defers ungrounding
            // through IEDelayJump instead of doing it at once.
            StopCoroutine(IEDelayJump());

            isInputJump = false;

            ContactPoint[] contactPoints = collision.contacts;
            for (int i = 0; i < contactPoints.Length; i++)
            {
                if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
                {
                    if (!m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Add(collision.collider);
                    }
                    m_isGrounded = true;
                }
            }
        } 
        // Touching a "Water" tagged collider opens the water-area prompt, but not while flying;
        // OnCollisionExit closes it.
        if (collision.gameObject.tag == "Water" && this.mirrorPlayer.currPlayerState != "Fly")
        {
            UIMgr.Ins.Open2DUI(UIType.UIEnterWaterArea);
        }
    }


    /// <summary>
    /// Asks AssetMgr to place the named particle at the avatar's current position at half scale.
    /// The last two arguments are passed through as written.
    /// </summary>
    private void LoadBubble()
    {
        string particleName = "Particle jiggly bubble boiling mobile";
        AssetMgr.Ins.LoadParticle(particleName, null, this.transform.position, Vector3.one * 0.5f, true, 2.0f);
    }

    /// <summary>
    /// Re-checks grounding on every physics step while touching. A collider with a floor-like
    /// contact is added and grounds the avatar; one without is removed, and grounding is lost only
    /// if no floor collider is left. For example, brushing a wall while standing on a floor removes
    /// only the wall, so the count stays 1 and the avatar stays grounded.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        if (!isLocalPlayer)
        {
            return;
        }

        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                ContactPoint[] contactPoints = collision.contacts;

                // The loop stops at the first floor-like contact, because one is enough to count
                // the whole collider.
                bool validSurface = false;

                for (int i = 0; i < contactPoints.Length; i++)
                {
                    if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
                    {
                        validSurface = true;
                        break;
                    }
                }
                if (validSurface)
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
                    // Count 0 means no floor remains; a second floor collider still in the list
                    // keeps m_isGrounded true.
                    if (m_collisions.Count == 0)
                    {
                        m_isGrounded = false;
                    }
                }
            }
        }
        else
        {
            ContactPoint[] contactPoints = collision.contacts;

            bool validSurface = false;

            for (int i = 0; i < contactPoints.Length; i++)
            {
                if (Vector3.Dot(contactPoints[i].normal, Vector3.up) > 0.5f)
                {
                    validSurface = true;
                    break;
                }
            }
            if (validSurface)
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
    /// Leaving a collider after a jump removes it from the floor list at once and resets all state.
    /// Leaving without a jump restarts IEDelayJump, which removes the collider two seconds later,
    /// so ordinary contact changes do not unground the avatar right away.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        StopCoroutine(IEDelayJump());
        // Stored for IEDelayJump, which runs after this callback has returned.
        currCollision = collision;

        if (isInputJump)
        {
            if (LocalData.currSceneName == "WATER")
            {
                if (currCollision.gameObject.tag == "Groud")
                {
                    if (m_collisions.Contains(currCollision.collider))
                    {
                        m_collisions.Remove(currCollision.collider);
                    }
                    if (m_collisions.Count == 0)
                    {
                        m_isGrounded = false;
                    }
                }
            }
            else
            {
                if (m_collisions.Contains(currCollision.collider))
                {
                    m_collisions.Remove(currCollision.collider);
                }
                if (m_collisions.Count == 0)
                {
                    m_isGrounded = false;
                }
            }

            // The water prompt opened by OnCollisionEnter is closed here only on the jump path and
            // only when not flying.
            if (this.mirrorPlayer.currPlayerState != "Fly" && currCollision.gameObject.tag == "Water")
            {
                UIMgr.Ins.Close(UIType.UIEnterWaterArea);
            }
            Reset();
        }
        else
        {
            StopCoroutine(IEDelayJump());
            StartCoroutine(IEDelayJump());
        }

        // Leaving a "Groud" or "Space" collider resets at once whatever the jump state. This
        // clears m_isGrounded even though IEDelayJump was just started above.
        if (collision.gameObject.tag == "Groud" || collision.gameObject.tag == "Space")
        { 
            Debugger.Log("collision.gameObject.tag====="+ collision.gameObject.tag);
            Reset();
        }

    }

    /// <summary>
    /// Waits two seconds, then applies the same per-scene removal as the jump path of
    /// OnCollisionExit to currCollision. In WATER only "Groud" colliders are removed.
    /// </summary>
    IEnumerator IEDelayJump()
    {
        yield return new WaitForSeconds(2.0f);
        if (LocalData.currSceneName == "WATER")
        {
            if (currCollision.gameObject.tag == "Groud")
            {
                if (m_collisions.Contains(currCollision.collider))
                {
                    m_collisions.Remove(currCollision.collider);
                }
                if (m_collisions.Count == 0)
                {
                    m_isGrounded = false;
                }
            }
        }
        else
        {
            if (m_collisions.Contains(currCollision.collider))
            {
                m_collisions.Remove(currCollision.collider);
            }
            if (m_collisions.Count == 0)
            {
                m_isGrounded = false;
            }
        }
    }

    /// <summary>
    /// Tank movement driven by given inputs, used by CustomUpdate. A Walk command acts as the walk
    /// toggle, and a Stand command fires "Land". For example, v = -1 with Walk becomes -0.16 and
    /// without Walk becomes -0.66; a positive v with Walk is scaled by 0.6.
    /// </summary>
    private void TankUpdate(float v, float h, PlayerCMD cmd)
    {
        bool walkToggle = false;

        if (cmd == PlayerCMD.Walk)
        {
            walkToggle = true;
        }

        // We can walk forward and backwards, but not very quickly. We can also strafe
        // Scale the current movement speed by either the backwards or running multiplier,
        // depending on which way we're going
        if (v < 0)
        {
            // Backwards
            if (walkToggle)
            {
                v *= m_backwardsWalkScale;
            }
            else
            {
                v *= m_backwardRunScale;
            }
        }
        else if (walkToggle)
        {
            // Forwards
            v *= m_walkScale;
        }

        // Lerp currentV and currentH towards v and h depending on how quickly we want to change direction
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        // With deltaTime 0.02 and rate 15 each step covers 30% of the remaining gap, so the speed
        // follows input changes within a few steps.
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        // Move the player, using only the forwards between the player and camera, ignoring the y
        transform.position += transform.forward * m_currentV * m_moveSpeed * Time.deltaTime;

        // Turns about the vertical axis; a full horizontal input at 120 degrees per second turns
        // 2.4 degrees in a 0.02 s step.
        transform.Rotate(0, m_currentH * m_turnSpeed * Time.deltaTime, 0);

        // Pass these to the animator as paramters
        m_animator.SetFloat("MoveSpeed", m_currentV);

        if (cmd == PlayerCMD.Stand)
        {
            m_animator.SetTrigger("Land");
        }

        JumpingAndLanding();
    }

    /// <summary>
    /// Camera-relative movement that builds its direction from the already smoothed m_currentV and
    /// m_currentH and reads only the main camera, not its arguments.
    /// </summary>
    private void DirectUpdate(float v, float h, PlayerCMD cmd)
    {
        Transform camera = Camera.main.transform;

        // Set the direction of the character
        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;

        // The length is kept before flattening, so a tilted camera does not slow the avatar. With
        // the camera pitched 30 degrees down, forward * 1 has y = -0.5 and a horizontal length of
        // 0.866; normalizing and rescaling by 1 restores a speed of 1.
        float directionLength = direction.magnitude;
        // Project the direction onto the ground plane
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // Only move the character if it needs to be moved
        if (direction != Vector3.zero)
        {
            // Slerp turns the heading gradually. At a factor of 0.3, an avatar facing north that
            // is told to go east turns about 27 degrees in one step.
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;

            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }

        JumpingAndLanding();
    }

    /// <summary>
    /// Movement used by CustomUpdate in the Run state. A Walk command scales both axes by 0.6
    /// before smoothing. The current user integrates its own motion; every other avatar is placed
    /// at the transmitted position string instead. After the move it applies Stand, dance and
    /// water-layer animator triggers from the command.
    /// </summary>
    private void DirectUpdateNew(float v, float h, string currentUserId, string position, PlayerCMD cmd)
    {
        Transform camera = Camera.main.transform;

        bool walkToggle = false;

        if (cmd == PlayerCMD.Walk)
        {
            walkToggle = true;
        }
        else
            walkToggle = false;

        if (walkToggle)
        {
            v *= m_walkScale;
            h *= m_walkScale;
        }

        // Lerp currentV and currentH towards v and h depending on how quickly we want to change direction
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        // Set the direction of the character
        Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;

        float directionLength = direction.magnitude;
        // Project the direction onto the ground plane
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // Only move the character if it needs to be moved
        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);

            // Only the avatar whose id matches GameStart.CurrentUserId moves by its own velocity;
            // for the rest the sender's position is used as given.
            if (GameStart.CurrentUserId.Equals(currentUserId))
            {
                this.transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;
            }
            else
            {
                // The position is expected as "x:y:z". float.Parse throws if there are fewer than
                // three parts or a part is not numeric. It uses the invariant culture's
                // decimal separator.
                string[] posarr = position.Split(":", System.StringSplitOptions.None);
                this.transform.position = new Vector3(float.Parse(posarr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[2], System.Globalization.CultureInfo.InvariantCulture));
            }

            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }

        JumpingAndLanding();

        // Stand overwrites the MoveSpeed set above in the same call, so the idle animation wins
        // over the move value.
        if(cmd == PlayerCMD.Stand)
        {
            m_animator.SetFloat("MoveSpeed", 0);
        }

        this.isExecuteDefault = true;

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

        // Whenever CommonFunction.IsOnWaterLayer returns true, the RumbaDancing trigger is set on
        // every call, whatever the command.
        if (CommonFunction.IsOnWaterLayer(this.transform))
        {
            m_animator.SetTrigger("RumbaDancing");
        }
    }

    /// <summary>
    /// Flight movement used by CustomUpdate. For the current user it works like Direct movement on
    /// the ground plane, then Up or Down replaces the heading with straight up or down while the
    /// height is under 150 or over 5. Speed is 10 times normal, or 20 times with LeftControl held.
    /// Every other avatar is placed at the transmitted "x:y:z" position.
    /// </summary>
    private void FlyUpdate(float v, float h, string currentUserId, string position, PlayerCMD cmd)
    {
        if (GameStart.CurrentUserId.Equals(currentUserId))
        {
            Transform camera = Camera.main.transform;

            // Lerp currentV and currentH towards v and h depending on how quickly we want to change direction
            m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
            m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

            // Set the direction of the character
            Vector3 direction = camera.forward * m_currentV + camera.right * m_currentH;
            float directionLength = direction.magnitude;
            // Project the direction onto the ground plane
            direction.y = 0;
            direction = direction.normalized * directionLength;

            // Only move the character if it needs to be moved
            if (direction != Vector3.zero)
            {
                m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

                // The vertical override applies only inside the nonzero-direction branch, so Up or
                // Down needs some horizontal input as well. At y = 149.9 Up still climbs; at 150
                // the heading falls back to the horizontal one.
                if (cmd == PlayerCMD.Up && this.transform.position.y < 150.0f)
                {
                    // The heading is replaced outright, not blended, so the next step's Slerp
                    // starts from vertical.
                    m_currentDirection = Vector3.up;
                }
                else if (cmd == PlayerCMD.Down && this.transform.position.y > 5.0f)
                {
                    m_currentDirection = Vector3.down;
                }

                if (Input.GetKey(KeyCode.LeftControl))
                {
                    if (GameStart.CurrentUserId.Equals(currentUserId))
                    {
                        // With m_moveSpeed 1 and deltaTime 0.02 a unit heading moves 0.4 units per
                        // step here, against 0.2 without LeftControl.
                        transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 20;
                    }
                    else
                    {
                        string[] posarr = position.Split(":", System.StringSplitOptions.None);

                        transform.position = new Vector3(float.Parse(posarr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    if (GameStart.CurrentUserId.Equals(currentUserId))
                    {
                        transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 10;
                    }
                    else
                    {
                        string[] posarr = position.Split(":", System.StringSplitOptions.None);
                        this.transform.position = new Vector3(float.Parse(posarr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }
        else
        {
            string[] posarr = position.Split(":", System.StringSplitOptions.None);
            this.transform.position = new Vector3(float.Parse(posarr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(posarr[2], System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Seconds counted by Update toward the next location upload; interval sets the period of five
    /// seconds.
    /// </summary>
    private float timer;
    private float interval = 5.0f;
    /// <summary>
    /// Sends this player's CurrentECEF to the server, then hides the first child of every
    /// NetPlayerControl in the scene, inactive ones included, that lies more than 200 units from
    /// this one, and shows it otherwise. CurrentLocation is read right after the command, so it
    /// holds the last value the server synced, not the one just sent. This instance is in the list
    /// too, at distance 0, so its own child is shown.
    /// </summary>
    private void OtherPlayerControl()
    {
        this.CmdRefreshLocation(PlayerCoordinates.Ins.CurrentECEF);

        Vector3 localPos = new Vector3((float)CurrentLocation.x, (float)CurrentLocation.y, (float)CurrentLocation.z);

        NetPlayerControl[] arr = FindObjectsOfType<NetPlayerControl>(true);
        for (int i = 0; i < arr.Length; i++)
        {
            Vector3 otherPlayerPos = new Vector3((float)arr[i].CurrentLocation.x, (float)arr[i].CurrentLocation.y, (float)arr[i].CurrentLocation.z);
            float distance = Vector3.Distance(localPos, otherPlayerPos);
            Debugger.Log(this.CurrentLocation + ":" + arr[i].CurrentLocation + ":" + distance);
            if (distance > 200)
            {
                arr[i].gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                arr[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Starts a dance on the local player. It sends the state name to the server, turns off the
    /// previous animator bool and turns on the new one, and locks user control both in LocalData
    /// and on the server. Update begins watching for the end of the clip after the 0.5 s delay in
    /// IEDelayGetCurrAnimTime. FixedUpdate also calls it with an empty previous name to replay a
    /// finished dance.
    /// </summary>
    public void PlayDanceAnim(string lastAnimName, string currAnimName)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        mirrorPlayer.CmdSetPlayerState(currAnimName);

        if (!string.IsNullOrEmpty(lastAnimName))
        {
            m_animator.SetBool(lastAnimName, false);
        }

        if (!string.IsNullOrEmpty(currAnimName))
        {
            m_animator.SetBool(currAnimName, true);

            LocalData.isOtherInterac = true;
            LocalData.isCanCtrlUser = false;
            Transform trans = PlayerRolesMaster.Ins.localPlayer;
            if (trans != null && mirrorPlayer != null)
            {
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);

                mirrorPlayer.CmdSetPlayDanceAnimBool(true);
            }

            StopCoroutine(IEDelayGetCurrAnimTime());
            StartCoroutine(IEDelayGetCurrAnimTime());

            LocalData.isPlayDanceAnim = true;
        }
    }

    /// <summary>
    /// Sets isPlayDanceAnim half a second after the dance starts, so the end-of-clip check in
    /// Update only runs once the new animation has had time to begin.
    /// </summary>
    IEnumerator IEDelayGetCurrAnimTime()
    {
        yield return new WaitForSeconds(0.5f);
        this.isPlayDanceAnim = true;
    }

    public bool isPlayDanceAnim = false;

    /// <summary>
    /// Set when a dance clip ends. FixedUpdate counts loopDanceAnimTimeInterval up to
    /// maxLoopDanceAnimTimeInterval (1 s) and then replays currPlayingAnimName.
    /// </summary>
    bool isLoopCurrDanceAnim = false;

    float loopDanceAnimTimeInterval = 0;

    float maxLoopDanceAnimTimeInterval = 1;

    /// <summary>
    /// For remote avatars this holds the finished clip's name; for the local player Update replaces
    /// it with the UI's lastDanceAnimName before the replay.
    /// </summary>
    string currPlayingAnimName = "";

    /// <summary>
    /// The local player's transform and its MirrorPlayer, cached on the first Update of every
    /// instance. Remote avatars' copies of this component also point at the local player's
    /// MirrorPlayer.
    /// </summary>
    Transform player = null;

    MirrorPlayer mirrorPlayer = null;

    private float currRayTimeInterval;

    private float maxRayTimeInterval = 1f;

    /// <summary>
    /// Caches the local player, then splits by ownership. Remote avatars only watch for their dance
    /// clip to end. The local player also handles its own dance end, uploads its location every
    /// five seconds, keeps the stand hint facing the camera, latches Space as jump, cancels a dance
    /// on movement keys, and maps number keys to dances.
    /// </summary>
    private void Update()
    {
        // Requires PlayerRolesMaster.Ins.localPlayer to be assigned before the first Update of any
        // instance.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
        }

        if (this.m_animator == null)
        {
            return;
        }

        if (!isLocalPlayer)
        {
            if (this.isPlayDanceAnim)
            {
                AnimatorStateInfo info = this.m_animator.GetCurrentAnimatorStateInfo(0);

                // normalizedTime counts passes through the state, so a value of 0.99 or more holds
                // near the end of the first pass and on every later frame. The clip only counts as
                // finished if its name is listed in LocalData.eachGroupDanceAnimEndNameArr.
                if (info.normalizedTime >= 0.99f)
                {
                    // The clip info array can be empty, for instance during a transition, and then
                    // the previous name is kept.
                    if (m_animator.GetCurrentAnimatorClipInfo(0).Length > 0)
                        currPlayingAnimName = m_animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
                    foreach (string item in LocalData.eachGroupDanceAnimEndNameArr)
                    {
                        if (item == currPlayingAnimName)
                        {
                            // The clip name is used as the animator bool name, so this only clears
                            // a parameter named exactly like the clip. This branch also writes the
                            // shared LocalData flags and sends commands through the local player's
                            // MirrorPlayer.
                            m_animator.SetBool(currPlayingAnimName, false);
                            LocalData.isOtherInterac = false;
                            LocalData.isCanCtrlUser = true;
                            Transform trans = PlayerRolesMaster.Ins.localPlayer;
                            if (trans != null && mirrorPlayer != null)
                            {
                                mirrorPlayer.CmdSetOtherInteracBool(false);
                                mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            }

                            Debugger.Log("Animator End");
                            this.isPlayDanceAnim = false;
                            this.isLoopCurrDanceAnim = true;
                            break;
                        }
                    }
                }
            }

            return;
        }

        if (this.isPlayDanceAnim)
        {
            AnimatorStateInfo info = this.m_animator.GetCurrentAnimatorStateInfo(0);

            if (info.normalizedTime >= 0.99f)
            {
                if (m_animator.GetCurrentAnimatorClipInfo(0).Length > 0)
                    currPlayingAnimName = m_animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
                foreach (string item in LocalData.eachGroupDanceAnimEndNameArr)
                {
                    if (item == currPlayingAnimName)
                    {
                        if (UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null)
                        {
                            string lastDanceAnimName = UIMgr.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName;

                            // The UI's bool name replaces the clip name, so the replay in
                            // FixedUpdate sets the parameter chosen in the UI.
                            currPlayingAnimName = lastDanceAnimName;

                            m_animator.SetBool(lastDanceAnimName, false);

                            LocalData.isOtherInterac = false;
                            LocalData.isCanCtrlUser = true;
                            Transform trans = PlayerRolesMaster.Ins.localPlayer;
                            if (trans != null && trans.GetComponent<MirrorPlayer>() != null)
                            {
                                MirrorPlayer _mirrorPlayer = trans.GetComponent<MirrorPlayer>();
                                _mirrorPlayer.CmdSetOtherInteracBool(false);
                                _mirrorPlayer.CmdSetCanCtrlUserBool(true);
                            }
                            Debugger.Log("Animator End");
                            this.isPlayDanceAnim = false;
                            this.isLoopCurrDanceAnim = true;
                            break;
                        }                        
                    }
                }
            }
        }

        timer += Time.deltaTime;

        // The timer restarts at 0 rather than carrying over, so a frame that reaches 5.03 s starts
        // the next wait from 0.
        if (timer >= interval)
        {
            this.CmdRefreshLocation(PlayerCoordinates.Ins.CurrentECEF);
            timer = 0;
        }

        if (overrideController == null && m_animator != null)
        {
            overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = m_animator.runtimeAnimatorController;
        }

        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody>();
        }
        if (standHintObj != null)
        {
            standHintObj.transform.LookAt(Camera.main.transform.position);
        }


        // Space latches a jump only while no other interaction is running, user control is
        // allowed, and no car controller is attached. GetKey is true on every frame the key is
        // held, so a held key re-latches after each movement step, and the 0.25 s cooldown in
        // JumpingAndLanding limits the repeats.
        if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
        {
            if (mirrorPlayer.rCCP_CarController == null)
            {
                // Update the space event jump.     
                if (Input.GetKey(KeyCode.Space) && !m_jumpInput)
                {
                    StopCoroutine(IEDelayJump());
                    m_jumpInput = true;
                    isInputJump = true;
                }
            }
        }

        /**
         * Dancing animation
         * 
         */

        if (m_isGrounded)
        {
            // While grounded, pressing a movement key or Space during a dance stops it: the UI's
            // last dance bool is cleared and the interaction and control flags are restored
            // locally and on the server.
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D) ||
                 Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)
                || Input.GetKeyDown(KeyCode.Space))
            {
                // This local variable hides the field of the same name. If it is null, the whole
                // Update ends here and the number keys below are not read.
                Transform player = PlayerRolesMaster.Ins.localPlayer;
                if (player == null)
                {
                    return;
                }
                if (player.GetComponent<MirrorPlayer>().isPlayDanceAnim)
                {
                    if (UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null)
                    {
                        string lastDanceAnimName = UIMgr.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName;
                        if (!string.IsNullOrEmpty(lastDanceAnimName))
                        {
                            GetComponent<NetworkAnimator>().animator.SetBool(lastDanceAnimName, false);
                        }
                    }
                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    LocalData.isPlayDanceAnim = false;

                    if (player.GetComponent<MirrorPlayer>() != null)
                    {
                        MirrorPlayer _mirrorPlayer = player.GetComponent<MirrorPlayer>();
                        _mirrorPlayer.CmdSetOtherInteracBool(false);
                        _mirrorPlayer.CmdSetCanCtrlUserBool(true);

                        _mirrorPlayer.CmdSetPlayDanceAnimBool(false);
                    }
                }
            }

            // Keys 1 to 9 select dance indices 0 to 8, and key 0 selects index 9. This only
            // happens while grounded.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                PlayDanceAnimByIndex(0);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                PlayDanceAnimByIndex(1);
            }

            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                PlayDanceAnimByIndex(2);
            }

            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                PlayDanceAnimByIndex(3);
            }

            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                PlayDanceAnimByIndex(4);
            }

            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                PlayDanceAnimByIndex(5);
            }

            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                PlayDanceAnimByIndex(6);
            }

            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                PlayDanceAnimByIndex(7);
            }

            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                PlayDanceAnimByIndex(8);
            }

            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                PlayDanceAnimByIndex(9);
            }
        }
    }

    /// <summary>
    /// Latches a jump from outside Update, under the same interaction, control and car conditions
    /// as the Space key.
    /// </summary>
    public void PlayerJump()
    {
        if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
        {
            if (mirrorPlayer.rCCP_CarController == null)
            {
                // Update the jump input.     
                if (!m_jumpInput)
                {
                    StopCoroutine(IEDelayJump());
                    m_jumpInput = true;
                    isInputJump = true;

                }
            }
        }
    }

    /// <summary>
    /// Refuses and shows a tip when mirrorPlayer.currentRunPlayer is inactive. Otherwise it
    /// forwards the index to the open UIPlayDanceAnim toggle, and does nothing if that UI is not
    /// open.
    /// </summary>
    private void PlayDanceAnimByIndex(int index)
    {
        if (!mirrorPlayer.currentRunPlayer.activeSelf)
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Current mode cannot dance, please switch to walking mode and try again." });
            return;
        }
        if (UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null)
        {
            UIMgr.Ins.GetUI<UIPlayDanceAnim>().ActiveDanceToggleByIndex(index);
        }
    }

    /// <summary>
    /// Instantiates the "StandHint" prefab from AssetMgr's cache when it is there, or else loads it
    /// asynchronously through YooAssets and caches it. The key is checked again after the load
    /// because another load may have added it meanwhile, and Dictionary.Add throws on a duplicate
    /// key. The copy is parented 1.6 units above the avatar with no rotation.
    /// </summary>
    private IEnumerator IECreateStandHintObj()
    {
        string assetName = "StandHint";
        Dictionary<string, UnityEngine.Object> dic = AssetMgr.Ins.assetObjsDict;
        if (dic.ContainsKey(assetName))
        {
            standHintObj = GameObject.Instantiate(dic[assetName] as GameObject);
            standHintObj.name = assetName;
        }
        else
        {
            AssetHandle handler = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return handler;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, handler.AssetObject);
            }
            standHintObj = GameObject.Instantiate(handler.AssetObject as GameObject);
            standHintObj.name = handler.AssetObject.name;
        }
        standHintObj.transform.parent = this.transform;
        standHintObj.transform.localPosition = Vector3.zero + Vector3.up * 1.6f;
        standHintObj.transform.localEulerAngles = Vector3.zero;
        standHintObj.transform.localScale = Vector3.one * 1.0f;
    }

    private IEnumerator IEDelaySetPlayerOnSitPoint()
    {
        yield return new WaitForSeconds(0.1f);
    }
    
    /// <summary>
    /// Root motion is turned off while sitting, so the sitting animation does not move the
    /// transform. StopSitAnim turns it back on whatever it was before.
    /// </summary>
    public void PlaySitAnim()
    {
        m_animator.applyRootMotion = false;
        m_animator.SetBool("Sitting Idle", true);
    }

    public void StopSitAnim()
    {
        m_animator.applyRootMotion = true;
        m_animator.SetBool("Sitting Idle", false);
    }

    /// <summary>
    /// Speed multiplier chosen per scene and grounding by the keyboard DirectUpdate. In scenes
    /// other than the three it checks, the last value stays.
    /// </summary>
    float moveRate = 1f;

    /// <summary>
    /// The dance replay timer runs for every instance, before the local check. After that only the
    /// local player continues: it clamps height in WATER and, when free to control, out of a car
    /// and not flying, runs the keyboard movement step. Inside FixedUpdate Time.deltaTime returns
    /// the fixed timestep.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.isLoopCurrDanceAnim)
        {
            this.loopDanceAnimTimeInterval += Time.deltaTime;

            if (this.loopDanceAnimTimeInterval >= this.maxLoopDanceAnimTimeInterval)
            {           
                PlayDanceAnim("", currPlayingAnimName);
                UIPlayDanceAnim _UIPlayDanceAnim = UIMgr.Ins.GetUI<UIPlayDanceAnim>();
                // Keeps the UI's record of the last dance in step with the name just replayed, so
                // Update clears the right bool when this pass ends.
                _UIPlayDanceAnim.lastDanceAnimName = this.currPlayingAnimName;
                this.isLoopCurrDanceAnim = false;
                this.loopDanceAnimTimeInterval = 0;
            }
        }        

        if (!isLocalPlayer)
        {
            return;
        }

        if (LocalData.currSceneName == "WATER")
        {
            // Keeps the WATER avatar between heights -20 and 500; a y of -25 becomes -20.
            float height = Mathf.Clamp(this.transform.position.y, -20, 500);
            this.transform.position = new Vector3(this.transform.position.x, height, this.transform.position.z);
        }

        if (this.m_animator == null)
        {
            return;
        }

        if (mirrorPlayer == null)
        {
            return;
        }

        if (mirrorPlayer.isOtherInterac)//Other player is interacting.
        {
            if (mirrorPlayer.currPlayerState != "Fly")
            {
                // While another interaction runs, MoveSpeed eases toward 0. At a step of 0.02 each
                // step keeps 96%, so 1 becomes 0.96.
                float v = Mathf.Lerp(m_animator.GetFloat("MoveSpeed"), 0, Time.deltaTime * 2.0f);
                m_animator.SetFloat("MoveSpeed", v);
            }
        }
        else//Not other player interaction.
        {
            if (mirrorPlayer.isCanCtrlUser)
            {
                if (mirrorPlayer.rCCP_CarController == null)
                {
                    if (mirrorPlayer.currPlayerState != "Fly")
                    {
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

                        // This runs after the movement step, so JumpingAndLanding compared against
                        // the previous step's grounding before it is overwritten here. Clearing
                        // m_jumpInput consumes the latch.
                        m_wasGrounded = m_isGrounded;
                        m_jumpInput = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keyboard Tank movement: the same scaling as the command-driven overload, but LeftShift is
    /// the walk toggle and there is no Stand handling.
    /// </summary>
    private void TankUpdate()
    {

        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");

        bool walkToggle = Input.GetKey(KeyCode.LeftShift);

        // We can walk forward and backwards, but not very quickly. We can also strafe
        // Scale the current movement speed by either the backwards or running multiplier,
        // depending on which way we're going
        if (v < 0)
        {
            // Backwards
            if (walkToggle)
            {
                v *= m_backwardsWalkScale;
            }
            else
            {
                v *= m_backwardRunScale;
            }
        }
        else if (walkToggle)
        {
            // Forwards
            v *= m_walkScale;
        }

        // Lerp currentV and currentH towards v and h depending on how quickly we want to change direction
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        // Move the player, using only the forwards between the player and camera, ignoring the y
        transform.position += transform.forward * m_currentV * m_moveSpeed * Time.deltaTime;

        transform.Rotate(0, m_currentH * m_turnSpeed * Time.deltaTime, 0);

        // Pass these to the animator as paramters
        m_animator.SetFloat("MoveSpeed", m_currentV);

        JumpingAndLanding();
    }

    public Vector3 direction = Vector3.zero;

    float vRate;
    float hRate;

    /// <summary>
    /// Keyboard Direct movement. Raw axes are scaled by a per-scene rate: WATER 0.7 grounded and 5
    /// airborne, GROUND 1 and 2.5, EDITORSPACE 1 and 8. LeftShift then divides by 0.6, which raises
    /// the speed. For example, airborne in GROUND with full forward input and Shift, vRate = 1 *
    /// 2.5 / 0.6 ≈ 4.17 before smoothing.
    /// </summary>
    private void DirectUpdate()
    {
        vRate = Input.GetAxis("Vertical");//0,1,-1...
        hRate = Input.GetAxis("Horizontal");

        if (LocalData.currSceneName == "WATER")
        {
            if (m_isGrounded)
            {
                moveRate = 0.7f;
            }
            else
            {
                moveRate = 5f;
            }
        }
        if(LocalData.currSceneName == "GROUND")
        {
            if (m_isGrounded)
            {
                moveRate = 1f;
            }
            else
            {
                moveRate = 2.5f;
            }
        }
        if(LocalData.currSceneName == "EDITORSPACE")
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

        vRate *= moveRate;
        hRate *= moveRate;

        Transform camera = Camera.main.transform;

        if (Input.GetKey(KeyCode.LeftShift))
        {
            vRate /= m_walkScale;
            hRate /= m_walkScale;
        }

        // Lerp currentV and currentH towards v and h depending on how quickly we want to change direction
        m_currentV = Mathf.Lerp(m_currentV, vRate, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, hRate, Time.deltaTime * m_interpolation);

        // Set the direction of the character
        direction = camera.forward * m_currentV + camera.right * m_currentH;
        float directionLength = direction.magnitude;
        // Project the direction onto the ground plane
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // Only move the character if it needs to be moved
        if (direction != Vector3.zero)
        {
            // Set when the avatar actually moves in this step.
            LocalData.isMove = true;
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            // The extra 0.4 slows keyboard movement: a unit heading with m_moveSpeed 1 and a 0.02
            // step moves 0.008 units.
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 0.4f;

            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }        

        JumpingAndLanding();
    }

    /// <summary>
    /// Applies a jump impulse and fires the landing or take-off trigger. In WATER a jump needs only
    /// the cooldown and the latch, so it works in mid-water at 1.5 times the force; elsewhere it
    /// also needs grounding. The cooldown compares Time.time with the last jump: a jump at 10.0 s
    /// refuses a press at 10.2 s and accepts one at 10.25 s.
    /// </summary>
    private void JumpingAndLanding()
    {
        bool jumpCooldownOver = (Time.time - m_jumpTimeStamp) >= m_minJumpInterval;

        if (LocalData.currSceneName == "WATER")
        {
            if (jumpCooldownOver && m_jumpInput)
            {
                m_jumpTimeStamp = Time.time;
                m_rigidBody.AddForce(Vector3.up * m_jumpForce * 1.5f, ForceMode.Impulse);
            }
        }
        else if (jumpCooldownOver && m_isGrounded && m_jumpInput)
        {
            m_jumpTimeStamp = Time.time;
            m_rigidBody.AddForce(Vector3.up * m_jumpForce, ForceMode.Impulse);
        }

        // Grounded now but not at the last step means a landing; the opposite means take-off. Both
        // edges depend on m_wasGrounded being updated only after this runs.
        if (!m_wasGrounded && m_isGrounded)
        {
            if(LocalData.currSceneName == "WATER")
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
    /// Entry point for externally supplied movement. The Fly state goes to FlyUpdate. The Run state
    /// fetches missing components, re-enables physics, lifts an avatar that sank below -12 back to
    /// height 5, records whether the command is Jump, and dispatches by control mode. The jump
    /// latch is cleared at the end.
    /// </summary>
    public void CustomUpdate(float curV, float curH, string currentUserId, string position, PlayerCMD cmd)
    {
        if (this.mirrorPlayer.currPlayerState == "Fly")
        {
            FlyUpdate(curV, curH, currentUserId, position, cmd);
        }

        if (this.mirrorPlayer.currPlayerState == "Run")
        {
            if (this.m_animator == null)
            {
                m_animator = this.gameObject.GetComponent<Animator>();
            }
            if (m_rigidBody == null)
            {
                m_rigidBody = gameObject.GetComponent<Rigidbody>();
            }

            isUserInputStart = true;

            if (this.m_rigidBody != null)
            {
                m_rigidBody.isKinematic = false;
            }

            // Gravity is switched off around the repositioning and then back on.
            if (this.transform.localPosition.y < -12 && this.m_rigidBody != null)//Fall into ground.
            {
                this.m_rigidBody.useGravity = false;
                this.transform.position = new Vector3(this.transform.localPosition.x, 5, this.transform.position.z);
                this.m_rigidBody.useGravity = true;
            }

            // A Jump command sets isSpaceKeyInput only; the impulse in JumpingAndLanding depends
            // on m_jumpInput, which this path clears without setting.
            if (cmd == PlayerCMD.Jump)
            {
                isSpaceKeyInput = true;
            }
            else
            {
                isSpaceKeyInput = false;
            }

            // Animator parameters are only written once the Animator reports it is initialized.
            if (this.m_animator.isInitialized)
            {
                this.m_animator.SetBool("Grounded", m_isGrounded);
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

            m_wasGrounded = m_isGrounded;
            m_jumpInput = false;
        }
    }

    /// <summary>
    /// Tells an object's triggers apart by comparing the entered collider with that object's
    /// SphereColliders in component order. The first sphere of an NPC opens the question or
    /// teleport UI, depending on LocalData.isCompleteAnswerQuest. The first sphere of a Treasure
    /// opens the tool or land-hint UI when not flying. The second sphere of a Treasure probes the
    /// ground beneath it. A Coin plays a sound, adds to the count and flies to the player.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!isLocalPlayer)
        {
            return;
        }

        if (other.tag == "NPC")
        {
            if (mirrorPlayer.rCCP_CarController == null)
            {
                if (other == other.GetComponents<SphereCollider>()[0])
                {
                    if (!LocalData.isCompleteAnswerQuest)
                    {
                        UIMgr.Ins.Open2DUI(UIType.UIAnswerQuestion, null);
                    }
                    else
                    {
                        UIMgr.Ins.Open2DUI(UIType.UITeleportTreaHunt, null);
                    }
                }
            }
        }

        if (other.tag == "Treasure")
        {
            if (mirrorPlayer.rCCP_CarController == null)
            {
                if (other == other.GetComponents<SphereCollider>()[0])
                {
                    if (mirrorPlayer.currPlayerState != "Fly")
                    {
                        if (string.IsNullOrEmpty(NetData.notBoughtLandHint))
                        {
                            UIMgr.Ins.Open2DUI(UIType.UISelectTool, null);
                        }
                        else
                        {
                            UIMgr.Ins.Open2DUI(UIType.UIStaticTip2D, new object[] { NetData.notBoughtLandHint });
                        }
                    }
                }
                else if (other == other.GetComponents<SphereCollider>()[1])
                {
                    // Casts straight down from height 10000 above the chest, with a mask that
                    // excludes layers 8, 9, 11 and 13. If the first hit is not tagged "Groud", the
                    // chest's position goes to its SetBornPos component.
                    Ray ray = new Ray(new Vector3(other.gameObject.transform.position.x, 10000, other.gameObject.transform.position.z), -Vector3.up);
                    LayerMask mask = ~(1 << 8 | 1 << 9 | 1 << 11 | 1 << 13);
                    if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, mask))
                    {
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
        }

        if (other.tag == "Coin")
        {
            AudioMgr.Ins.PlaySpecificAudio_VolumeAnim("GetCoin", false);
            TreasureMgr.Ins.AddPlayerCoinsNumber();
            // The coin is untagged and its collider disabled before it starts moving, so it cannot
            // trigger this branch again and be counted twice.
            other.tag = "Untagged";
            other.enabled = false;

            other.GetComponent<CoinItem>().StartMoveToPlayer(this.transform);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!isLocalPlayer)
        {
            return;
        }
    }

    /// <summary>
    /// Closes the UI that OnTriggerEnter opened for the same NPC or first Treasure sphere. Which UI
    /// is closed depends on the quest flag and NetData.notBoughtLandHint at exit time.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (!isLocalPlayer)
        {
            return;
        }

        if (other.tag == "NPC")
        {
            if (mirrorPlayer.rCCP_CarController == null)
            {
                if (other == other.GetComponents<SphereCollider>()[0])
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
            }
        }

        if (other.tag == "Treasure")
        {
            if (mirrorPlayer.rCCP_CarController == null)
            {
                if (other == other.GetComponents<SphereCollider>()[0])
                {
                    if (mirrorPlayer.currPlayerState != "Fly")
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
            }
        }
    }
}
