/*
 * Records whether the pointer is over this UI element and whether it is pressed, and raises a
 * UnityEvent on each pointer enter, exit, down and up. Every frame it also sends the current
 * (hover, press) pair through UpdateEvent to listeners that follow the state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UI_En_Ex_Pr_RL_QI : MonoBehaviour ,IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [HideInInspector]
    public bool hover = false;

    [HideInInspector]
    public bool press = false;

    [HideInInspector]
    public UnityEvent OnPointerDownEvent;

    [HideInInspector]
    public UnityEvent OnPointerEnterEvent;

    [HideInInspector]
    public UnityEvent OnPointerExitEvent;

    [HideInInspector]
    public UnityEvent OnPointerUpEvent;

    [HideInInspector]
    public UnityEvent<bool, bool> UpdateEvent;
    
    public void OnPointerDown(PointerEventData eventData)
    {
        // press is cleared only by OnPointerUp, so dragging off the element while holding it keeps
        // press true while hover turns false.
        press = true;
        OnPointerDownEvent?.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hover = true;
        OnPointerEnterEvent?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hover = false;
        OnPointerExitEvent?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        press = false;
        OnPointerUpEvent?.Invoke();
    }

    private void Update()
    {
        UpdateEvent?.Invoke(hover, press);
    }
}
