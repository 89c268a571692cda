using System;
using MS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using YooAsset;

namespace StartupAndUi
{
    // The shipped Framework prefab's UIMgr (layer roots, UIMask under the mask layer) and AssetMgr; panels load through
    // the YooAsset package that MS.Startup initialises.
    public class UiPanelTests : IDisposable
    {
        readonly GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" }, fw;
        readonly UIMgr ui;

        public UiPanelTests()
        {
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            fw = TestFramework.Load();
            ui = UIMgr.Ins;
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(fw);
            UnityEngine.Object.DestroyImmediate(cam);
        }

        T Open<T>(UIType type, params object[] args) where T : UIBase
        {
            ui.Open2DUI(type, args);
            EngineLoop.RunUntil(() => ui.GetUI<T>() != null, 60);
            return ui.GetUI<T>();
        }

        // The wait hint prefab of the package, preloaded into AssetMgr's cache as its preload list does for its names.
        static GameObject CacheWaitHintPrefab()
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>("UIOperateWaitHint");
            EngineLoop.RunUntil(() => handle.IsDone, 10);
            return (GameObject)(AssetMgr.Ins.assetObjsDict["UIOperateWaitHint"] = handle.AssetObject);
        }

        [Fact]
        public void Open2DUILoadsThePanelThroughAssetMgrAndOpensItOnItsLayer()
        {
            var panel = Open<UIGameInstruct>(UIType.UIGameInstruct);

            Assert.NotNull(panel);
            Assert.Equal("UIGameInstruct", panel.name);
            Assert.True(panel.IsOpen);
            Assert.True(panel.gameObject.activeInHierarchy);
            Assert.Same(ui.LayerMain, panel.transform.parent);
            Assert.Equal(UIType.UIGameInstruct, ui.CurrUI);
            Assert.True(UIMask.Ins.gameObject.activeSelf);   // needMask: the mask is shown under the panel
            Assert.Same(ui.LayerMain, UIMask.Ins.transform.parent);
        }

        [Fact]
        public void Open2DUIHandsItsArgsToTheCachedPopPanel()
        {
            var prefab = CacheWaitHintPrefab();
            var hint = Open<UIOperateWaitHint>(UIType.UIOperateWaitHint, "Saving...");

            Assert.NotSame(prefab, hint.gameObject);
            Assert.True(hint.IsOpen);
            Assert.Equal("Saving...", hint.textHintContent.text);
            Assert.True(hint.imgLoadingIcon.gameObject.activeSelf);
            Assert.Same(ui.LayerPops, hint.transform.parent);
            Assert.Equal(UIType.None, ui.CurrUI);   // pops are not stacked
        }

        [Fact]
        public void MainPanelsFormABackStack()
        {
            var first = Open<UINotLogin>(UIType.UINotLogin);
            var second = Open<UIGameInstruct>(UIType.UIGameInstruct);
            Assert.Equal(UIType.UIGameInstruct, ui.CurrUI);
            Assert.False(first.IsOpen);                        // lost focus under the new one

            ui.Close(UIType.UIGameInstruct);                   // Pop: the one underneath comes back
            Assert.False(second.IsOpen);
            Assert.True(first.IsOpen);
            Assert.Equal(UIType.UINotLogin, ui.CurrUI);

            ui.Open2DUI(UIType.UIGameInstruct);                // already loaded: reopened at once, same instance
            Assert.True(second.IsOpen);
            Assert.Same(second, ui.GetUI<UIGameInstruct>());
            Assert.Equal(UIType.UIGameInstruct, ui.CurrUI);

            ui.CloseAll();
            Assert.False(first.IsOpen);
            Assert.False(second.IsOpen);
            Assert.Equal(UIType.None, ui.CurrUI);
        }

        [Fact]
        public void ClosingAPopReturnsTheMaskAndCloseAllKeepsPopsOnlyWhenAsked()
        {
            CacheWaitHintPrefab();
            var mainPanel = Open<UINotLogin>(UIType.UINotLogin);
            var hint = Open<UIOperateWaitHint>(UIType.UIOperateWaitHint, "Saving...");
            Assert.Same(ui.LayerPops, UIMask.Ins.transform.parent);

            ui.Close(UIType.UIOperateWaitHint);
            Assert.True(UIMask.Ins.gameObject.activeSelf);      // moved back under the open main panel
            Assert.Same(ui.LayerMain, UIMask.Ins.transform.parent);

            ui.Open2DUI(UIType.UIOperateWaitHint, "Again");
            ui.CloseAll(false);
            Assert.False(mainPanel.IsOpen);
            Assert.True(hint.IsOpen);
            ui.CloseAll(true);
            Assert.False(hint.IsOpen);
        }

        [Fact]
        public void EventMgrDispatchesToTheListenerWithItsArgs()
        {
            object got = null;
            EventMgr.Ins.AddEvent(EventTypes.UpdateAddImgUIPos, a => got = a);
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, true, fw.transform);   // several args arrive as object[]
            Assert.Equal(new object[] { true, fw.transform }, (object[])got);
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, "addr");               // one arg arrives as itself
            Assert.Equal("addr", got);

            EventMgr.Ins.RemoveEvent(EventTypes.UpdateAddImgUIPos);
            EventMgr.Ins.ExecuteEvent(EventTypes.UpdateAddImgUIPos, "after");
            Assert.Equal("addr", got);
        }

        [Fact]
        public void EventMgrKeepsTheFirstListenerAndRefusesANullOne()
        {
            string got = null;
            EventMgr.Ins.AddEvent(EventTypes.MapboxZoom, a => got = "first");
            EventMgr.Ins.AddEvent(EventTypes.MapboxZoom, a => got = "second");
            EventMgr.Ins.ExecuteEvent(EventTypes.MapboxZoom, 1f);
            Assert.Equal("first", got);

            Assert.Throws<FrameworkException>(() => EventMgr.Ins.AddEvent(EventTypes.SetSpaceScale, null));
            EventMgr.Ins.ExecuteEvent(EventTypes.SetSpaceScale, 1f);   // unregistered: nothing happens
        }

        [Fact]
        public void SceneMgrLoadsTheSceneByNameAndKeepsTheFramework()
        {
            var tree = new GameObject("Tree");
            SceneMgr.Ins.LoadScene("PlayerMaps");
            EngineLoop.Tick();

            Assert.Equal("PlayerMaps", SceneMgr.Ins.GetCurrSceneName());
            Assert.True(tree == null);   // the old scene's objects are gone
            Assert.True(fw != null);
        }

        // A main panel closed from its own code while another is on top (UIBase.Close fires UIMgr's Pop): its own entry
        // leaves the back stack; the top panel stays current and the closed one does not come back.
        [Fact]
        public void ClosingAMainPanelUnderTheTopLeavesTheTopCurrent()
        {
            var first = Open<UINotLogin>(UIType.UINotLogin);
            var second = Open<UIGameInstruct>(UIType.UIGameInstruct);

            first.Close();
            Assert.False(first.IsOpen);
            Assert.True(second.IsOpen);
            Assert.Equal(UIType.UIGameInstruct, ui.CurrUI);

            ui.Close(UIType.UIGameInstruct);
            Assert.False(first.IsOpen);
            Assert.Equal(UIType.None, ui.CurrUI);
        }
    }
}
