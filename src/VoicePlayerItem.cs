/*
 * Shows the name passed to SetVoicePlayerInfo in the row's text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoicePlayerItem : MonoBehaviour
{
    public Text txtVoicePlayerName;

    public void SetVoicePlayerInfo(string voicePlayerName)
    {
        txtVoicePlayerName.text = voicePlayerName;
    }
}
