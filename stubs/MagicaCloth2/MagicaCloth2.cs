// Stand-in for Magica Cloth 2 (MagicaCloth2, not available here): only the types this project uses. No cloth is simulated.
using UnityEngine;

namespace MagicaCloth2
{
    public class MagicaCapsuleCollider : MonoBehaviour { }
}
