// Stand-in for Photon PUN 2, Photon Realtime and Photon Voice 2 (Photon.Pun, Photon.Realtime, Photon.Voice.*,
// ExitGames.*; not available here): only the members this project calls. The Photon cloud cannot be reached
// here, so clients keep their state: a connect attempt goes to ConnectingToNameServer and then fails back to
// Disconnected, raising StateChanged each time. There are no microphones to list or record.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    public class PhotonPeer
    {
        public DebugLevel DebugOut { get; set; } = DebugLevel.ERROR;
    }
}

namespace Photon.Realtime
{
    /// <summary>
    /// Only six of Photon's client states, numbered differently from Photon's, so compare states by
    /// name, never by stored number.
    /// </summary>
    public enum ClientState
    {
        PeerCreated,
        ConnectingToNameServer,
        ConnectedToNameServer,
        Joined,
        Disconnecting,
        Disconnected,
    }

    public class LoadBalancingPeer : global::ExitGames.Client.Photon.PhotonPeer
    {
    }

    public class AppSettings
    {
        public string AppIdVoice;
    }

    public class LoadBalancingClient
    {
        ClientState state = ClientState.PeerCreated;

        public event Action<ClientState, ClientState> StateChanged;
        public LoadBalancingPeer LoadBalancingPeer { get; } = new LoadBalancingPeer();
        public AppSettings AppSettings { get; set; } = new AppSettings();

        public ClientState State
        {
            get => state;
            set
            {
                if (state == value) return;
                var previous = state;
                state = value;
                StateChanged?.Invoke(previous, value);
            }
        }

        // No Photon server is reachable here: the attempt is made and fails on the next frame.
        public bool ConnectUsingSettings(AppSettings settings)
        {
            if (settings != null) AppSettings = settings;
            State = ClientState.ConnectingToNameServer;
            EngineLoop.Post(() => { if (State == ClientState.ConnectingToNameServer) State = ClientState.Disconnected; });
            return true;
        }

        /// <summary>
        /// Goes straight to Disconnected with one StateChanged, where Photon passes through
        /// Disconnecting first; a client that never connected stays PeerCreated.
        /// </summary>
        public void Disconnect()
        {
            if (State != ClientState.PeerCreated) State = ClientState.Disconnected;
        }
    }
}

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static global::Photon.Realtime.LoadBalancingClient NetworkingClient { get; } = new global::Photon.Realtime.LoadBalancingClient();
    }
}

namespace Photon.Voice
{
    public class DeviceInfo
    {
        public string Name { get; }
        public DeviceInfo(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public interface IDeviceEnumerator : IEnumerable<DeviceInfo>, IDisposable
    {
    }

    // Lists audio input devices; this machine has none that Photon could open.
    public class DeviceEnumerator : IDeviceEnumerator
    {
        readonly List<DeviceInfo> devices = new List<DeviceInfo>();
        public IEnumerator<DeviceInfo> GetEnumerator() => devices.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public static class Platform
    {
        public static IDeviceEnumerator CreateAudioInEnumerator(object logger) => new DeviceEnumerator();
    }
}

namespace Photon.Voice.Unity
{
    public class AudioInEnumerator : global::Photon.Voice.DeviceEnumerator
    {
        public AudioInEnumerator(object logger) { }
    }

    public class LevelMeter
    {
        public float CurrentAvgAmp { get; internal set; }
        public float CurrentPeakAmp { get; internal set; }
    }

    public class Recorder : MonoBehaviour
    {
        /// <summary>
        /// These flags are only stored and nothing is sent or echoed, unlike Photon's Recorder,
        /// which acts on them.
        /// </summary>
        public bool TransmitEnabled { get; set; }
        public bool VoiceDetection { get; set; }
        public bool DebugEchoMode { get; set; }
        // Null while nothing is being recorded, which is always the case here.
        public LevelMeter LevelMeter { get; internal set; }
    }

    public class VoiceConnection : MonoBehaviour
    {
        public global::Photon.Realtime.LoadBalancingClient Client { get; } = new global::Photon.Realtime.LoadBalancingClient();
        public global::Photon.Realtime.AppSettings Settings = new global::Photon.Realtime.AppSettings();
        public global::Photon.Realtime.ClientState ClientState => Client.State;

        public bool ConnectUsingSettings(global::Photon.Realtime.AppSettings settings = null) => Client.ConnectUsingSettings(settings ?? Settings);
    }
}

namespace Photon.Voice.Unity.UtilityScripts
{
    public class ConnectAndJoin : MonoBehaviour
    {
        public static ConnectAndJoin Ins;

        public global::Photon.Voice.Unity.VoiceConnection voiceConnection;
        public global::Photon.Voice.Unity.Recorder recorder;
        /// <summary>
        /// Never read: nothing connects until ConnectNow, where Photon's script connects in Start
        /// when this is set.
        /// </summary>
        public bool autoConnect = true;
        public string RoomName;

        void Awake()
        {
            Ins = this;
            if (voiceConnection == null) voiceConnection = GetComponent<global::Photon.Voice.Unity.VoiceConnection>();
            if (recorder == null) recorder = GetComponent<global::Photon.Voice.Unity.Recorder>();
        }

        public void ConnectNow(string roomName)
        {
            // Only stored; Photon's script joins or creates this room once connected, which never
            // happens here.
            RoomName = roomName;
            voiceConnection?.ConnectUsingSettings();
        }

        public void DisConnect()
        {
            voiceConnection?.Client.Disconnect();
        }
    }
}

namespace ExitGames.Demos.DemoPunVoice
{
    // Raises the shared ToggleValueChanged event whenever its Toggle changes.
    [RequireComponent(typeof(Toggle))]
    public class BetterToggle : MonoBehaviour
    {
        public delegate void OnToggle(Toggle toggle);
        public static event OnToggle ToggleValueChanged;

        Toggle toggle;

        void Start()
        {
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(_ => ToggleValueChanged?.Invoke(toggle));
        }
    }
}
