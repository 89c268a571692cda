/*
 * Confirmation dialog whose confirm button opens the roulette carry-chips panel and closes itself,
 * while cancel plays the close sound and closes; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using MS;
public class UICarryChips : UIBase
{
    public Button btnConfirm;
    public Button btnCancel;


    protected override void Awake()
    {
        base.Awake();

        btnConfirm.onClick.AddListener(() =>
        {
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRouletteCarryChips);
            Close();
        });

        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }



    void Start()
    {

    }

    void Update()
    {

    }
}
