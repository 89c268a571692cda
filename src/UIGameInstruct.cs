/*
 * Instructions panel with a close button and a link button that opens the URL written in the
 * button's own Text. FocusIn sets the scrollbar value back to 1 each time the panel gains focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIGameInstruct : UIBase
{
    public Button btnClose;
    public Scrollbar scrollbar;

    public Button btnOpenUrl;



    protected override void Awake()
    {
        base.Awake();


        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            Close();
        });


        btnOpenUrl.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            // The Text must sit on the button's own GameObject, since GetComponent looks only
            // there.
            Application.OpenURL(btnOpenUrl.GetComponent<Text>().text);
        });

    }

    public override void FocusIn()
    {
        base.FocusIn();

        scrollbar.value = 1;
    }
}
