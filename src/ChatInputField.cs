/*
 * Grows or shrinks a chat input box on each left click, trading height with the chat content
 * panel. Update reads the UI object selected at click time: the field itself expands the box,
 * while an empty selection or a click off UI collapses it, and the send and emoji objects leave it
 * as it is. ExpandInputField stops any running size tweens, puts both panels back at fixed
 * positions, switches the field between multi-line and single-line, and tweens both heights over
 * 0.05 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Debug = Debugger;

public class ChatInputField : MonoBehaviour
{
    public RectTransform rectInputField;
    public RectTransform rectChatContent;
    public GameObject sendMessageObj;
    public InputField inputChat;
    public GameObject emojiObj;
    Tween tweenInputFieldMove;
    Tween tweenChatContentMove;
    float animTime = 0.05f;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {

                GameObject pObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

                if (pObj == null)
                {
                    ExpandInputField(false);
                }

                else if (pObj == gameObject)
                {
                    ExpandInputField(true);
                }
                else if (pObj == sendMessageObj)
                {

                }
                else if (pObj == emojiObj)
                {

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
        // Kill(false) stops the old tween where it is without jumping to its end, so a quick
        // second click starts the new tween from the current size.
        if (tweenInputFieldMove != null)
            tweenInputFieldMove.Kill(false);
        if (tweenChatContentMove != null)
            tweenChatContentMove.Kill(false);

        rectInputField.localPosition = new Vector3(15, -406, 0);
        rectChatContent.localPosition = new Vector3(95, 405, 0);

        if (isExpand)
        {
            inputChat.lineType = InputField.LineType.MultiLineSubmit;

            // The two heights add up to 810 in both states (120 + 690 and 50 + 760), so the
            // content panel loses exactly what the input box gains.
            tweenInputFieldMove = rectInputField.DOSizeDelta(new Vector2(307, 120), animTime);

            tweenChatContentMove = rectChatContent.DOSizeDelta(new Vector2(460, 690), animTime);
        }
        else
        {
            inputChat.lineType = InputField.LineType.SingleLine;
            tweenInputFieldMove = rectInputField.DOSizeDelta(new Vector2(307, 50), animTime);
            tweenChatContentMove = rectChatContent.DOSizeDelta(new Vector2(460, 760), animTime);
        }
    }
}
