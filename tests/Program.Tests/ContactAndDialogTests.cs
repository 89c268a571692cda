using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Jobs that the engine starts with a contact or a ray. The scene parts: the main
// camera, AudioMgr (sound off), the Framework's UIMgr and AssetMgr with the panels as prefabs, the player's object
// (LocalPlayerControl with its Animator, Rigidbody and collider) and what it walks into, the PlayerRolesMaster. The player loop sends the
// contact messages.
public class ContactAndDialogTests : IDisposable
{
    readonly List<GameObject> made = new List<GameObject>();
    readonly GameObject prefabs = new GameObject("Prefabs"); // stands for the asset folder: not part of the scene
    readonly GameObject spaceObj = LocalData.currEnterSpaceObj, elevator = LocalData.currEnterElevatorObj;

    public ContactAndDialogTests()
    {
        prefabs.SetActive(false);
        TestFramework.InitPackage();
        var cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        made.Add(TestFramework.Load());
        AudioMgr.Ins.Open = false;
        Panel<UIElevatorControl>();
    }

    public void Dispose()
    {
        foreach (var go in made.AsEnumerable().Reverse()) Object.DestroyImmediate(go);
        Object.DestroyImmediate(prefabs);
        EngineLoop.Tick();
        (LocalData.currEnterSpaceObj, LocalData.currEnterElevatorObj) = (spaceObj, elevator);
        (LocalData.isCurrSpaceAdministrators, LocalData.isOtherInterac, LocalData.isCanCtrlUser) = (false, false, true);
    }

    GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false); else made.Add(go);
        return go;
    }

    // A panel prefab as the package holds it, cached by AssetMgr under its name; each unset widget a child carrying it.
    void Panel<T>() where T : UIBase
    {
        var go = Make(typeof(T).Name, prefabs.transform);
        go.AddComponent<RectTransform>();
        var panel = go.AddComponent<T>();
        typeof(UIBase).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, Enum.Parse<UIType>(typeof(T).Name));
        foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace.StartsWith("UnityEngine") && f.GetValue(panel) is null)
                f.SetValue(panel, Make(f.Name, go.transform).AddComponent(f.FieldType));
        AssetMgr.Ins.assetObjsDict[typeof(T).Name] = go;
    }

    static bool IsOpen<T>() where T : UIBase => UIMgr.Ins.GetUI<T>() is T ui && ui.IsOpen;

    // The player's object as the scene holds it: LocalPlayerControl with its Animator and Rigidbody, the capsule on the
    // root or a child; "none" has no Rigidbody, "controller" a CharacterController instead of both.
    GameObject Player(string kind)
    {
        var player = Make("Player");
        player.SetActive(false);
        var control = player.AddComponent<LocalPlayerControl>();
        control.m_animator = player.AddComponent<Animator>();
        if (kind == "controller") player.AddComponent<CharacterController>();
        else
        {
            if (kind != "none") player.AddComponent<Rigidbody>();
            var capsule = (kind == "child" ? Make("Body", player.transform) : player).AddComponent<CapsuleCollider>();
            capsule.enabled = kind != "disabled";
        }
        player.transform.position = new Vector3(0f, 1f, -10f);
        player.SetActive(true);
        return player;
    }

    GameObject Box(string name, string tag, Vector3 at, Vector3 size, bool trigger = false)
    {
        var go = Make(name);
        go.tag = tag;
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider>();
        (box.size, box.isTrigger) = (size, trigger);
        return go;
    }

    // One metre a frame along z, then a few frames standing there.
    static void Walk(GameObject player, float z)
    {
        var p = player.transform.position;
        for (float at = p.z; at != z; player.transform.position = new Vector3(p.x, p.y, at), EngineLoop.Tick())
            at = z > at ? Math.Min(z, at + 1f) : Math.Max(z, at - 1f);
        EngineLoop.Run(3);
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    // Unity's contact rules: a trigger gives OnTriggerEnter (the elevator), another collider OnCollisionEnter (the
    // lake); collisions need a Rigidbody, triggers a Rigidbody or a CharacterController; a collider on a child reports
    // to its Rigidbody's object; a disabled collider touches nothing.
    [Theory]
    [InlineData("body", "Elevetor", true, "elevator")]
    [InlineData("body", "Water", true, "none")]
    [InlineData("none", "Water", false, "none")]
    [InlineData("none", "Elevetor", true, "none")]
    [InlineData("child", "Water", false, "water")]
    [InlineData("disabled", "Water", false, "none")]
    [InlineData("controller", "Elevetor", true, "elevator")]
    [InlineData("controller", "Water", false, "none")]
    public void ContactsReachThePlayerAsUnitySendsThem(string kind, string tag, bool trigger, string opened)
    {
        var target = Box("Target", tag, new Vector3(0f, 1f, 10f), new Vector3(4f, 4f, 4f), trigger);
        LocalData.currEnterElevatorObj = null;
        var player = Player(kind);

        Walk(player, 10f);

        Assert.Equal(opened == "water", IsOpen<UIEnterWaterArea>());
        Assert.Equal(opened == "elevator", IsOpen<UIElevatorControl>());
        Assert.Equal(opened == "elevator" ? target : null, LocalData.currEnterElevatorObj);
    }

    // CommonFunction.IsOnWaterLayer casts down from 100 above the player: the nearest collider under it decides, a
    // trigger counts, the "Ignore Raycast" layer and inactive objects are not seen.
    [Theory]
    [InlineData("", true)]
    [InlineData("bridge", false)]
    [InlineData("trigger", true)]
    [InlineData("ignore", false)]
    [InlineData("inactive", false)]
    public void OnlyTheNearestSeenColliderUnderThePlayerTellsIfItIsWater(string scene, bool onWater)
    {
        var water = Box("Water", "Untagged", new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 20f), scene == "trigger");
        if (scene == "bridge") Box("Bridge", "Untagged", new Vector3(0f, 3f, 0f), new Vector3(2f, 0.5f, 20f));
        if (scene == "ignore") water.layer = 2;
        if (scene == "inactive") water.SetActive(false);
        var player = Make("Player");

        Assert.Equal(onWater, CommonFunction.IsOnWaterLayer(player.transform));
    }
}
