/*
 * Confirms leaving the space being edited. Confirm clears the space session fields in LocalData,
 * closes every open panel, opens the loading, main and 3D container panels, then loads the player
 * map scene; cancel only closes the dialog. The reset comes before the scene load so the map scene
 * starts with space editing and space entry switched off.
 */
using MS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILeaveEditedSpace : UIBase
{
    public Button btnConfirm;
    public Button btnCancel;

    protected override void Awake()
    {
        base.Awake();

        btnConfirm.onClick.AddListener(() => {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            LocalData.spaceObjsRoot = null;
            LocalData.picturesRoot = null;
            LocalData.drawBoardsRoot = null;

            // Closing all panels comes before the reopening below, so the new loading and main
            // panels are not closed again.
            SingletonMono<UIMgr>.Ins.CloseAll(true);
            LocalData.currSceneName = "GROUND";
            LocalData.currSpaceName = "";
            LocalData.currSpaceDescription = "";
            LocalData.currSpaceCountry = "";
            LocalData.currSpaceAddress = "";
            LocalData.currReEditNewSpaceData = null;

            LocalData.isReEditSpace = false;
            LocalData.isEnterSpace = false;
            MathCalc.IsFlyMode = false;
            LocalData.isLoading = true;
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            LocalData.isCanDoubleClick = true;
            LocalData.isFirstLoadPlayerMapsScene = true;
            LocalData.isStartDetectPlayerPos = false;
            LocalData.isAllowUseFlyMode = true;
            LocalData.isStopEditSpaceMusic = true;
            LocalData.isCurrSpaceAdministrators = false;

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILoading, new object[] { "DisplayBG" });
            // Init runs after Open so this loading counts as a first loading: its first timeout
            // resets the player run info instead of showing the network tip.
            SingletonMono<UIMgr>.Ins.GetUI<UILoading>().Init();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain, null);//回到自己星球
            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero, null);//显示文字标签的父容器

            AudioMgr.Ins.StopUploadedAudio();

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;

            // Stops coroutines started on this dialog only.
            StopAllCoroutines();
            LocalData.GlobalObjectInWorldManagerCom.isCanGetGlobalObjectsInWorld = true;
            // LoadSceneMode.Single unloads the current space scene; GameStart.isMapbox picks which
            // map scene replaces it.
            if (GameStart.isMapbox)
            {
                SceneMgr.Ins.LoadScene("PlayerMapsMapBox", LoadSceneMode.Single);
            }
            else
            {
                SceneMgr.Ins.LoadScene("PlayerMaps", LoadSceneMode.Single);
            }
            Close();
        });

        btnCancel.onClick.AddListener(() => { 
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });
    }

}
