// Stand-in for Battlehub's Runtime Editor (Battlehub.RTCommon, Battlehub.RTHandles, not available here): only the
// members this project calls. Components keep their state; the shared selection holds the selected object.
using UnityEngine;

namespace Battlehub.RTCommon
{
    // Marks a GameObject as editable in the runtime editor.
    public class ExposeToEditor : MonoBehaviour
    {
        public bool CanTransform { get; set; } = true;
        public bool ShowSelectionGizmo { get; set; } = true;
    }

    public interface IRuntimeSelection
    {
        GameObject activeGameObject { get; set; }
        Transform activeTransform { get; }
    }

    public class RuntimeSelection : IRuntimeSelection
    {
        public GameObject activeGameObject { get; set; }
        public Transform activeTransform => activeGameObject != null ? activeGameObject.transform : null;
    }
}

namespace Battlehub.RTHandles
{
    using Battlehub.RTCommon;

    // The scene view of the runtime editor; the last one awakened is Ins. All share one selection. A left click selects
    // the nearest object under the mouse that is exposed to the editor (the hit collider's object or a parent with
    // ExposeToEditor), or clears the selection when there is none.
    public class RuntimeSceneComponent : MonoBehaviour
    {
        static readonly RuntimeSelection s_Selection = new RuntimeSelection();
        public static RuntimeSceneComponent Ins { get; private set; }
        public IRuntimeSelection Selection => s_Selection;

        protected virtual void Awake() { Ins = this; }
        protected virtual void OnDestroy() { if (Ins == this) Ins = null; }

        protected virtual void Update()
        {
            if (!Input.GetMouseButtonDown(0) || Camera.main == null) return;
            GameObject selected = null;
            foreach (var hit in System.Linq.Enumerable.OrderBy(Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, ~0), h => h.distance))
            {
                var exposed = hit.collider.GetComponentInParent<ExposeToEditor>();
                if (exposed != null) { selected = exposed.gameObject; break; }
            }
            s_Selection.activeGameObject = selected;
        }
    }

    // Turns mouse and keyboard input into scene-view commands; here it only keeps whether it is enabled.
    public class RuntimeSceneInput : MonoBehaviour { }
}
