/*
 * Moves the player from the ground map into the underwater scene on confirm. It saves the player's
 * position and rotation, turns off coin creation and fly mode, destroys treasure boxes, key, old
 * man and car, and loads the "UnderWater" scene. The UI is then rebuilt around a loading screen,
 * with the main panel's car, task and add-image buttons disabled. Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIEnterWaterArea : UIBase
{
    public Button btnConfirm;
    public Button btnCancel;


    protected override void Awake()
    {
        base.Awake();

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            var tempPlayer = PlayerRolesMaster.Ins.GetCurrPlayer().transform;
            // Position and rotation are stored before any object is destroyed or the scene load
            // begins.
            LocalData.playerLastPos = tempPlayer.position;
            LocalData.playerLastRot = tempPlayer.localEulerAngles;


            LocalData.currSceneName = "WATER";


            NetData.isStartCreateCoins = false;

            MathCalc.IsFlyMode = false;
            TreasureMgr.Ins.DestroyAllTreasureBox();
            TreasureMgr.Ins.DestroyKey();
            TreasureMgr.Ins.DestroyOldMan();

            CarMgr.Ins.DestroyCar();

            MS.SceneMgr.Ins.LoadScene("UnderWater");

            NetData.gameDifficValue = 1;

            // All panels are closed and the needed ones reopened, so UIMain is open again before
            // the GetUI calls below change it.
            SingletonMono<UIMgr>.Ins.CloseAll();
            LocalData.isLoading = true;
            LocalData.isStartDetectPlayerPos = false;
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);
            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            SingletonMono<UIMgr>.Ins.GetUI<UIChat>().isOpenChatWin = true;

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnCar.enabled = false;
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnTask.enabled = false;
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAddImg.enabled = false;

            // SetKeyUIPos receives "WATER", the scene name set above.
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().SetKeyUIPos(LocalData.currSceneName);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().SetMapboxDataActive(false);

            Close();
        });

        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }


}
