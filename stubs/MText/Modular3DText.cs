// Stand-in for the Modular 3D Text package (MText, not available here): only the member this project calls.
// It keeps its text; no letter meshes are built.
using UnityEngine;

namespace MText
{
    public class Modular3DText : MonoBehaviour
    {
        public string Text { get; set; } = string.Empty;
    }
}
