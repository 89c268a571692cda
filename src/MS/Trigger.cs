/*
 * Relays Unity event-system callbacks to C# events. Each pointer, select or drag callback raises
 * the matching event, passing the GameObject for simple events and the PointerEventData for drag
 * and drop. Drag callbacks also go to the ScrollRect found in Awake, so a drag that starts on this
 * object still scrolls the list around it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MS
{
    public class Trigger : EventTrigger
    {
        public ScrollRect scroll;
        public event VoidDelegate onClick,
            onClickDouble,
            onDown,
            onEnter,
            onExit,
            onUp,
            onSelect,
            onUpdateSelect;
        public event PointerDelegate
            onBeginDrag,
            onDrag,
            onEndDrag,
            onDrop;

        private void Awake()
        {
            // Searches this object and its parents; the result is null when there is none, and the
            // drag methods check for that.
            scroll = GetComponentInParent<ScrollRect>();
        }

        public static Trigger Get(GameObject go)
        {
            // Obtains the Trigger through ToolThis.GetOrAddCom, so callers subscribe with
            // Trigger.Get(go).onClick += handler.
            return ToolThis.GetOrAddCom<Trigger>(go);
        }

        public void TriggerClick()
        {
            // Public so code can raise a click without pointer input; listeners receive this
            // GameObject.
            if (onClick != null)
                onClick(gameObject);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // A click count of exactly 2 raises only onClickDouble, while 1, 3 or more fall
            // through to onClick, so the first click of a double click also raises onClick.
            if (eventData.clickCount == 2)
            {
                if (onClickDouble != null)
                    onClickDouble(gameObject);
            }
            else TriggerClick();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
                onDown(gameObject);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnter != null)
                onEnter(gameObject);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (onExit != null)
                onExit(gameObject);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
                onUp(gameObject);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            if (onSelect != null)
                onSelect(gameObject);
        }

        public override void OnUpdateSelected(BaseEventData eventData)
        {
            if (onUpdateSelect != null)
                onUpdateSelect(gameObject);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag != null)
                onBeginDrag(eventData);
            // Listeners run first, then the ScrollRect gets the same event data; without this
            // forwarding the scroll view would not move when a drag starts here.
            if (scroll != null)
                scroll.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null) onDrag(eventData);
            if (scroll != null) scroll.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null)
                onEndDrag(eventData);
            if (scroll != null)
                scroll.OnEndDrag(eventData);
        }

        public override void OnDrop(PointerEventData eventData)
        {
            if (onDrop != null)
                onDrop(eventData);
        }

    }
}
