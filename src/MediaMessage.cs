/*
 * Holds the type, path and texture of one chat media message. Clicking its button opens the
 * media-playback UI with those values. SetMediaMessageInfo fills them; before that call the button
 * passes their defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class MediaMessage : MonoBehaviour
{
    private Image imgMediaMessage;//图片
    public Button btnPlayMediaMessage;
    public FileType fileType;
    private string fileFullPath;
    private Texture2D texture2D;
    private void Awake()
    {
        imgMediaMessage = GetComponent<Image>();

        btnPlayMediaMessage.onClick.AddListener(() =>
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");

            MS.UIMgr.Ins.Open2DUI(UIType.UIPlayChatMediaMessage,fileType, fileFullPath,texture2D);
        });
    }
    public void SetMediaMessageInfo(FileType fileType,string fileFullPath,Texture2D texture2D)
    {
        this.fileType = fileType;
        this.fileFullPath = fileFullPath;
        this.texture2D = texture2D;
    }
}
