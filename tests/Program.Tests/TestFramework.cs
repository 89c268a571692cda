using System.Reflection;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

// The parts of the Framework prefab that several test classes build the same way.
static class TestFramework
{
    // As Startup.InitPackage: the default YooAsset package (AssetMgr preloads and panels load through it), initialised offline.
    public static void InitPackage()
    {
        YooAssets.Initialize();
        var package = YooAssets.TryGetPackage(LocalData.yooAssetPackageName) ?? YooAssets.CreatePackage(LocalData.yooAssetPackageName);
        YooAssets.SetDefaultPackage(package);
        if (package.InitializeStatus != EOperationStatus.Succeed)
        {
            var op = package.InitializeAsync(new OfflinePlayModeParameters());
            EngineLoop.RunUntil(() => op.IsDone, 10);
        }
    }

    public static UIMgr AddUIMgr(GameObject framework) => AddUIMgr(framework, out _, out _);

    // UIMgr on the (inactive) framework object with its layer roots as the prefab's inspector sets them, the UIMask
    // (Image, Button, UIMask) under the mask layer; main and pops are the layers the panels open under.
    public static UIMgr AddUIMgr(GameObject framework, out Transform main, out Transform pops)
    {
        Transform Layer(string name) { var t = new GameObject(name).transform; t.SetParent(framework.transform); return t; }
        var maskLayer = Layer("LayerMask2D");
        var mask = new GameObject("UIMask");
        mask.transform.SetParent(maskLayer);
        mask.AddComponent<Image>(); mask.AddComponent<Button>(); mask.AddComponent<UIMask>();
        var ui = framework.AddComponent<UIMgr>();
        foreach (var (field, layer) in new[] { ("layerMain2D", main = Layer("LayerMain2D")), ("layarPops2D", pops = Layer("LayerPops2D")),
            ("layarMask2D", maskLayer), ("layarPrior2D", Layer("LayerPrior2D")), ("layerRayMask2D", Layer("LayerRayMask2D")), ("layerRoot3D", Layer("Root3D")) })
            typeof(UIMgr).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(ui, layer);
        return ui;
    }
}
