/*
 * Moves the camera to follow a target transform, and lets the player orbit it with the mouse while
 * the local player's MirrorPlayer is in one of four listed states. Each frame, isAutoFollowPlayer
 * picks the mode. In follow mode the camera eases toward a point behind and above the target, and
 * the scroll wheel changes that distance. Holding the orbit button seeds yaw, pitch and radius (x,
 * y, rotateDistance) from the camera's current pose and clears the flag. Releasing the button
 * snaps the camera back behind the target and sets the flag again.
 */
using UnityEngine;


public class CamFollowPlayer : MonoBehaviour
    {

        public Transform target;
        /// <summary>
        /// Follow distance behind the target; it is clamped to minDis..maxDis only when the scroll
        /// wheel moves.
        /// </summary>
        public float currDis;
        public float height;


        /// <summary>
        /// Orbit yaw (x) and pitch (y) in degrees, fed into Quaternion.Euler(y, x, 0).
        /// </summary>
        public float x = 0.0f;
        public float y = 0.0f;
        /// <summary>
        /// Multiplied by deltaTime to form the Slerp fraction: 10 at 60 fps moves about 0.17 of the
        /// remaining gap per frame.
        /// </summary>
        public float moveAcceleration = 10f;
        public float rotateAcceleration = 10f;
        /// <summary>
        /// Offset added to the look point; in orbit mode it also shifts the orbit centre.
        /// </summary>
        public Vector3 offsetPos = Vector3.zero;

        public bool isAutoFollowPlayer = true;


        /// <summary>
        /// Degrees per unit of mouse axis are xSpeed * 0.02, so 200 gives 4.
        /// </summary>
        public float xSpeed = 200f;
        public float ySpeed = 200f;
        public float mSpeed = 10f;
        private float yMinLimit = -90f;
        private float yMaxLimit = 90f;

        /// <summary>
        /// Orbit radius, reset on each button press to the camera's current distance so the orbit
        /// starts without a jump.
        /// </summary>
        public float rotateDistance = 50.0f;
        public float minDistance = 2f;
        public float maxDistance = 100f;

        public bool needDamping = true;
        public float damping = 5f;

        private Quaternion rotation;
        private Vector3 disVector;

        private int mouseIndex;

        
        public float zoomSpeed = 10f;

        public float heightOffset = 1f;

        public float minDis;
        public float maxDis;

        Vector2 oldPosition1;
        Vector2 oldPosition2;

        Transform player;

        private void Awake()
        {
            // Unity mouse index 1 is the right button; this overrides any value set in the
            // inspector.
            mouseIndex = 1;
        }

        private void OnEnable()
       {
            // Re-enabling the camera always resumes follow mode.
            isAutoFollowPlayer = true;
        }


   

        void Update()
        {



            // Without a target nothing moves, and the flag is reset so follow mode starts once a
            // target is assigned.
            if (target == null)
            {
                isAutoFollowPlayer = true;
                return;
            }


            if (player == null)
            {
                // Fetched once and cached for later frames.
                player = PlayerRolesMaster.Ins.localPlayer;
            }

                // In any other state mouse orbiting is ignored, and whichever mode the flag holds
                // continues.
                if (player.GetComponent<MirrorPlayer>().currPlayerState == "Helicopter" ||
                    player.GetComponent<MirrorPlayer>().currPlayerState == "Car" ||
                    player.GetComponent<MirrorPlayer>().currPlayerState == "Warjet" ||
                    player.GetComponent<MirrorPlayer>().currPlayerState == "ClonePlayer")
                {
                    if (Input.GetMouseButtonDown(mouseIndex))
                    {
                        // Seeding from the camera's current euler angles starts the orbit at its
                        // present view; a camera tilted 20 degrees down gives y = 20.
                        x = transform.eulerAngles.y;
                        y = transform.eulerAngles.x;
                        rotateDistance = Vector3.Distance(transform.position, target.position);

                        isAutoFollowPlayer = false;
                 

                    }

                    if (Input.GetMouseButton(mouseIndex))
                    {
                        // Mouse Y is subtracted so that moving the mouse up tilts the view up; an
                        // axis value of 0.5 with ySpeed 200 changes the pitch by 2 degrees.
                        x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                        y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                    }
                    else if (Input.GetMouseButtonUp(mouseIndex))
                    {
                        // On release the camera jumps straight to the follow pose instead of
                        // easing back.
                        transform.position = target.position + -target.forward * currDis + Vector3.up * height;
                        transform.LookAt(target.position + offsetPos);

                        isAutoFollowPlayer = true;
                    }
                }



                if (isAutoFollowPlayer)
                {

                    // With the target at the origin facing +z, currDis 5 and height 2, the goal is
                    // (0, 2, -5).
                    Vector3 targetPos = target.position + -target.forward * currDis + Vector3.up * height;

                    transform.position = Vector3.Slerp(transform.position, targetPos, Time.deltaTime * moveAcceleration);

                    var lookPos = target.position + offsetPos - transform.position;
                    var rotationLook = Quaternion.LookRotation(lookPos);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotationLook, Time.deltaTime * rotateAcceleration);

                    // The step is a fixed zoomSpeed * deltaTime per frame, whatever the wheel's
                    // magnitude: 10 at 60 fps gives about 0.17.
                    if (Input.GetAxis("Mouse ScrollWheel") > 0)
                    {
                        currDis -= zoomSpeed * Time.deltaTime;
                        if (currDis <= minDis)
                           {
                               currDis = minDis;
                           }
                    }

                    if (Input.GetAxis("Mouse ScrollWheel") < 0)
                    {
                        currDis += zoomSpeed * Time.deltaTime;
                        if (currDis >= maxDis)
                           {
                               currDis = maxDis;
                           }
                    }

                }
                else
                {
                    // The camera sits rotateDistance back along the rotated -z axis, facing
                    // target.position + offsetPos.
                    rotation = Quaternion.Euler(y, x, 0);
                    disVector = new Vector3(0.0f, 0.0f, -rotateDistance);
                    if (needDamping)
                    {
                        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
                        // The position uses the already damped rotation, so the orbit swings
                        // smoothly with it.
                        transform.position = Vector3.Slerp(transform.position, transform.rotation * disVector + target.position + offsetPos, Time.deltaTime * damping);
                    }
                    else
                    {
                        transform.rotation = rotation;
                        transform.position = transform.rotation * disVector + target.position + offsetPos;
                    }

                }

        }

        /// <summary>
        /// A plain clamp with no angle wrapping: 350 clamped to -90..90 gives 90.
        /// </summary>
        public float ClampAngle(float Angle, float minAngle, float maxAngle)

        {

            return Mathf.Clamp(Angle, minAngle, maxAngle);

        }

        // 是否放大手势

        private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)

        {

            //函数传入上一次触摸两点的位置与本次触摸两点的位置计算出用户的手势

            float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));

            float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));

            // Returns true only when the two touches moved apart; equal spans count as not
            // enlarging.
            if (leng1 < leng2)

            {

                //放大手势

                return true;

            }

            else

            {

                //缩小手势

                return false;

            }

        }

    }
