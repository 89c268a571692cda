/*
 * Prompt shown between offline battle levels: yes asks BattleMgr to spawn the next level's enemies
 * and closes, while no stops the offline battle, replaces the game screen with the main menu and
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIContinueOrQuitOfflineBattle : UIBase
{
    public Button btnYes;
    public Button btnNo;

    protected override void Awake()
    {
        base.Awake();

        btnYes.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            BattleMgr.Ins.CreateNextLevelBattleEnemys();
            Close();
        });

        btnNo.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            BattleMgr.Ins.StopOfflineBattle();

            SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayGame);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);

            Close();
        });
    }

}
