/*
 * Sends the chat message through mSChatGPT when editing of this object's InputField ends with
 * Enter held.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldEnterKey : MonoBehaviour
{
    private InputField inputField;
    public MSChatGPT mSChatGPT;

    void Start()
    {
        inputField = GetComponent<InputField>();
        // Without an InputField on this GameObject, no listener is added and the component does
        // nothing.
        if (inputField != null)
        {
            inputField.onEndEdit.AddListener(OnEndEdit);
        }
    }

    private void OnEndEdit(string text)
    {
        // onEndEdit also fires when focus is lost, so this key check limits sending to Return or
        // keypad Enter.
        if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
        {
            Debugger.Log("Enter key pressed!");
            mSChatGPT.ClickButtonSendMessage();
            // 按下回车键时执行的操作
        }

    }
}
