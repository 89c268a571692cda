// The start scene "Login" (GameMgr opens UILogin only there; Trasinational and UIUpgrade load it again): the objects it holds
// for MS.Startup: the Startup object with its inspector values (the status text under its panel, the logger and the
// reporter objects, the offline YooAsset play mode, the role flags), the main camera with the AudioListener, the EventSystem,
// GameStart (DontDestroyOnLoad; its Awake gives the placeholder user id that the login replaces), CalriniaMetaMaskManager
// (DontDestroyOnLoad; GameStart.isMapbox, the map the login loads).
// Role: host by default (the game's server and its local player in one process: Mirror's weaver is not rebuilt, so a
// second process cannot join); PROGRAM_ROLE=server or PROGRAM_ROLE=client sets that flag instead.
using System;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using YooAsset;

namespace Start.Scenes
{
    [Scene("Login")]
    public static class Login
    {
        public static void Build()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GameStart").AddComponent<GameStart>();   // kept across scenes: the start settings, the game's socket
            // Kept across scenes too: its Awake picks the world map, the Mapbox one on the WebGL player (PROGRAM_PLATFORM),
            // else its inspector's isMapbox, false as a desktop build holds it (Cesium's map).
            new GameObject("CalriniaMetaMaskManager").AddComponent<CalriniaMetaMaskManager>();

            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var panel = new GameObject("CheckPanel");
            panel.transform.SetParent(canvas.transform, false);
            var text = new GameObject("TextInfo");
            text.transform.SetParent(panel.transform, false);
            var logger = new GameObject("Logger");
            var reporter = new GameObject("Reporter");
            reporter.SetActive(false);

            string role = Environment.GetEnvironmentVariable("PROGRAM_ROLE") ?? "host";
            var startup = new GameObject("Startup");
            startup.SetActive(false);   // the inspector values are in place before Awake
            var s = startup.AddComponent<Startup>();
            s.textInfo = text.AddComponent<Text>();
            s.loggerObj = logger;
            s.reporterObj = reporter;
            s.playMode = EPlayMode.OfflinePlayMode;
            s.isHost = role == "host";
            s.isServer = role == "server";
            s.isClient = role == "client";
            startup.SetActive(true);
        }
    }
}
