/*
 * Panel holding a CreatedSpaceContent reference; its close button plays the "Close" click sound
 * and closes the panel.
 */
using MS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIUndeployedSpace : UIBase
{
    public Button btnClose;                 //关闭界面按钮
    public CreatedSpaceContent undeployedCreatedSpaceContent;   // 未布置创建UGC Space内容显示面板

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
