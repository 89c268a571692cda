// Stand-in for Boxophobic's Atmospheric Height Fog (AtmosphericHeightFog, not available here): only what this
// project uses, the fog component that is switched on and off. Nothing is drawn.
using UnityEngine;

namespace AtmosphericHeightFog
{
    public class HeightFogGlobal : MonoBehaviour
    {
    }
}
