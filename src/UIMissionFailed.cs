/*
 * Mission-failed prompt: yes waits 2 seconds and then replays offline through DelayRePlay, while
 * no closes the game screen and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIMissionFailed : UIBase
{
    public Button btnYes;
    public Button btnNo;

    protected override void Awake()
    {
        base.Awake();

        btnYes.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            // Disabling the button during the delay keeps extra clicks from queuing more than one
            // replay.
            btnYes.enabled = false;
            // Invoke finds the method by name, so renaming DelayRePlay needs this string changed
            // too.
            Invoke("DelayRePlay", 2f);
        });

        btnNo.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayGame);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);

            Close();
        });
    }


    void DelayRePlay()
    {
        BattleMgr.Ins.gameBattleType = GameBattleType.Offline;
        // The battle type is set before InitGameInfo so the game screen starts as an offline
        // battle.
        SingletonMono<UIMgr>.Ins.GetUI<UIPlayGame>().InitGameInfo();

        btnYes.enabled = true;

        Close();
    }

}
