/*
 * Asks whether to join the treasure hunt, showing the text given as args[0] to Open. Confirm
 * compares LocalData.currLocationAddress exactly with "New York America": on a match it shows a
 * waiting tip, flags the wise-man search and loads the old man NPC; otherwise it opens the hunt
 * hint panel. Both cases then close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIJoinTreaHuntGame : UIBase
{
    public Text txtContent;
    public Button btnConfirm;
    public Button btnCancel;

    private string content;

    protected override void Awake()
    {
        base.Awake();


        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            if (LocalData.currLocationAddress == "New York America")
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Locating NPC, please wait.");
                LocalData.isLookForNPC_WiseMan = true;
                TreasureMgr.Ins.LoadOldMan();
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITreaHuntHint);
            }

            Close();
        });

        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }


    public override void Open(params object[] args)
    {
        base.Open(args);

        // args[0] must not be null, or ToString throws.
        content = args[0].ToString();
        SetContent(content);
    }


    public void SetContent(string content)
    {
        txtContent.text = content;
    }
}
