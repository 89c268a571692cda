// Stand-in for the Split Mesh asset's SplitObject (namespace SplitMesh; src/SplitMesh holds its input interfaces, not
// available here otherwise): only the members this project calls. No mesh is cut.
using UnityEngine;

namespace SplitMesh
{
    public class SplitObject : MonoBehaviour
    {
        // The pieces on both sides of the plane; with no mesh cut, the object stays one piece.
        public GameObject[] SplitAndReturn(Plane plane) => new[] { gameObject };
    }
}
