// Stand-in for the Third Person Camera asset (namespace ThirdPersonCamera; src/ThirdPersonCamera holds one of its files,
// not available here otherwise): only the members this project calls.
using UnityEngine;

namespace ThirdPersonCamera
{
    // Keeps the camera desiredDistance behind its target's point target.position + offsetVector, along the camera's view.
    public class CameraController : MonoBehaviour
    {
        public Transform target;
        public Vector3 offsetVector = new Vector3(0, 1, 0);
        public float desiredDistance = 5;

        public void InitFromTarget(Transform newTarget)
        {
            target = newTarget;
            LateUpdate();
        }

        void LateUpdate()
        {
            if (target == null) return;
            transform.position = target.position + offsetVector - transform.forward * desiredDistance;
        }
    }

    // Lets the player orbit and zoom the camera between minDistance and maxDistance; without input it only keeps them.
    public class FreeForm : MonoBehaviour
    {
        public float minDistance = 1;
        public float maxDistance = 5;
    }
}
