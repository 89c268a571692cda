// Stand-in for crosstales' common extension methods (namespace Crosstales, not available here): only the member
// this project calls. The bounds are those the renderers of the object and its children report.
using UnityEngine;

namespace Crosstales
{
    public static class ExtensionMethods
    {
        public static Bounds CTGetBounds(this GameObject go)
        {
            var renderers = go.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0) return new Bounds(go.transform.position, Vector3.zero);
            var b = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++) b.Encapsulate(renderers[i].bounds);
            return b;
        }
    }
}
