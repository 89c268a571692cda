/*
 * Closing the battle ranking panel plays the close sound and, when no battle is running, first
 * opens the prompt to continue or quit online battle before this panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIBattleRanking : UIBase
{
    public Button btnClose;
    public BattleRanking ourSideBattleRanking;
    public BattleRanking enemyBattleRanking;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            if (!BattleMgr.Ins.isStartBattle)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIContinueOrQuitOnlineBattle);
            }

            Close();
        });
    }


    protected override void OnDisable()
    {
        base.OnDisable();

     
    }
}
