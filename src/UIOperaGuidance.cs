/*
 * Help panel: closing shows the main panel's guidance button again before closing. Each toggle
 * plays a click sound only when it is switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIOperaGuidance : UIBase
{
    public Button btnClose;
    public Toggle[] toggles;

    protected override void Awake()
    {
        base.Awake();


        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnOperaGuidance.gameObject.SetActive(true);
            Close();
        });

        // 旧帮助面板的选项
        for (int i = 0; i < toggles.Length; i++)
        {
            // A copy of i is taken because every lambda would otherwise capture the same loop
            // variable and see its final value.
            int temp = i;
            toggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && toggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click");
                }
            });
        }


    }


    public override void FocusIn()
    {
        base.FocusIn();
    }
}
