/*
 * Records where the pointer presses or drags on this UI element, in the RectTransform's local
 * space, then raises Click after each update so listeners read the fresh ClickPoint.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 点击并记录坐标
/// </summary>
public class ColorPickClick : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    /// <summary>
    /// 点击点
    /// </summary>
    public Vector3 ClickPoint { get; set; }
    /// <summary>
    /// 点击事件
    /// </summary>
    public Button.ButtonClickedEvent Click;

    //拖动事件
    public void OnDrag(PointerEventData eventData)
    {
        RectTransform r = transform as RectTransform;
        // The pointer's screen position is handed to InverseTransformPoint as a world point, and
        // the result is stored before Click fires.
        ClickPoint = r.InverseTransformPoint(eventData.position);
        Click.Invoke();
    }

    //按下
    public void OnPointerDown(PointerEventData eventData)
    {
        RectTransform r = transform as RectTransform;
        ClickPoint = r.InverseTransformPoint(eventData.position);
        Click.Invoke();
    }
}
