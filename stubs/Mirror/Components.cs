// Stand-in for Mirror's NetworkAnimator and NetworkTransformReliable (Mirror is not available
// here): the components keep the animator and target the project sets; nothing is sent.
using UnityEngine;

namespace Mirror
{
    public class NetworkAnimator : NetworkBehaviour
    {
        public Animator animator;
    }

    public class NetworkTransformReliable : NetworkBehaviour
    {
        public Transform target;
    }
}
