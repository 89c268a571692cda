/*
 * Adds a single click callback to any UI object by extending EventTrigger.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UGUIEventListener : EventTrigger
{
    /// <summary>
    /// Holds one handler; assigning replaces the previous one.
    /// </summary>
    public UnityAction<GameObject> onClick;

    //重写方法
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public static UGUIEventListener Get(GameObject go)
    {
        // Reuses an existing listener, so repeated calls share one component.
        UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UGUIEventListener>();
        }
        return listener;
    }
}
