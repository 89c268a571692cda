/*
 * Returns the player from the underwater area to the ground map on confirm. It closes all UI, sets
 * the scene name to "GROUND", turns fly mode off while allowing it again, and marks loading. The
 * loading, main and 3D container panels are reopened, and the car, task and add-image buttons that
 * UIEnterWaterArea disabled are enabled. The Mapbox map scene loads when GameStart.isMapbox is
 * set, the plain map scene otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UILeaveWaterArea : UIBase
{
    public Button btnConfirm;
    public Button btnCancel;


    protected override void Awake()
    {
        base.Start();

        btnConfirm.onClick.AddListener(() =>
        {

            SingletonMono<UIMgr>.Ins.CloseAll();

            AudioMgr.Ins.PlayClickAudio("Click");

            LocalData.currSceneName = "GROUND";

            MathCalc.IsFlyMode = false;
            LocalData.isLoading = true;
            LocalData.isStartDetectPlayerPos = false;
            LocalData.isAllowUseFlyMode = true;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnCar.enabled = true;
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnTask.enabled = true;
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAddImg.enabled = true;

            // SetKeyUIPos receives "GROUND", the scene name set above.
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().SetKeyUIPos(LocalData.currSceneName);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().SetMapboxDataActive(true);


                if(GameStart.isMapbox) { MS.SceneMgr.Ins.LoadScene("PlayerMapsMapBox"); }
                else { MS.SceneMgr.Ins.LoadScene("PlayerMaps"); }

           

            Close();
        });

        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }


}
