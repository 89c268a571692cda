// Stand-in for Unity's Standard Assets Water (UnityStandardAssets.Water, not available here): only the types this
// project uses. Waves are not displaced on the GPU; the component only keeps whether it is enabled.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class GerstnerDisplace : MonoBehaviour { }
}
