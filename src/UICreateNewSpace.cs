/*
 * Panel whose only behaviour of its own is a close button that plays the close sound and closes
 * it.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;


public class UICreateNewSpace : UIBase
{
    public Button btnClose;


    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

}
