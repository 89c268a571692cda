/*
 * Grows the message input into a multi-line box when it is clicked and shrinks it back on a click
 * elsewhere, resizing a content area to match. Update classifies each left-button press through
 * the EventSystem and calls ExpandInputField, which cancels any running size tweens before it
 * starts new ones.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputSpaceMessage : MonoBehaviour
{
    public RectTransform rectInputField;
    public RectTransform rectTwoLevelContent;
    public InputField inputSpaceMessage;
    public GameObject refreshObj;
    public GameObject sendMessageObj;
    public GameObject emojiObj;
    private Tween tweenInputFieldMove;
    private Tween tweenTwoLevelContentMove;
    private float animTime = 0.05f;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A press over UI with this object selected expands; over UI with nothing selected, or
            // off UI entirely, collapses; over UI with another object selected changes nothing.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                var temp = EventSystem.current.currentSelectedGameObject;
                if (temp != null)
                {
                    if (temp == this.gameObject)
                    {
                        ExpandInputField(true);
                    }
                }
                else
                {
                    ExpandInputField(false);
                }
            }
            else
            {
                ExpandInputField(false);
            }
        }
    }

    public void ExpandInputField(bool isExpand)
    {
        if (tweenInputFieldMove != null)
            tweenInputFieldMove.Kill();
        if (tweenTwoLevelContentMove != null)
            tweenTwoLevelContentMove.Kill();
        // Positions snap back to fixed values on every call, so only the sizes animate.
        rectInputField.localPosition = new Vector3(-67, -282, 0);
        rectTwoLevelContent.localPosition = new Vector3(0, 239, 0);
        if (isExpand)
        {
            // Multi-line newline lets Enter add line breaks; expanding adds 50 to the field's
            // height while the content area loses 53.
            inputSpaceMessage.lineType = InputField.LineType.MultiLineNewline;
            tweenInputFieldMove = rectInputField.DOSizeDelta(new Vector2(750, 86f), animTime);
            tweenTwoLevelContentMove =
                rectTwoLevelContent.DOSizeDelta(new Vector2(946, 425f), animTime);
        }
        else
        {
            inputSpaceMessage.lineType = InputField.LineType.SingleLine;
            tweenInputFieldMove = rectInputField.DOSizeDelta(new Vector2(750, 36f), animTime);
            tweenTwoLevelContentMove =
                rectTwoLevelContent.DOSizeDelta(new Vector2(946, 478f), animTime);
        }
    }
}
