/*
 * Shows a chat message by writing it into the serialized Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPrefab : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    public void SetText(string _msg)
    {
        this.m_Text.text = _msg;
    }
}
