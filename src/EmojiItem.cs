/*
 * Emoji button in a picker. A click with both key and frames set appends the frames text to the
 * linked input field and hides the emoji window of whichever message-board and chat UIs are open.
 * SetEmojiItemInfo relies on Awake having already fetched imgEmoji.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiItem : MonoBehaviour
{
    public Button btnEmoji;
    private Image imgEmoji;
    public string emojiKey;
    public string emojiFrames;
    public InputField targetInputField;

    private void Awake()
    {
        imgEmoji = btnEmoji.GetComponent<Image>();
        btnEmoji.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");
            // With an empty key or empty frames, a click only plays the sound.
            if (!string.IsNullOrEmpty(emojiKey) && !string.IsNullOrEmpty(emojiFrames))
            {
                if (targetInputField != null)
                {
                    targetInputField.text += emojiFrames;
                }
                if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UISpaceMessageBoard>() != null)
                {
                    MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UISpaceMessageBoard>().emojiWinObj.SetActive(false);
                }
                if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIChat>() != null)
                {
                    MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIChat>().emojiWinObj.SetActive(false);
                }
            }
           
        });
    }

    /// <summary>
    /// Called per item after instantiation to set its sprite, key, frames and target input field.
    /// </summary>
    public void SetEmojiItemInfo(Sprite sprite, string key,string frames,InputField targetInputField)
    {
        imgEmoji.sprite = sprite;
        emojiKey = key;
        emojiFrames = frames;
        this.targetInputField = targetInputField;
    }
}
