/*
 * Each frame, turns the target toward the mouse position projected into world space.
 */
using UnityEngine;

namespace MetaMask.Unity.Samples
{
    public class LookAtCamera : MonoBehaviour
    {
        [SerializeField]
        private Transform target;
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private float speed;

        void Update()
        {
            var mousePos = target.position;
            var distance = _camera.transform.position.z;
            // With the camera at z = -10, the screen point gets z = 10, ten units in front of the
            // camera; the result is then scaled by speed.
            mousePos = _camera.ScreenToWorldPoint(Input.mousePosition + Vector3.back * distance) * speed;
            target.LookAt(mousePos, Vector3.up);
        }
    }
}
