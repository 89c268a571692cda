// Stand-in for Unity's UnityEngine.EventSystems (not available here): only the members this project calls.
// No pointer is tracked and no raycast hits anything; handlers run when code (or a test) calls them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        internal readonly EventSystem eventSystem;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        /// <summary>
        /// Unlike Unity, which takes pressEventCamera from the raycast of the press, this stub
        /// takes it from pointerCurrentRaycast.
        /// </summary>
        public Camera pressEventCamera => pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null;
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual Camera eventCamera => null;
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        private GameObject selected;

        // The scene's EventSystem; when there is none yet, one is made, as every UI scene has one.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                    s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }

        private bool alreadySelecting;
        public GameObject currentSelectedGameObject => selected;

        private void OnEnable() { if (s_Current == null) s_Current = this; }
        private void OnDisable() { if (s_Current == this) s_Current = null; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        // Sends OnDeselect to the old selection and OnSelect to the new one, as Unity does.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call from a select or deselect handler returns silently here, while Unity
            // logs an error first.
            if (alreadySelecting || selected == this.selected) return;
            alreadySelecting = true;
            try
            {
                GameObject old = this.selected;
                // The new object is stored before OnDeselect runs, so a deselect handler reading
                // currentSelectedGameObject sees the new selection; in Unity it still sees the old
                // one.
                this.selected = selected;
                if (old != null) ExecuteEvents.Execute<IDeselectHandler>(old, pointer, (h, e) => h.OnDeselect(e));
                if (selected != null) ExecuteEvents.Execute<ISelectHandler>(selected, pointer, (h, e) => h.OnSelect(e));
            }
            finally { alreadySelecting = false; }
        }

        /// <summary>
        /// Always false here; Unity answers true while the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        /// <summary>
        /// Only clears the list, so no hit is ever returned; Unity collects and sorts the hits of
        /// every active raycaster.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        // Calls the function on every enabled component of the object that implements T.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    // An exception from a handler ends the loop and reaches the caller; Unity logs
                    // it and goes on with the next handler.
                    functor(h, eventData);
                    any = true;
                }
            }
            return any;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    // Each handler method calls the callbacks of the entries whose eventID matches.
    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> m_Delegates;
        public List<Entry> triggers
        {
            get => m_Delegates ??= new List<Entry>();
            set => m_Delegates = value;
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            if (m_Delegates == null) return;
            foreach (var entry in m_Delegates.ToArray())
                if (entry.eventID == id && entry.callback != null)
                    entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
        public virtual void OnUpdateSelected(BaseEventData eventData) => Execute(EventTriggerType.UpdateSelected, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
