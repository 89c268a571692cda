/*
 * Lets a UI element be dragged with the mouse. The grab offset is stored when the drag begins and
 * subtracted on each drag event, so the element keeps its grab point instead of jumping to the
 * cursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    RectTransform rectSelf;
    Vector3 offset;
    private void Awake()
    {
        rectSelf = GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        offset = Input.mousePosition - rectSelf.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        rectSelf.position = Input.mousePosition - offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
