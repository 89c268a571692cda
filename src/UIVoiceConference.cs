/*
 * Control panel for a Photon Voice conference. Open supplies the room name, and one button uses it
 * to connect or disconnect the shared ConnectAndJoin voice connection. State-change events from
 * the PUN client and the voice client drive the labels, the button, the settings panel and its
 * toggles. On joining or leaving, the local MirrorPlayer is asked to add or remove its
 * voice-player UI item. Settings toggles reach this class by name through the static BetterToggle
 * event. OnDisable drops the voice connection, and OnDestroy removes every subscription added in
 * Awake.
 */
using System;
using System.Linq;
using DG.Tweening;
using ExitGames.Demos.DemoPunVoice;
using MS;
using Photon.Pun;
using Photon.Realtime;
using Photon.Voice;
using Photon.Voice.Unity;
using Photon.Voice.Unity.UtilityScripts;
using UnityEngine;
using UnityEngine.UI;

//用于语音会议
public class UIVoiceConference : UIBase {

    public GameObject voiceSettingsObj;
    public GameObject debugObj;
    public Toggle toggleTransmit;
    public Toggle toggleMute;
    public Toggle toggleVoiceDetection;
    public Toggle toggleDebugEcho;
    public Text textPUNstate;
    public Text textVoiceState;
    public Text textVoiceDebug;    
    public Text textDevicesInfo;
    public Button btnVoiceSwitch;
    Text textVoiceSwitch;
    string roomName;

    bool debugMode;
    float volumeBeforeMute;
    ExitGames.Client.Photon.DebugLevel previousDebugLevel;
    public Transform voicePlayerParent;
    public override void Open(params object[] args)
    {
        base.Open(args);
        // The button's connect path uses this room name, so Open must run before the first connect
        // click.
        roomName = args[0].ToString();
    }

    protected override void Awake()
    {
        base.Awake();
        // This subscribes to a static event, which keeps a reference to this panel until OnDestroy
        // removes it.
        BetterToggle.ToggleValueChanged += BetterToggle_ToggleValueChanged;
        previousDebugLevel = ConnectAndJoin.Ins.voiceConnection.Client.LoadBalancingPeer.DebugOut;
        textVoiceSwitch = btnVoiceSwitch.transform.GetChild(0).GetComponent<Text>();
        btnVoiceSwitch.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Only settled states are acted on: Joined disconnects, while Disconnected or
            // PeerCreated connects. Clicks in any other state do nothing, and
            // UpdateUiBasedOnVoiceState disables the button during those states anyway.
            if (ConnectAndJoin.Ins.voiceConnection.ClientState == ClientState.Joined)
            {
                ConnectAndJoin.Ins.DisConnect();
            }
            else if(ConnectAndJoin.Ins.voiceConnection.ClientState == ClientState.Disconnected ||
                    ConnectAndJoin.Ins.voiceConnection.ClientState == ClientState.PeerCreated)
            {
                ConnectAndJoin.Ins.ConnectNow(roomName);
            }
        });
        PhotonNetwork.NetworkingClient.StateChanged += PunClientStateChanged;
        ConnectAndJoin.Ins.voiceConnection.Client.StateChanged += VoiceClientStateChanged;
        if (textDevicesInfo != null)
        {
            // Both enumerators are disposed when the using blocks end. The second one comes from
            // the Photon platform, and its devices are listed as "Mic Photon".
            using (var audioInEnumerator = new AudioInEnumerator(ConnectAndJoin.Ins.voiceConnection.Client))
                using (var audioOutEnumerator = Photon.Voice.Platform.CreateAudioInEnumerator(ConnectAndJoin.Ins.voiceConnection.Client))
                {
                    // The red warning appears only when neither source reports a device. Otherwise
                    // both lists are printed, joined with commas.
                    if (audioInEnumerator.Count() + audioOutEnumerator.Count() == 0)
                    {
                        textDevicesInfo.enabled = true;
                        textDevicesInfo.color = Color.red;
                        textDevicesInfo.text = "No microphone device detected!";
                    }
                    else
                    {
                        textDevicesInfo.text = "Mic Unity: " + string.Join(", ", audioInEnumerator.Select(x => x.ToString()).ToArray());
                        textDevicesInfo.text += "\nMic Photon: " + string.Join(", ", audioOutEnumerator.Select(x => x.ToString()).ToArray());
                    }
                }
        }
    }

    public static event OnDebugToggle DebugToggled;
    /// <summary>
    /// Subscribers receive the new debug state each time the DebugMode setter runs.
    /// </summary>
    public delegate void OnDebugToggle(bool debugMode);
    public bool DebugMode
    {
        get { return this.debugMode; }
        // Turning debug on saves the client's current DebugOut level and switches to ALL, and
        // turning it off restores the saved level. The debug text is cleared in both cases.
        set
        {
            this.debugMode = value;
            this.debugObj.SetActive(this.debugMode);
            this.textVoiceDebug.text = string.Empty;
            if (this.debugMode)
            {
                previousDebugLevel = ConnectAndJoin.Ins.voiceConnection.Client.LoadBalancingPeer.DebugOut;
                ConnectAndJoin.Ins.voiceConnection.Client.LoadBalancingPeer.DebugOut = ExitGames.Client.Photon.DebugLevel.ALL;
            }
            else
            {
                ConnectAndJoin.Ins.voiceConnection.Client.LoadBalancingPeer.DebugOut = previousDebugLevel;
            }
            if (DebugToggled != null) DebugToggled(debugMode);
        }
    }

    void BetterToggle_ToggleValueChanged(Toggle toggle)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        // Mute saves the listener volume before setting it to 0, and unmuting restores that value.
        // Toggles that depend on the recorder are skipped while the recorder is missing, and
        // unknown names are ignored.
        if (toggle.name == "Mute") { if (toggle.isOn) { this.volumeBeforeMute = AudioListener.volume; AudioListener.volume = 0; } else { AudioListener.volume = this.volumeBeforeMute; this.volumeBeforeMute = 0; } }
        else if (toggle.name == "Transmit" && ConnectAndJoin.Ins.recorder) { ConnectAndJoin.Ins.recorder.TransmitEnabled = toggle.isOn; }
        else if (toggle.name == "VoiceDetection" && ConnectAndJoin.Ins.recorder) { ConnectAndJoin.Ins.recorder.VoiceDetection = toggle.isOn; }
        else if (toggle.name == "DebugEcho" && ConnectAndJoin.Ins.recorder) { ConnectAndJoin.Ins.recorder.DebugEchoMode = toggle.isOn; }
        else if (toggle.name == "DebugVoice") { DebugMode = toggle.isOn; }
        else if (toggle.name == "AutoConnectAndJoin") { ConnectAndJoin.Ins.autoConnect = toggle.isOn; }
    }

    void PunClientStateChanged(ClientState fromState, ClientState toState)
    {
        textPUNstate.text = string.Format("PUN: {0}", toState);
        // A PUN change can happen without a voice change, so the voice part of the UI is redrawn
        // from the current voice state as well.
        UpdateUiBasedOnVoiceState(ConnectAndJoin.Ins.voiceConnection.ClientState);
    }

    void VoiceClientStateChanged(ClientState fromState, ClientState toState)
    {
        UpdateUiBasedOnVoiceState(toState);
    }

    void UpdateUiBasedOnVoiceState(ClientState voiceClientState)
    {
        textVoiceState.text = string.Format("Voice: {0}", voiceClientState);
        switch (voiceClientState)
        {
            case ClientState.Joined:
                btnVoiceSwitch.interactable = true;
                voiceSettingsObj.SetActive(true);
                textVoiceSwitch.text = "Voice Disconnect";
                // This runs after voiceSettingsObj is activated because GetComponentsInChildren
                // without includeInactive skips inactive objects, and the toggles would not be
                // found.
                InitToggles(voiceSettingsObj.GetComponentsInChildren<Toggle>());

                // The local MirrorPlayer is asked to create this player's voice item, and the
                // Disconnected case asks it to remove that item.
                PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdCreateUIVoicePlayerItem();
                break;
            case ClientState.Disconnected:
            case ClientState.PeerCreated:
                btnVoiceSwitch.interactable = true;
                textVoiceSwitch.text = "Voice Connect";
                PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdRemoveUIVoicePlayerItem();
                textVoiceDebug.text = string.Empty;
                voiceSettingsObj.SetActive(false);
                break;
            default:
                // Transitional states such as connecting lock the button until a settled state
                // arrives.
                btnVoiceSwitch.interactable = false;
                textVoiceSwitch.text = "Voice Busy";
                break;
        }
    }

    /// <summary>
    /// Copies the current audio, recorder and connection settings into the toggles, matched by
    /// GameObject name. Recorder-based toggles keep their value when there is no recorder, and
    /// toggles with other names are left unchanged.
    /// </summary>
    void InitToggles(Toggle[] toggles)
    {
        if (toggles == null) return;
        for (int i = 0; i < toggles.Length; i++)
        {
            Toggle toggle = toggles[i];
            switch (toggle.name)
            {
                // Any volume at or below 0.001 counts as muted.
                case "Mute": toggle.isOn = AudioListener.volume <= 0.001f; break;
                case "VoiceDetection": if (ConnectAndJoin.Ins.recorder != null) toggle.isOn = ConnectAndJoin.Ins.recorder.VoiceDetection; break;
                case "DebugVoice": toggle.isOn = DebugMode; break;
                case "Transmit": if (ConnectAndJoin.Ins.recorder != null) toggle.isOn = ConnectAndJoin.Ins.recorder.TransmitEnabled; break;
                case "DebugEcho": if (ConnectAndJoin.Ins.recorder != null) toggle.isOn = ConnectAndJoin.Ins.recorder.DebugEchoMode; break;
                case "AutoConnectAndJoin": toggle.isOn = ConnectAndJoin.Ins.autoConnect; break;
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        btnVoiceSwitch.interactable = true;
    }

    protected override void Update()
    {
        base.Update();
        if (ConnectAndJoin.Ins != null && ConnectAndJoin.Ins.recorder.LevelMeter != null)
        {
            // The average and peak amplitude are shown with six decimals, for example "Amp: avg.
            // 0.012345, peak 0.098765".
            this.textVoiceDebug.text = string.Format("Amp: avg. {0:0.000000}, peak {1:0.000000}", ConnectAndJoin.Ins.recorder.LevelMeter.CurrentAvgAmp, ConnectAndJoin.Ins.recorder.LevelMeter.CurrentPeakAmp);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Hiding the panel also leaves the voice room.
        ConnectAndJoin.Ins.DisConnect();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Each handler added in Awake is removed here so that the static and long-lived events
        // stop calling a destroyed panel.
        BetterToggle.ToggleValueChanged -= BetterToggle_ToggleValueChanged;
        PhotonNetwork.NetworkingClient.StateChanged -= PunClientStateChanged;
        ConnectAndJoin.Ins.voiceConnection.Client.StateChanged -= VoiceClientStateChanged;
    }
}
