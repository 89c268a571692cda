/*
 * Shows a space's share URL, passed in when the panel opens, and copies it to the system
 * clipboard. Open needs the URL as its first argument. The copy button either reports an empty URL
 * and keeps the panel open, or copies the text, shows a confirmation and closes.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISpaceUrl : UIBase
{
    public Button btnClose;
    public Button btnCopy;
    public Text txtSpaceUrl;

    public override void Open(params object[] args)
    {
        base.Open(args);
        txtSpaceUrl.text = args[0].ToString();

    }
    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
        btnCopy.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            //拷贝分享链接
            TextEditor textEditor = new TextEditor();
            if (string.IsNullOrEmpty(txtSpaceUrl.text))
            {

                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "This space Url is empty,unable to copy." });

            }
            else
            {
                // TextEditor with SelectAll and Copy puts the label's text on the system
                // clipboard.
                textEditor.text = txtSpaceUrl.text;
                textEditor.SelectAll();
                textEditor.Copy();
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "The space URL has been copied!" });

                Close();

            }
        });

    }
}
