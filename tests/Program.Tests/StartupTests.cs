using System;
using System.IO;
using System.Reflection;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace StartupAndUi
{
    // MS.Startup as the start scene holds it: a status Text under a panel, the logger object, ticked by the player loop.
    public class StartupTests : IDisposable
    {
        readonly GameObject panel = new GameObject("CheckPanel"), logger = new GameObject("Logger"), reporter = new GameObject("Reporter");
        readonly GameObject go = new GameObject("Startup");
        readonly Text info;
        readonly string spaceId = GameStart.CurrentSpaceId;
        readonly bool showLog = Debugger.isShowLog, teleport = LocalData.isGoogleMapsTeleport;
        static string ConfigPath => Application.streamingAssetsPath + "/config.txt";
        readonly string config = File.ReadAllText(ConfigPath);

        public StartupTests()
        {
            var text = new GameObject("TextInfo");
            text.transform.SetParent(panel.transform);
            info = text.AddComponent<Text>();
            reporter.SetActive(false);
        }

        Startup AddStartup()
        {
            var s = go.AddComponent<Startup>();   // Awake: deep link handling
            s.textInfo = info;
            s.loggerObj = logger;
            s.reporterObj = reporter;
            return s;
        }

        // Stands in for the OS handing the app a link (Unity raises Application.deepLinkActivated).
        static void ActivateDeepLink(string url) =>
            typeof(Application).GetMethod("ActivateDeepLink", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { url });

        public void Dispose()
        {
            foreach (var o in new[] { go, panel, logger, reporter, Framework.Ins ? Framework.Ins.gameObject : null })
                if (o != null) UnityEngine.Object.DestroyImmediate(o);
            Startup.Ins = null;
            typeof(Application).GetField("deepLinkActivated", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ActivateDeepLink("");
            File.WriteAllText(ConfigPath, config);
            GameStart.CurrentSpaceId = spaceId;
            Debugger.isShowLog = showLog;
            LocalData.isGoogleMapsTeleport = teleport;
        }

        [Fact]
        public void StartupReadsConfigThenRunsTheYooAssetChainToTheFramework()
        {
            Debugger.isShowLog = false;
            LocalData.isGoogleMapsTeleport = false;
            logger.SetActive(false);
            AddStartup();

            Frames.TickUntil(() => Framework.Ins != null, 20000);

            Assert.NotNull(Framework.Ins);
            Assert.Equal("Framework", Framework.Ins.gameObject.name);
            Assert.True(Debugger.isShowLog);               // shipped config.txt: [Debug] Log=true
            Assert.True(logger.activeSelf);
            Assert.True(LocalData.isGoogleMapsTeleport);   // [TeleportMethod] GoogleMapsTeleport=true
            Assert.Equal("Clean up unused cache files.", info.text);
            Assert.False(panel.activeSelf);                // no UICheckRes: the status panel is hidden
        }

        // Before: logging on (logger shown), GoogleMapsTeleport off. Only "true"/"false" act; missing keys read as Log=false, Teleport=true.
        [Theory]
        [InlineData("[Debug]\nLog=false\n[TeleportMethod]\nGoogleMapsTeleport=false", false, false, false, false)]
        [InlineData("", false, false, false, true)]
        [InlineData("[Debug]\nLog=yes\n[TeleportMethod]\nGoogleMapsTeleport=no", false, true, true, false)]
        [InlineData("[Debug]\nLog=false", true, true, false, true)]   // an active reporter turns logging back on
        public void ConfigRules(string text, bool reporterActive, bool showLog, bool loggerShown, bool teleport)
        {
            File.WriteAllText(ConfigPath, text);
            Debugger.isShowLog = true;
            LocalData.isGoogleMapsTeleport = false;
            reporter.SetActive(reporterActive);
            AddStartup();
            EngineLoop.Tick();   // Start

            Assert.Equal(showLog, Debugger.isShowLog);
            Assert.Equal(loggerShown, logger.activeSelf);
            Assert.Equal(teleport, LocalData.isGoogleMapsTeleport);
        }

        [Fact]
        public void LaunchLinkGivesTheSpaceId()
        {
            ActivateDeepLink("calrinia://open?space=450213");
            var s = AddStartup();

            Assert.Equal("calrinia://open?space=450213", s.deeplinkURL);
            Assert.Equal("mylandmetaverse:450213", GameStart.CurrentSpaceId);
        }

        // A link activated while running: every key=value pair sets the id (last wins), others are skipped.
        [Theory]
        [InlineData("calrinia://open?a=1&space=777", "mylandmetaverse:777")]
        [InlineData("calrinia://open?space=123&flag&x=1=2", "mylandmetaverse:123")]
        [InlineData("calrinia://open", "before")]
        public void LaterLinkRules(string url, string expected)
        {
            var s = AddStartup();
            GameStart.CurrentSpaceId = "before";
            ActivateDeepLink(url);

            Assert.Equal(url, s.deeplinkURL);
            Assert.Equal(expected, GameStart.CurrentSpaceId);
        }
    }
}
