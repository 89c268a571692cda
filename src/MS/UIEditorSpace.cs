/*
 * Runs the toolbar of the space editor. Toggles switch features such as music, radio, donation,
 * tips and ticket on or off, and buttons open or close other 2D panels through UIMgr. It also has
 * a screen-size switch and a configuration panel with normal and party tabs. Feature state lives
 * in static LocalData flags: OnEnable copies them into the toggles and most toggle handlers write
 * them back, so flags and toggles stay in step. Awake wires every listener before OnEnable runs,
 * and Update watches left clicks to focus the input field that was selected and take control away
 * from the player while typing.
 */
using System.Collections;
using System.Collections.Generic;
using MetaMask.Transports.Unity.UI;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MS
{
    public class UIEditorSpace : UIBase
    {
        public Toggle toggleMusic;
        public Toggle toggleVoiceConference;
        public Toggle toggleRadioStation;

        public Button btnLeaveEditedSpace;
        public Button btnAddObject;
        public Button btnSave;
        /// <summary>
        /// reduce or full the screen btn
        /// </summary>
        public Button btnSetScreen;
        /// <summary>
        /// screen reduce style sprite
        /// </summary>
        public Sprite spriteReduceScreen;
        /// <summary>
        /// screen full style sprite
        /// </summary>
        public Sprite spriteFullScreen;
        public Transform pictDescripAndUrlPar;

        /// <summary>
        /// whether the next click on the add object btn opens the object window
        /// </summary>
        [HideInInspector]
        public bool isOpenAddObjectWin = true;
        /// <summary>
        /// UI input field switch
        /// </summary>
        private InputField currInputField;

        /// <summary>
        /// Refilled from UIMgr's input field list at the start of each click coroutine.
        /// </summary>
        public List<InputField> allInputList = new List<InputField>();

        /// <summary>
        /// Cleared on each click and then filled with the fields that are not focused 0.3 seconds
        /// after that click.
        /// </summary>
        private List<InputField> noActiveInputList = new List<InputField>();

        public Toggle toggleDonation;
        public Toggle toggleTips;
        public Toggle toggleTicket;

        public Toggle toggleRoulette;

        public GameObject ZonePrefab;

        public Button btnSpaceUrl;
        /// <summary>
        /// Taken from the space being re-edited in OnEnable, and empty when there is none; it is
        /// passed as the argument when the URL panel opens.
        /// </summary>
        private string spaceSeoUrl;

        [Space(100)]
        public Button spaceConfigBtn;
        public Button closeConfigBtn;
        public Button normalBtn;
        public Button partyBtn;

        /// <summary>
        /// Shown by the config button and hidden by the close button.
        /// </summary>
        public GameObject spaceConfigPanel;
        /// <summary>
        /// Only one of the two tab panels is active at a time; the normal and party buttons swap
        /// them.
        /// </summary>
        public GameObject normalPanel;
        public GameObject partyPanel;

        [Space(30)]
        public Toggle repeateSpawn_Normal;
        public InputField repeateSpawnTime_Normal;
        public InputField treasureSpawnRatio_Normal;
        public InputField zeroTreasureTime_Normal;
        public InputField treasureSpawnRatio_Min_Normal;
        public InputField treasureSpawnRatio_Max_Normal;
        public InputField chestRatio_Normal;

        [Space(30)]
        public Toggle repeateSpawn_Party;
        public InputField repeateSpawnTime_Party;
        public InputField treasureSpawnRatio_Party;
        public InputField zeroTreasureTime_Party;
        public InputField treasureSpawnRatio_Min_Party;
        public InputField treasureSpawnRatio_Max_Party;
        public InputField chestRatio_Party;

        protected override void OnEnable()
        {
            base.OnEnable();
            //1. player audio music is playing:
            toggleMusic.isOn = LocalData.isSupportPlayMusic;
            toggleVoiceConference.isOn = LocalData.isSupportVoiceConference;
            toggleRadioStation.isOn = LocalData.isSupportRadioStation;
            toggleDonation.isOn = LocalData.isSupportDonation;
            toggleTips.isOn = LocalData.isSupportTips;
            toggleTicket.isOn = LocalData.isSupportTicket;
            //2. space seo url btn：
            if (LocalData.currReEditNewSpaceData != null)
            {
                // A null or empty URL hides the button, so the URL panel can only be opened with a
                // non-empty value.
                spaceSeoUrl = LocalData.currReEditNewSpaceData.spaceSeoUrl;
                if (!string.IsNullOrEmpty(spaceSeoUrl))
                {
                    btnSpaceUrl.gameObject.SetActive(true);
                }
                else
                {
                    btnSpaceUrl.gameObject.SetActive(false);
                }
            }
            else
            {
                spaceSeoUrl = "";
                btnSpaceUrl.gameObject.SetActive(false);
            }


            //3. full or reduce btn
            btnSetScreen.gameObject.SetActive(true);
            // The icon follows the flag left by the last click of the screen button, so the same
            // sprite shows again after the panel is re-enabled.
            if (LocalData.isFullScreen)
            {
                btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteFullScreen;
            }
            else
            {
                btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteReduceScreen;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            ///音乐播放:音频功能
            toggleMusic.onValueChanged.AddListener(OnToggleMusic);


            toggleVoiceConference.onValueChanged.AddListener(OnToggleVoiceConference);

            //托管电台
            toggleRadioStation.onValueChanged.AddListener(OnToggleRadioStation);


            btnAddObject.onClick.AddListener(() =>
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                // The flag flips on every click, so clicks alternate between opening and closing
                // the object window, starting with open because the field starts true.
                if (isOpenAddObjectWin)
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIObjectModule);
                    isOpenAddObjectWin = false;
                }
                else
                {
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIObjectModule);
                    isOpenAddObjectWin = true;
                }
            });


            btnLeaveEditedSpace.onClick.AddListener(() =>
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILeaveEditedSpace);

                // After the leave panel opens, any MetaMaskUnityUIHandler object found in the
                // scene is deactivated; FindObjectOfType returns null when there is none, and that
                // case is checked.
                MetaMaskUnityUIHandler metaMaskUnityUIHandler = FindObjectOfType<MetaMaskUnityUIHandler>();
                if (metaMaskUnityUIHandler != null)
                {
                    metaMaskUnityUIHandler.gameObject.SetActive(false);
                }
            });

            btnSave.onClick.AddListener(() =>
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetExtraFunction);
            });

            //set full or reduce screen:
            btnSetScreen.onClick.AddListener(() =>
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                #region set full  or reduce screen.. fullScreen-> reduceScreen
                // Each click flips LocalData.isFullScreen and swaps the icon. SetResolution takes
                // width, height, a full-screen flag and a refresh rate, so one branch requests
                // 1920x1080 full screen and the other 960x540 windowed, both at 60 Hz.
                if (LocalData.isFullScreen)
                {
                    Screen.SetResolution(1920, 1080, true, 60);
                    btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteReduceScreen;
                    LocalData.isFullScreen = false;
                }
                else//reduceScreen-> fullScreen
                {
                    Screen.SetResolution(960, 540, false, 60);
                    btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteFullScreen;
                    LocalData.isFullScreen = true;
                }
                #endregion
            });


            toggleDonation.onValueChanged.AddListener(OnToggleDonation);

            toggleTips.onValueChanged.AddListener(OnToggleTips);

            toggleTicket.onValueChanged.AddListener(OnToggletoggleTicket);

            toggleRoulette.onValueChanged.AddListener(OnToggleRoulette);

            //space seo url btn:
            btnSpaceUrl.onClick.AddListener(() =>
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                // The URL read in OnEnable is passed as the panel's open argument.
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceUrl, spaceSeoUrl);
            });


            // Hooks up the config panel buttons here in Awake, which runs once, so the listeners
            // are not added again each time the panel is enabled.
            InitSpaceConfig();
        }

        /// <summary>
        /// Opens or closes the roulette panel along with the toggle; unlike the other feature
        /// toggles, it writes no LocalData flag.
        /// </summary>
        private void OnToggleRoulette(bool isOn)
        {
            if (isOn)
            {
                AudioMgr.Ins.PlayClickAudio();
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRoulette);

            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIRoulette);

            }
        }



        /// <summary>
        /// when player toggle on the 音乐图标， open the music control canvas
        /// </summary>
        /// <param name="isOn"></param>
        private void OnToggleMusic(bool isOn)
        {
            if (isOn)
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayMusic);
                LocalData.isSupportPlayMusic = true;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayMusic);
                LocalData.isSupportPlayMusic = false;
            }
        }



        /// <summary>
        /// when player toggle on the 语音会议图标
        /// </summary>
        /// <param name="isOn"></param>
        private void OnToggleVoiceConference(bool isOn)
        {
            // Only records the flag; no panel is opened for the voice conference.
            if (isOn)
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                LocalData.isSupportVoiceConference = true;
            }
            else
            {
                LocalData.isSupportVoiceConference = false;
            }
        }


        /// <summary>
        /// when player toggle on the 托管电台图标
        /// </summary>
        /// <param name="isOn"></param>
        private void OnToggleRadioStation(bool isOn)
        {
            Debugger.Log(" OnToggleAudio start !");
            if (isOn)
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                Debugger.Log(" OnToggleAudio isOn = true!");
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRadioStationControl);
                LocalData.isSupportRadioStation = true;
            }
            else
            {
                Debugger.Log(" OnToggleAudio isOn = false !");

                SingletonMono<UIMgr>.Ins.Close(UIType.UIRadioStationControl);
                LocalData.isSupportRadioStation = false;
            }
            Debugger.Log(" OnToggleAudio end !");
        }


        protected override void Update()
        {
            base.Update();
            // While double clicks are disabled, neither the coroutine nor the focus handling below
            // runs.
            if (!LocalData.isCanDoubleClick) return;

            if (Input.GetMouseButtonDown(0))
            {
                // The coroutine is started and stopped by name, and StopCoroutine needs that same
                // form to find it. A second click within 0.3 seconds cancels the earlier pending
                // check, so only the latest click is examined.
                StopCoroutine(nameof(IEWhetherClickInputField));
                StartCoroutine(nameof(IEWhetherClickInputField));
            }


            // Skipped while LocalData.isLoading is set.
            if (Input.GetMouseButtonDown(0) && !LocalData.isLoading) //处理输入UI备忘录代码
            {

                #region normal code

                List<InputField> inputList = SingletonMono<UIMgr>.Ins.inputFieldsList;

                // Only clicks that land on UI are handled; clicks in the scene leave the input
                // fields as they are.
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    GameObject tp = EventSystem.current.currentSelectedGameObject;

                    // The selected object is matched to an input field by name alone, so if two
                    // fields share a name, the first one in the list wins.
                    if (tp != null)
                    {
                        // Fields before the match are deactivated and the loop stops at the match,
                        // so fields after it keep their state; if nothing matches, every field is
                        // deactivated. A match focuses the field and sets the LocalData flags that
                        // take control away from the player while typing.
                        for (int i = 0; i < inputList.Count; i++)
                        {
                            if (inputList[i].name == tp.name)
                            {
                                inputList[i].ActivateInputField();
                                inputList[i].Select();
                                
                                currInputField = inputList[i];
                                LocalData.isActiveMapBoxInputField = true;
                                LocalData.isCanCtrlUser = false;
                                LocalData.isOtherInterac = true;
                                break;
                            }
                            else
                            {
                                inputList[i].DeactivateInputField();
                            }
                        }
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Reads focus 0.3 seconds after the click, once the click has been processed. It collects
        /// into noActiveInputList each field that is not focused at that moment and skips
        /// duplicates.
        /// </summary>
        private IEnumerator IEWhetherClickInputField()
        {
            allInputList = SingletonMono<UIMgr>.Ins.inputFieldsList;

            noActiveInputList.Clear();

            yield return new WaitForSeconds(0.3f);

            for (int j = 0; j < allInputList.Count; j++)
            {
                if (allInputList[j].isFocused)
                {
                    if (PlayerRolesMaster.Ins.playerFly != null)
                    {
                        var playerTF = PlayerRolesMaster.Ins.playerFly.transform;
                    }
                }
                else
                {
                    if (!noActiveInputList.Contains(allInputList[j]))
                    {
                        noActiveInputList.Add(allInputList[j]);
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void OnToggleDonation(bool isOn)
        {
            if (isOn)
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDonation);
                LocalData.isSupportDonation = true;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIDonation);
                LocalData.isSupportDonation = false;
            }
        }

        private void OnToggleTips(bool isOn)
        {
            if (isOn)
            {
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                LocalData.isSupportTips = true;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayMusic);
                LocalData.isSupportTips = false;
            }
        }

        private void OnToggletoggleTicket(bool isOn)
        {
            //现在是票据
            Debugger.Log($" {nameof(OnToggletoggleTicket)} start !");
            if (isOn)
            {
                Debugger.Log($" {nameof(OnToggletoggleTicket)} ture !");
                //1. 播放音效:
                AudioMgr.Ins.PlayClickAudio();

                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITicket);
                LocalData.isSupportTicket = true;
            }
            else
            {
                Debugger.Log($" {nameof(OnToggletoggleTicket)} false !");
                SingletonMono<UIMgr>.Ins.Close(UIType.UITicket);
                LocalData.isSupportTicket = false;
            }
        }


        private void InitSpaceConfig()
        {
            spaceConfigBtn.onClick.AddListener(OnClickspaceConfigBtn);
            closeConfigBtn.onClick.AddListener(OnClickcloseConfigBtn);
            normalBtn.onClick.AddListener(OnClicknormalBtn);
            partyBtn.onClick.AddListener(OnClickpartyBtn);
        }

        /// <summary>
        /// Opening the config panel blocks player control locally. When the local player carries a
        /// MirrorPlayer, it also sends the same two flags to the server through that player's Cmd
        /// methods; the close handler reverses both.
        /// </summary>
        private void OnClickspaceConfigBtn()
        {
            LocalData.isOtherInterac = true;
            LocalData.isCanCtrlUser = false;
            Transform player = PlayerRolesMaster.Ins.localPlayer;
            // With no local player, or no MirrorPlayer on it, only the local flags change and the
            // panel still opens.
            if(player != null)
            {
                if(player.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(true);
                    mirrorPlayer.CmdSetCanCtrlUserBool(false);
                }
            }
            spaceConfigPanel.SetActive(true);
        }
        /// <summary>
        /// Reverses OnClickspaceConfigBtn: it restores control locally and on the server, then
        /// hides the panel.
        /// </summary>
        private void OnClickcloseConfigBtn()
        {
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;

            Transform player = PlayerRolesMaster.Ins.localPlayer;
            if (player != null)
            {
                if (player.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                }
            }
            spaceConfigPanel.SetActive(false);
        }

        /// <summary>
        /// Switches tabs. The chosen tab's button becomes non-interactable and outlined while the
        /// other becomes clickable, and only the chosen panel stays active. Both buttons need an
        /// Outline component.
        /// </summary>
        private void OnClicknormalBtn()
        {
            normalBtn.interactable = false;
            partyBtn.interactable = true;
            normalBtn.GetComponent<Outline>().enabled = true;
            partyBtn.GetComponent<Outline>().enabled = false;

            normalPanel.SetActive(true);
            partyPanel.SetActive(false);
        }
        /// <summary>
        /// Does the same switch as OnClicknormalBtn with the roles reversed.
        /// </summary>
        private void OnClickpartyBtn()
        {
            normalBtn.interactable = true;
            partyBtn.interactable = false;
            normalBtn.GetComponent<Outline>().enabled = false;
            partyBtn.GetComponent<Outline>().enabled = true;

            normalPanel.SetActive(false);
            partyPanel.SetActive(true);
        }
    }
}
