using System;
using System.Reflection;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using YooAsset;

namespace StartupAndUi
{
    // The managers as the Framework prefab holds them: UIMgr (layer roots, UIMask under the mask layer) and AssetMgr on one object,
    // panels loaded through the YooAsset package that MS.Startup initialises.
    public class UiPanelTests : IDisposable
    {
        readonly GameObject fw = new GameObject("Framework");
        readonly Transform main, pops;
        readonly UIMgr ui;
        GameObject prefab;

        public UiPanelTests()
        {
            TestFramework.InitPackage();   // as Startup.InitPackage

            fw.SetActive(false);
            ui = TestFramework.AddUIMgr(fw, out main, out pops);
            fw.AddComponent<AssetMgr>();
            fw.SetActive(true);
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(fw);
            if (prefab != null) UnityEngine.Object.DestroyImmediate(prefab);
        }

        // The prefab's inspector values (type, layer) written on the package's asset, which the stand-in cannot know.
        static void Author<T>(UIType type) where T : UIBase
        {
            var h = YooAssets.LoadAssetAsync<GameObject>(type.ToString());
            EngineLoop.RunUntil(() => h.IsDone, 10);
            typeof(UIBase).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(((GameObject)h.AssetObject).GetComponent<T>(), type);
        }

        T Open<T>(UIType type, params object[] args) where T : UIBase
        {
            ui.Open2DUI(type, args);
            EngineLoop.RunUntil(() => ui.GetUI<T>() != null, 60);
            return ui.GetUI<T>();
        }

        // The wait hint prefab (a pop with its icon and text), preloaded into AssetMgr's cache.
        UIOperateWaitHint CacheWaitHintPrefab()
        {
            prefab = new GameObject("UIOperateWaitHint");
            prefab.SetActive(false);
            prefab.AddComponent<RectTransform>();
            var hint = prefab.AddComponent<UIOperateWaitHint>();
            typeof(UIBase).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hint, UIType.UIOperateWaitHint);
            hint.Layer = UILayer.Pops2D;
            (hint.imgLoadingIcon = new GameObject("Icon").AddComponent<Image>()).transform.SetParent(prefab.transform);
            hint.imgLoadingIcon.gameObject.SetActive(false);
            (hint.textHintContent = new GameObject("Hint").AddComponent<Text>()).transform.SetParent(prefab.transform);
            AssetMgr.Ins.assetObjsDict["UIOperateWaitHint"] = prefab;
            return hint;
        }

        [Fact]
        public void Open2DUILoadsThePanelThroughAssetMgrAndOpensItOnItsLayer()
        {
            Author<UIRaycastMask>(UIType.UIRaycastMask);
            var panel = Open<UIRaycastMask>(UIType.UIRaycastMask);

            Assert.NotNull(panel);
            Assert.Equal("UIRaycastMask", panel.name);
            Assert.True(panel.IsOpen);
            Assert.True(panel.gameObject.activeInHierarchy);
            Assert.Same(main, panel.transform.parent);
            Assert.Equal(UIType.UIRaycastMask, ui.CurrUI);
            Assert.True(UIMask.Ins.gameObject.activeSelf);   // needMask: the mask is shown under the panel
            Assert.Same(main, UIMask.Ins.transform.parent);
        }

        [Fact]
        public void Open2DUIHandsItsArgsToTheCachedPopPanel()
        {
            CacheWaitHintPrefab();
            var hint = Open<UIOperateWaitHint>(UIType.UIOperateWaitHint, "Saving...");

            Assert.NotSame(prefab, hint.gameObject);
            Assert.True(hint.IsOpen);
            Assert.Equal("Saving...", hint.textHintContent.text);
            Assert.True(hint.imgLoadingIcon.gameObject.activeSelf);
            Assert.Same(pops, hint.transform.parent);
            Assert.Equal(UIType.None, ui.CurrUI);   // pops are not stacked
        }

        [Fact]
        public void MainPanelsFormABackStack()
        {
            Author<UINotLogin>(UIType.UINotLogin);
            Author<UIPlayerInfo>(UIType.UIPlayerInfo);
            var first = Open<UINotLogin>(UIType.UINotLogin);
            var second = Open<UIPlayerInfo>(UIType.UIPlayerInfo);
            Assert.Equal(UIType.UIPlayerInfo, ui.CurrUI);
            Assert.False(first.IsOpen);                        // lost focus under the new one

            ui.Close(UIType.UIPlayerInfo);                     // Pop: the one underneath comes back
            Assert.False(second.IsOpen);
            Assert.True(first.IsOpen);
            Assert.Equal(UIType.UINotLogin, ui.CurrUI);

            ui.Open2DUI(UIType.UIPlayerInfo);                  // already loaded: reopened at once, same instance
            Assert.True(second.IsOpen);
            Assert.Same(second, ui.GetUI<UIPlayerInfo>());
            Assert.Equal(UIType.UIPlayerInfo, ui.CurrUI);

            ui.CloseAll();
            Assert.False(first.IsOpen);
            Assert.False(second.IsOpen);
            Assert.Equal(UIType.None, ui.CurrUI);
        }

        [Fact]
        public void ClosingAPopReturnsTheMaskAndCloseAllKeepsPopsOnlyWhenAsked()
        {
            Author<UINotLogin>(UIType.UINotLogin);
            CacheWaitHintPrefab();
            var mainPanel = Open<UINotLogin>(UIType.UINotLogin);
            var hint = Open<UIOperateWaitHint>(UIType.UIOperateWaitHint, "Saving...");
            Assert.Same(pops, UIMask.Ins.transform.parent);

            ui.Close(UIType.UIOperateWaitHint);
            Assert.True(UIMask.Ins.gameObject.activeSelf);      // moved back under the open main panel
            Assert.Same(main, UIMask.Ins.transform.parent);

            ui.Open2DUI(UIType.UIOperateWaitHint, "Again");
            ui.CloseAll(false);
            Assert.False(mainPanel.IsOpen);
            Assert.True(hint.IsOpen);
            ui.CloseAll(true);
            Assert.False(hint.IsOpen);
        }
    }

    public class FrameworkManagerTests
    {
        [Fact]
        public void EventMgrDispatchesToTheListenerWithItsArgs()
        {
            var go = new GameObject("Framework");
            go.AddComponent<EventMgr>();
            try
            {
                object got = null;
                EventMgr.Ins.AddEvent(EventTypes.UpdateAddImgUIPos, a => got = a);
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, true, go.transform);   // several args arrive as object[]
                Assert.Equal(new object[] { true, go.transform }, (object[])got);
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, "addr");               // one arg arrives as itself
                Assert.Equal("addr", got);

                EventMgr.Ins.RemoveEvent(EventTypes.UpdateAddImgUIPos);
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, "after");
                Assert.Equal("addr", got);
            }
            finally { UnityEngine.Object.DestroyImmediate(go); }
        }

        [Fact]
        public void EventMgrKeepsTheFirstListenerAndRefusesANullOne()
        {
            var go = new GameObject("Framework");
            go.AddComponent<EventMgr>();
            try
            {
                string got = null;
                EventMgr.Ins.AddEvent(EventTypes.MapboxZoom, a => got = "first");
                EventMgr.Ins.AddEvent(EventTypes.MapboxZoom, a => got = "second");
                EventMgr.Ins.ExecuteEvent(EventTypes.MapboxZoom, 1f);
                Assert.Equal("first", got);

                Assert.Throws<FrameworkException>(() => EventMgr.Ins.AddEvent(EventTypes.SetSpaceScale, null));
                EventMgr.Ins.ExecuteEvent(EventTypes.SetSpaceScale, 1f);   // unregistered: nothing happens
            }
            finally { UnityEngine.Object.DestroyImmediate(go); }
        }

        [Fact]
        public void SceneMgrLoadsTheSceneByNameAndKeepsTheFramework()
        {
            var fw = new GameObject("Framework");
            fw.AddComponent<SceneMgr>();
            UnityEngine.Object.DontDestroyOnLoad(fw);
            var tree = new GameObject("Tree");
            try
            {
                SceneMgr.Ins.LoadScene("PlayerMaps");
                EngineLoop.Tick();

                Assert.Equal("PlayerMaps", SceneMgr.Ins.GetCurrSceneName());
                Assert.True(tree == null);   // the old scene's objects are gone
                Assert.True(fw != null);
            }
            finally { UnityEngine.Object.DestroyImmediate(fw); UnityEngine.Object.DestroyImmediate(tree); }
        }
    }
}
