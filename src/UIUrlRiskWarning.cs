/*
 * Asks before opening a link: Open stores args[0] as the URL, confirm passes it to
 * Application.OpenURL and closes, cancel only closes.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UIUrlRiskWarning : UIBase
{
    public Button btnConfirm;
    public Button btnCancel;

    private string url;

    public override void Open(params object[] args)
    {
        base.Open(args);
        url = args[0].ToString();
    }

    protected override void Awake()
    {
        base.Awake();

        btnConfirm.onClick.AddListener(() => {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // The URL comes from the latest Open, so Open must run before confirm is pressed.
            Application.OpenURL(url);
            Close();
        });
       
        btnCancel.onClick.AddListener(() => { 
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });
    }

}
