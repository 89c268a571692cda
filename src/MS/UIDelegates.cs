/*
 * Delegate types for UI callbacks, one per EventSystems event-data kind, plus one taking a
 * GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MS
{
    public delegate void AxisDelegate(AxisEventData eventData);

    public delegate void BaseDelegate(BaseEventData eventData);

    public delegate void PointerDelegate(PointerEventData eventData);

    public delegate void VoidDelegate(GameObject go);
}
