using UnityEngine;

namespace ThirdPersonCamera
{
    public enum CameraMode
    {
        Always,     //Always have the camera on.
        Input       //Only when there's movement input.
    }
    /// <summary>
    /// Being a struct, assigning it copies the hit together with both distances.
    /// </summary>
    public struct RayCastWithMags
    {
        public RaycastHit hit;
        public float distanceFromCamera;     //Distance from the camera.
        public float distanceFromTarget;     //Distance from the target player if any.
    }
}
