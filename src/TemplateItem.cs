/*
 * A template button that starts editing a new space from a template. Awake takes the template name
 * from the button sprite's name, wires the click handler and hooks the child toggles so they
 * record a color. An EditorTemplate click clears old templates and resets the shared LocalData and
 * NetData state. It then switches the networked local player to flying, and tears down pickups,
 * the UI and the network session. Finally it saves the camera's globe position and loads the
 * EditorSpace scene, which comes last because it replaces the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using CesiumForUnity;
using MS;

public class TemplateItem : MonoBehaviour
{
    public TemplateType TemplateType;
    public Button btnSelectTemplate;
    public Text textTemplateName;
    public Toggle[] templateColorToggles;
    public string templateId;
    public string templateName;
    private void Awake()
    {
        if (btnSelectTemplate.GetComponent<Image>().sprite != null)
        {
            // The sprite name must contain a '-', and the second part becomes the template name;
            // for example, "03-Beach" gives "Beach".
            string[] strs = btnSelectTemplate.GetComponent<Image>().sprite.name.Split('-');
            textTemplateName.text = strs[1];
            templateName = strs[1];
        }
        btnSelectTemplate.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // Only EditorTemplate is handled. A click for any other TemplateType only plays the
            // click sound.
            switch (TemplateType)
            {
                case TemplateType.EditorTemplate:
                    {
                        // 创建前先检查场景里模板，然后删除模型管理里的模型并销毁地标下的模型后再载入新场景  <<<<<<<<<<<<<
                        SpaceTemplate[] currSpaceTemplates = GameObject.FindObjectsOfType<SpaceTemplate>();
                        if (currSpaceTemplates.Length > 0)
                        {
                            for (int i = 0; i < currSpaceTemplates.Length; i++)
                            {
                                GameObject.Destroy(currSpaceTemplates[i].gameObject);
                            }
                        }

                        // For templateId "7" and templateName "Beach", the edit space name is
                        // "7-Beach". The lines after it clear the values left from an earlier
                        // space, so the editor starts with empty text, no thumbnail and every
                        // isSupport flag off.
                        LocalData.currEditSpaceName = templateId + "-" + templateName;
                        LocalData.currEditSpaceResumeData = new ResumeData();
                        LocalData.currSceneName = "EDITORSPACE";
                        LocalData.currSpaceName = "";
                        LocalData.currReEditNewSpaceData = null;
                        LocalData.currSpaceDescription = "";
                        LocalData.currSpaceCountry = "";
                        LocalData.currSpaceAddress = "";
                        LocalData.spaceThumbTexture2D = null;
                        LocalData.createSpaceThumbType = CreateSpaceThumbType.TakePhoto;
                        NetData.isStartCreateCoins = false;
                        LocalData.isSupportPlayMusic = false;
                        LocalData.isSupportRadioStation = false;
                        LocalData.isSupportVoiceConference = false;
                        LocalData.isSupportDonation = false;
                        LocalData.isSupportTips = false;
                        LocalData.isSupportTicket = false;
                        MathCalc.IsFlyMode = false;
                        LocalData.isCanCtrlUser = false;
                        LocalData.isOtherInterac = true;

                        // 是否要在PlayerMaps里把玩家变成飞机模式再载入场景   <<<<<<<<<<<<<
                        var localPlayer = PlayerRolesMaster.Ins.localPlayer;
                        // The Cmd calls are Mirror commands to the server, so they are sent here,
                        // while the connection still exists and before the host or client is
                        // stopped further down. Without a local MirrorPlayer they are skipped and
                        // only the local flags apply. The player is also expected to carry a
                        // PlayerVehicleController.
                        if (localPlayer != null && localPlayer.GetComponent<MirrorPlayer>() != null)
                        {
                            var playerCom = localPlayer.GetComponent<MirrorPlayer>();
                            playerCom.CmdSetOtherInteracBool(true);
                            playerCom.CmdSetCanCtrlUserBool(false);
                            playerCom.CmdSetEnterSpaceBool(false);
                            playerCom.CmdSetCanDoubleClickBool(true);
                            playerCom.CmdSetCurrPlayerState(PlayerState.Fly.ToString());
                            playerCom.CmdInitPlayerState(PlayerState.PlayerFly.ToString());
                            playerCom.CmdSetLoadingBool(true);
                            playerCom.CmdSetStartDetectPlayerPosBool(false);
                            localPlayer.GetComponent<PlayerVehicleController>().CmdSetAirplaneName(AirplaneName.J31.ToString());
                        }

                        // 设置相关变量后载入地图场景  <<<<<<<<<<<<<
                        LocalData.isEnterSpace = true;
                        LocalData.isCanDoubleClick = true; // 应要求进入空岛后双击立刻好用
                        LocalData.currSelectedObj = null;
                        LocalData.currEnterSpaceObj = null;
                        // These space dictionaries are emptied so that no entries from the world
                        // being left carry into the editor scene.
                        LocalData.currUndeployedSpacesIdDict.Clear();
                        LocalData.currNewDeployedSpacesIdDict.Clear();
                        LocalData.allAroundSpacesDict.Clear();
                        LocalData.lastLatitude = "";
                        LocalData.lastLongitude = "";
                        LocalData.currSpaceTemplateBaseMaterialName = "Sand (Beach)"; // 设置模板空岛的地面材质
                        LocalData.isCurrSpaceAdministrators = true; // 编辑空岛时可以在开放世界空间实现物体的部署和转移功能

                        // 还需要在载入编辑空岛场景前，销毁当前空间或视野范围内的可拾取物品和车
                        TreasureMgr.Ins.DestroyAllTreasureBox();
                        TreasureMgr.Ins.DestroyKey();
                        TreasureMgr.Ins.DestroyOldMan();
                        CarMgr.Ins.DestroyCar();

                        { //还原难度值
                            NetData.gameDifficValue = 1;
                        }

                        UIMgr.Ins.CloseAll(true);

                        LocalData.isLoading = true;
                        LocalData.isStartDetectPlayerPos = false;

                        UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
                        UIMgr.Ins.GetUI<UILoading>().Init();

                        UIMgr.Ins.GetUI<UIMain>().playMode = PlayMapsMode.Run;

                        AudioMgr.Ins.StopUploadedAudio();
                        AudioMgr.Ins.PauseBGM();

                        // The two flags are checked independently, so a session marked as both
                        // runs StopHost and then StopClient.
                        if (LocalData.isHost)
                        {
                            MyNetworkManager.Ins.StopHost();
                        }
                        if (LocalData.isClient)
                        {
                            MyNetworkManager.Ins.StopClient();
                        }

                        { // 保存最后一次进入空岛前的地址
                            // The x, y and z of longitudeLatitudeHeight are kept in LocalData.
                            // They are also written to PlayerPrefs as strings, so they persist
                            // across the scene change and app restarts. Camera.main must have a
                            // CesiumGlobeAnchor.
                            LocalData.lastLocation = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                            var globeAnchorCom = Camera.main.GetComponent<CesiumGlobeAnchor>();
                            string lastLongitude = globeAnchorCom.longitudeLatitudeHeight.x.ToString();
                            string lastLatitude = globeAnchorCom.longitudeLatitudeHeight.y.ToString();
                            string lastHeight = globeAnchorCom.longitudeLatitudeHeight.z.ToString();
                            PlayerPrefs.SetString(LocalData.currLongitudePre, lastLongitude);
                            PlayerPrefs.SetString(LocalData.currLatitudePre, lastLatitude);
                            PlayerPrefs.SetString(LocalData.currHeightPre, lastHeight);
                        }

                        // This stops only coroutines started on this TemplateItem, not those on
                        // other components.
                        StopAllCoroutines();

                        SceneMgr.Ins.LoadScene("EditorSpace", UnityEngine.SceneManagement.LoadSceneMode.Single);
                    }
                    break;
            }
        });

        // The inspector array is replaced by every active Toggle on this object and its children.
        templateColorToggles = GetComponentsInChildren<Toggle>();
        if (templateColorToggles.Length > 0)
        {
            for (int i = 0; i < templateColorToggles.Length; i++)
            {
                // temp copies i for the lambda. A C# for-loop variable is shared by all
                // iterations, so capturing i directly would give every listener the final value,
                // the array length.
                int temp = i;
                templateColorToggles[i].onValueChanged.AddListener((isOn) =>
                {
                    if (isOn && templateColorToggles[temp].isOn)
                    {
                        AudioMgr.Ins.PlayClickAudio("Click", false);
                        // The color comes from the Image on the toggle's first child and is stored
                        // without alpha; for example, pure red becomes "FF0000".
                        Color currToggleColor = templateColorToggles[temp].transform.GetChild(0).GetComponent<Image>().color;
                        LocalData.currSpaceTemplateColorHtml = ColorUtility.ToHtmlStringRGB(currToggleColor);
                        Debugger.Log("SetSpaceColor====================" + LocalData.currSpaceTemplateColorHtml);
                    }
                });
            }
        }
    }
}
