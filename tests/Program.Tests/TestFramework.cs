using System.Collections.Generic;
using MS;
using UnityEngine;
using YooAsset;

// The Framework prefab as MS.Startup loads it, for the test classes whose jobs run on its managers.
static class TestFramework
{
    // As Startup.InitPackage: the default YooAsset package (the prefabs and panels load through it), initialised offline.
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

    // The shipped Framework prefab instantiated as Startup does: its managers wake (AudioMgr takes the main camera's
    // listener, so the scene's camera comes first).
    public static GameObject Load()
    {
        InitPackage();
        var handle = YooAssets.LoadAssetAsync<GameObject>("Framework");
        EngineLoop.RunUntil(() => handle.IsDone, 10);
        var framework = Object.Instantiate((GameObject)handle.AssetObject, Vector3.zero, Quaternion.identity);
        framework.name = "Framework";
        return framework;
    }

    // A prefab built by a test for a panel whose data file is not written yet: the YooAsset stand-in's fill gives it the
    // references it leaves unset, as for a loaded prefab (unset: fields its data would leave empty).
    public static T Fill<T>(T prefab, params string[] unset) where T : Component
    {
        PrefabData.Fill(prefab.gameObject, prefab.name, new Dictionary<object, HashSet<string>> { [prefab] = new HashSet<string>(unset) });
        return prefab;
    }
}
