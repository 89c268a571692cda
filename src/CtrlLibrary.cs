/*
 * Tells whether the UI object currently selected in the EventSystem is a focused text input, so
 * movement input can be ignored while the player types.
 */
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 控制工具。
/// </summary>
public static class CtrlLibrary
{
    /// <summary>
    /// 玩家是否正在输入（当前选中的是获得焦点的输入框）：为 true 时不接受移动控制。
    /// </summary>
    public static bool IsInputActived
    {
        get
        {
            // With no EventSystem or no selection, the player cannot be typing.
            if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject == null)
            {
                return false;
            }
            var selected = EventSystem.current.currentSelectedGameObject;
            // Both the uGUI InputField and the TextMeshPro input field are checked. A field that
            // is selected but not focused does not count.
            InputField inputField = selected.GetComponent<InputField>();
            if (inputField != null && inputField.isFocused)
            {
                return true;
            }
            TMP_InputField tmpInputField = selected.GetComponent<TMP_InputField>();
            return tmpInputField != null && tmpInputField.isFocused;
        }
    }
}
