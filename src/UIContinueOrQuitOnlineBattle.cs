/*
 * Both buttons close the game screen and this dialog; continue goes back to choosing or creating
 * an online game, quit returns to the main menu. They differ only in click sound and destination
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIContinueOrQuitOnlineBattle : UIBase
{
    public Button btnContinue;
    public Button btnQuit; 

    protected override void Awake()
    {
        base.Awake();

        btnContinue.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayGame);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIJoinOrCreateGame);
            Close();
        });

        btnQuit.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayGame);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);

            Close();
        });
    }



}
