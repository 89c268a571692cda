/*
 * Lets a toggle pick the player skin: turning it on sets GameMgr's skin name to skinName, and
 * turning it off sets it to an empty string.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayerAvatarItem : MonoBehaviour
{
    public Toggle togglePlayerAvatar;
    public string skinName;

    private void Awake()
    {
        togglePlayerAvatar.onValueChanged.AddListener((bool isOn) =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            if (isOn)
            {
                MS.GameMgr.Ins.SetPlayerSkinName(skinName);
            }
            else
            {
                MS.GameMgr.Ins.SetPlayerSkinName("");
            }
        });
    }
}
