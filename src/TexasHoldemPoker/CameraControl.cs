/*
 * Orbits the camera around a target while the left mouse button is held. Setting Target records
 * the z gap as the orbit radius and places the camera at once. Each frame with the button down,
 * yaw and pitch follow mouse motion, then every seated player's label and chip displays are turned
 * toward this camera. Dragging does nothing while a popup sits under App's PopRoot or
 * GameBasePanel says the camera may not rotate.
 */
using UnityEngine;

namespace TexasHoldemPoker
{
    public class CameraControl : MonoBehaviour
    {
        private float xSpeed = 40f;
        private float ySpeed = 40f;
        [SerializeField] float mMinScroll;
        [SerializeField] float mMaxScroll;

        private Transform target;

        public Transform Target { set
            {
                // The radius is the z difference at the moment of assignment and is not recomputed
                // afterwards; the target must be non-null here or the setter throws.
                target = value; distance = target.position.z - transform.position.z;
                CameraMove();
            }
        }
        private float distance;

        private float x;
        private float y;

        /// <summary>
        /// Set in Awake, so other code reaches whichever instance woke most recently.
        /// </summary>
        public static CameraControl instance;
        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // Clearing the target on enable stops Update from orbiting until Target is assigned
            // again.
            target = null;
        }

        void Update()
        {
            if (target && Input.GetMouseButton(0))
            {
                if (App.instance.PopRoot.childCount > 0||!GameBasePanel.instance.CanRotateCamera())
                {
                    return;
                }
                CameraMove();
                for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
                {


                    // Displays are only re-oriented for seats whose player also has a
                    // PlayerControl registered in GameControl.
                    if (TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo != null && GameControl.instance.GetPlayerControl(TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo.UserId) != null)
                    {

                        GameControl.instance.GetPlayerControl(TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerInfo.UserId).PlayerInit.CameraDirection(GetComponent<Camera>());
                        TexasDesk.instance.ChairList[i].PlayerCardPool.PlayerChipNumber.CameraDirection(GetComponent<Camera>());
                        TexasDesk.instance.ChairList[i].PlayerCardPool.BotChipRect.CameraDirection(GetComponent<Camera>());
                    }

                }
            }
        }


        private void CameraMove()
        {
            // Yaw change scales with the orbit radius as well as mouse motion; for example, a
            // Mouse X of 1 with distance 10 adds 40 × 10 × 0.02 = 8 degrees.
            x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;

            // Pitch is held between 5 and 40 degrees. For example, y 38 with Mouse Y of -3 would
            // reach 38 + 2.4 = 40.4, so y becomes 40 and the method returns without applying any
            // rotation this frame. A result below 5 clamps to 5 and still moves the camera.
            if (y - Input.GetAxis("Mouse Y") * ySpeed * 0.02f < 5f)
            {
                y = 5f;
            }
            else if (y - Input.GetAxis("Mouse Y") * ySpeed * 0.02f > 40f)
            {
                y = 40f;
                return;
            }
            else
            {
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            }
            Quaternion quaternion = Quaternion.Euler(y, x, 0);
            // The camera sits distance units behind the target along the rotated forward axis, so
            // it stays on a sphere around the target while facing it.
            Vector3 vector3 = quaternion * new Vector3(0, 0, -distance) + target.position;
            transform.rotation = quaternion;
            transform.position = vector3;
        }
    }
}
