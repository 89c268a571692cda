using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Vehicles, battles and mini-games. Each test builds the part of the scene its job needs, as the game's scene holds it:
// the main camera, the shipped Framework prefab (AudioMgr's sound switched off, so clicks stay silent), the
// PlayerRolesMaster with the local player, BattleMgr with its bullets container and the MissileLauncher.
public class GameplayTests : IDisposable
{
    readonly List<Object> made = new List<Object>();
    readonly GameObject prefabs = new GameObject("Prefabs"); // stands for the asset folder: not part of the scene
    readonly GameStart savedStart = GameStart.INSTANCE;
    readonly float savedFixedStep = Time.fixedDeltaTime;
    readonly Camera cam;
    readonly UIMgr ui;
    readonly PlayerRolesMaster master;
    readonly BattleMgr battle;

    public GameplayTests()
    {
        prefabs.SetActive(false);
        TestFramework.InitPackage();
        // The player loop keeps the physics time left over from earlier tests; these tests count physics steps from zero.
        typeof(EngineLoop).GetField("s_FixedAccumulator", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);

        cam = Make("Main Camera").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<CamFollowPlayer>();
        cam.gameObject.AddComponent<CamFollowWeapon>();
        made.Add(TestFramework.Load());
        ui = UIMgr.Ins;
        AudioMgr.Ins.Open = false;

        // The master with a socket already open (GameStart's own start reads the page URL, which is not part of this).
        var start = Make("GameStart");
        start.SetActive(false);
        GameStart.INSTANCE = start.AddComponent<GameStart>();
        GameStart.SetNetWorkingInstance(new BesttHttpController { IsSocketOpened = true });
        master = Make("PlayerRolesMaster").AddComponent<PlayerRolesMaster>();
        master.enabled = false; // the local player is set by each test instead of being built from the account a second later

        battle = Make("BattleMgr").AddComponent<BattleMgr>();
        battle.bulletsContainer = Make("Bullets").transform;
        Make("MissileLauncher").AddComponent<MissileLauncher>();
    }

    public void Dispose()
    {
        StopHost();
        foreach (var o in made.AsEnumerable().Reverse()) if (o != null) Object.DestroyImmediate(o);
        Object.DestroyImmediate(prefabs);
        EngineLoop.Tick(); // ends what was destroyed with a delay
        GameStart.INSTANCE = savedStart;
        Time.fixedDeltaTime = savedFixedStep;
        BattleMgr.Ins = null;
    }

    GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false); else made.Add(go);
        return go;
    }

    GameObject Prefab(string name) => Make(name, prefabs.transform);

    static T With<T>(GameObject go, Action<T> set) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false); // the inspector values are in place before Awake
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(active);
        return c;
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    Button NewButton(string name, Transform parent) => Make(name, parent).AddComponent<Button>();
    Text NewText(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    // The engine calls the physics messages (OnCollisionEnter, OnTriggerEnter) by name, private ones of base classes too.
    static void Send(Component c, string message, object arg)
    {
        for (Type t = c.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (m != null) { m.Invoke(c, new[] { arg }); return; }
        }
        throw new MissingMethodException(c.GetType().Name, message);
    }

    // ---- driving (UICarController → PlayerVehicleController / DriveCar → RCCP controller) ----

    class Car
    {
        public GameObject go, body, flame, mirror;
        public RCCP_CarController rccp;
        public HoverThrusters hover;
        public Rigidbody rb;
        public CapsuleCollider capsule;
        public PlayerVehicleController vehicle;
        public DriveCar drive;
        public RCCP_WheelCollider[] wheels;
        public AudioSource engine;
    }

    // The local player driving a VisionAVTR: the RCCP controller with its engine, audio and two wheels (each with its
    // skid sound), hover thrusters, the car body with DriveCar, its cabin camera and CarCtrl (mirror, flame thrower).
    Car LocalCar()
    {
        var c = new Car { go = Make("Player") };
        master.localPlayer = c.go.transform;
        var audio = Make("Audio", c.go.transform);
        c.engine = Make("Engine", audio.transform).AddComponent<AudioSource>();
        c.wheels = new[] { "FL", "FR" }.Select(n =>
        {
            var w = Make("Wheel" + n, c.go.transform).AddComponent<RCCP_WheelCollider>();
            w.skidAudioSource = Make("Skid" + n, audio.transform).AddComponent<AudioSource>();
            w.wheelModel = Make("Model" + n, w.transform).transform;
            return w;
        }).ToArray();
        audio.AddComponent<RCCP_Audio>().engineSounds = new[] { new RCCP_Audio.EngineSound() };
        Make("Engine", c.go.transform).AddComponent<RCCP_Engine>();
        Make("AeroDynamics", c.go.transform).AddComponent<RCCP_AeroDynamics>();
        c.rccp = c.go.AddComponent<RCCP_CarController>();
        c.hover = c.go.AddComponent<HoverThrusters>();
        c.hover.enabled = false;
        c.rb = c.go.AddComponent<Rigidbody>();
        c.capsule = c.go.AddComponent<CapsuleCollider>();
        c.capsule.enabled = false;
        var orient = Make("CarOrient", c.go.transform);
        c.body = Make("VisionAVTR", orient.transform);
        c.flame = Make("FlameThrower", c.body.transform);
        c.flame.SetActive(false);
        c.mirror = Make("RearMirror", c.body.transform);
        c.mirror.SetActive(false);
        var carCtrl = With<CarCtrl>(Make("Body", c.body.transform), x => { x.flameThrowerRootObj = c.flame; x.centerRareMirrorObj = c.mirror; });
        var carCam = Make("CarCam", c.body.transform).AddComponent<Camera>();
        c.drive = With<DriveCar>(c.body, d =>
        {
            (d.hoverThrusters, d.rCCP_CarController, d.rigbody, d.capsuleCollider, d.bodyObj, d.carCtrl, d.carCam) = (c.hover, c.rccp, c.rb, c.capsule, c.body, carCtrl, carCam);
        });
        var v = c.vehicle = c.go.AddComponent<PlayerVehicleController>();
        (v.hoverThrusters, v.rCCP_CarController, v.rigbody, v.capsuleCollider, v.carOrientTf, v.driveCar) = (c.hover, c.rccp, c.rb, c.capsule, orient.transform, c.drive);
        var mirrorPlayer = c.go.AddComponent<MirrorPlayer>();
        mirrorPlayer.enabled = false; // only its record of the car being driven is used here
        mirrorPlayer.currentDriveCar = c.body;
        mirrorPlayer.currPlayerState = "Car";
        return c;
    }

    UICarController CarPanel() => With<UICarController>(Make("UICarController"), p =>
    {
        (p.btnGround, p.btnHover, p.btnSwitchView, p.btnSwitchSound) = (NewButton("Ground", p.transform), NewButton("Hover", p.transform), NewButton("View", p.transform), NewButton("Sound", p.transform));
        (p.txtSpeed, p.txtSwitchSound) = (NewText("Speed", p.transform), NewText("SoundText", p.transform));
    });

    // The hover button lifts the car: RCCP gives up control, the thrusters and the capsule take over on a light body
    // without gravity, the wheels stop aligning and the flame thrower shows; the ground button puts it back on its
    // wheels upright. A car in neither state (no control, no thrusters) does not switch.
    [Fact]
    public void HoverAndGroundButtonsSwitchTheCarBetweenThrustersAndWheels()
    {
        Car car = LocalCar();
        UICarController panel = CarPanel();
        car.body.transform.parent.localEulerAngles = new Vector3(0f, 0f, 30f);

        Click(panel.btnHover);
        Assert.False(car.vehicle.isRunState);
        Assert.Equal((false, true, true, false), (car.rccp.canControl, car.hover.enabled, car.capsule.enabled, car.rb.useGravity));
        Assert.Equal((100f, 2f, CollisionDetectionMode.Continuous), (car.rb.mass, car.rb.drag, car.rb.collisionDetectionMode));
        Assert.False(car.rccp.AeroDynamics.enabled);
        Assert.All(car.wheels, w => Assert.False(w.alignWheels));
        Assert.True(car.flame.activeSelf);

        Click(panel.btnGround);
        Assert.True(car.vehicle.isRunState);
        Assert.Equal((true, false, false, true), (car.rccp.canControl, car.hover.enabled, car.capsule.enabled, car.rb.useGravity));
        Assert.Equal((1600f, CollisionDetectionMode.Discrete), (car.rb.mass, car.rb.collisionDetectionMode));
        Assert.True(car.rccp.AeroDynamics.enabled);
        Assert.All(car.wheels, w => Assert.True(w.alignWheels));
        Assert.False(car.flame.activeSelf);
        Assert.Equal(Vector3.zero, car.body.transform.parent.localEulerAngles);

        car.rccp.canControl = false;
        Click(panel.btnHover);
        Assert.True(car.vehicle.isRunState);
        Assert.False(car.hover.enabled);
    }

    // Once the panel has found the player's controller it shows the speed rounded to whole km/h; the sound button
    // mutes the car (RCCP audio off, its sources silenced) and, pressed again, turns the audio and the skid sounds back on.
    [Fact]
    public void SoundButtonMutesTheCarAndTheSpeedShowsInWholeKmh()
    {
        Car car = LocalCar();
        UICarController panel = CarPanel();
        car.rccp.absoluteSpeed = 57.6f;

        Click(panel.btnSwitchSound); // before the controller is found: ignored
        Assert.True(panel.isOpenCarSound);
        EngineLoop.Run(3);
        Assert.Equal("<color=cyan>58</color> KMH", panel.txtSpeed.text);

        Click(panel.btnSwitchSound);
        Assert.Equal((false, "Turn on sound"), (panel.isOpenCarSound, panel.txtSwitchSound.text));
        Assert.False(car.rccp.Audio.enabled);
        Assert.False(car.engine.gameObject.activeSelf);
        Assert.All(car.wheels, w => Assert.False(w.skidAudioSource.gameObject.activeSelf));

        Click(panel.btnSwitchSound);
        Assert.Equal((true, "Turn sound off"), (panel.isOpenCarSound, panel.txtSwitchSound.text));
        Assert.True(car.rccp.Audio.enabled);
        Assert.All(car.wheels, w => Assert.True(w.skidAudioSource.gameObject.activeSelf));
    }

    // The view button steps the VisionAVTR's views: cockpit (rear mirror shown, the follow camera handed over to the
    // cabin camera, whose pose the main camera copies), hood, then back to the follow camera. No view change while the
    // car can neither drive nor hover.
    [Fact]
    public void ViewButtonCyclesCockpitHoodAndFollowCamera()
    {
        Car car = LocalCar();
        UICarController panel = CarPanel();
        Camera carCam = car.drive.carCam;
        var follow = cam.GetComponent<CamFollowPlayer>();
        EngineLoop.Run(2); // DriveCar finds the local player, then its controller

        Click(panel.btnSwitchView);
        Assert.True(car.mirror.activeSelf && carCam.gameObject.activeSelf);
        Assert.Equal(new Vector3(-0.22f, 1.1f, 0.14f), carCam.transform.localPosition);
        Assert.False(follow.enabled);
        EngineLoop.Tick();
        Assert.Equal(carCam.transform.position, cam.transform.position);

        Click(panel.btnSwitchView);
        Assert.False(car.mirror.activeSelf);
        Assert.Equal(new Vector3(0f, 1.0f, 1.816f), carCam.transform.localPosition);

        Click(panel.btnSwitchView);
        Assert.False(carCam.gameObject.activeSelf);
        Assert.True(follow.enabled);

        car.rccp.canControl = false;
        Click(panel.btnSwitchView);
        Assert.False(carCam.gameObject.activeSelf || car.mirror.activeSelf);
    }

    // ---- the warjet, its weapons and the enemies (WarjetController, WarjetWeapon, EnemyCtrl) ----

    class Jet
    {
        public GameObject go, driven;
        public WarjetController warjet;
        public PlayerGameController pgc;
        public MirrorPlayer mirrorPlayer;
    }

    GameObject Weapon<T>(string name, WarjetWeaponType type, float damage = 10f) where T : WarjetWeapon
    {
        var p = Prefab(name);
        p.AddComponent<AudioSource>();
        p.AddComponent<Rigidbody>();
        p.AddComponent<BoxCollider>().isTrigger = true;
        var w = p.AddComponent<T>();
        (w.warjetWeaponType, w.damage, w.impactPrefab) = (type, damage, Prefab("Impact"));
        return p;
    }

    // The local player flying its warjet (the J31 under the player), with guns and missiles at a shoot point 5 ahead.
    Jet LocalJet(Vector3 position)
    {
        var j = new Jet { go = Make("Player") };
        j.go.tag = "NetPlayer";
        j.go.transform.position = position;
        master.localPlayer = j.go.transform;
        j.mirrorPlayer = j.go.AddComponent<MirrorPlayer>();
        j.mirrorPlayer.enabled = false; // only its record of the vehicle being driven is used here
        j.mirrorPlayer.currPlayerState = "Warjet";
        j.mirrorPlayer.currentDriveWarjet = j.driven = Make("J31", j.go.transform);
        j.driven.AddComponent<DriveWarjet>();
        j.mirrorPlayer.currentDriveHelicopter = Make("Helicopter", j.go.transform);
        j.mirrorPlayer.currentDriveHelicopter.SetActive(false);
        j.pgc = j.go.AddComponent<PlayerGameController>();
        j.pgc.CmdSetPlayerHp(100f);
        j.pgc.NetworkcampName = "Camp1";
        j.warjet = j.go.AddComponent<WarjetController>();
        j.warjet.shootPoint = Make("ShootPoint", j.go.transform).transform;
        j.warjet.shootPoint.localPosition = new Vector3(0f, 0f, 5f);
        j.warjet.bulletPrefab = Weapon<BulletCtrl>("Bullet", WarjetWeaponType.Bullet);
        j.warjet.missilePrefab = Weapon<MissileCtrl>("Missile", WarjetWeaponType.Missile, 50f);
        j.warjet.bulletMuzzleFlarePrefab = Prefab("MuzzleFlare");
        return j;
    }

    // The head-up name and hp bar and the map marker that every jet gets from the asset package.
    void JetUiAssets()
    {
        var info = Prefab("PlayerUIInfo");
        info.AddComponent<RectTransform>();
        info.AddComponent<CanvasGroup>();
        With<PlayerUIInfo>(info, p =>
        {
            p.rectTf = info.GetComponent<RectTransform>();
            (p.txtPlayerName, p.imgTargetCrossHair) = (NewText("Name", info.transform), Make("CrossHair", info.transform).AddComponent<Image>());
            p.playerHpObj = Make("Hp", info.transform);
            p.imgPlayerHp = Make("HpBar", p.playerHpObj.transform).AddComponent<Image>();
        });
        var marker = Prefab("PlayerMapWarjet");
        With<PlayerMapWarjet>(marker, m => m.SpriRendWarjetIcon = Make("Icon", marker.transform).AddComponent<SpriteRenderer>());
        AssetMgr.Ins.assetObjsDict["PlayerUIInfo"] = info;
        AssetMgr.Ins.assetObjsDict["PlayerMapWarjet"] = marker;
    }

    // The J31 asset an enemy is made from: gun muzzle first child, flare root second, the flight AI, a rigidbody and a
    // collider on the jet, guns and missiles of 5 damage.
    GameObject EnemyAsset()
    {
        if (AssetMgr.Ins.assetObjsDict.TryGetValue("J31", out var cached)) return (GameObject)cached;
        JetUiAssets();
        var go = Prefab("J31");
        Make("ShootPoint", go.transform).transform.localPosition = new Vector3(0f, 0f, 5f);
        Make("FlarePoint", go.transform);
        go.AddComponent<LorriRo.LorriRo2>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        var enemy = go.AddComponent<EnemyCtrl>();
        enemy.bulletPrefab = Weapon<BulletCtrl>("EnemyBullet", WarjetWeaponType.Bullet, 5f);
        enemy.missilePrefab = Weapon<MissileCtrl>("EnemyMissile", WarjetWeaponType.Missile, 5f);
        enemy.bulletMuzzleFlarePrefab = Prefab("MuzzleFlare");
        AssetMgr.Ins.assetObjsDict["J31"] = go;
        return go;
    }

    // An enemy at the origin facing +z, aimed at the player, its flight AI idle (it keeps its heading).
    EnemyCtrl Enemy(Transform player)
    {
        var go = Object.Instantiate(EnemyAsset());
        made.Add(go);
        go.GetComponent<LorriRo.LorriRo2>().enabled = false;
        go.tag = "Enemy";
        var enemy = go.GetComponent<EnemyCtrl>();
        enemy.InitEnemy("00001", "J31", 1, 50f, 5f, 5f, player);
        return enemy;
    }

    // The flight panel: missile button with its cooling image, speed slider and readout, view button.
    FlyVehicleFunction FlyPanel() => With<FlyVehicleFunction>(Make("FlyVehicleFunction"), f =>
    {
        (f.btnShootMissile, f.btnSwitchView) = (NewButton("Missile", f.transform), NewButton("View", f.transform));
        (f.imgCooling, f.textSpeedPercent) = (Make("Cooling", f.transform).AddComponent<Image>(), NewText("Speed", f.transform));
        f.sliderAdjustSpeed = Make("Slider", f.transform).AddComponent<Slider>();
    });

    // Holding the machine-gun button fires one bullet every 0.1 s from the shoot point into the battle's bullets
    // container, each owned by the jet and carrying its camp; only the newest 30 are kept (the oldest is destroyed);
    // releasing the button stops the fire.
    [Fact]
    public void HeldMachineGunButtonFiresEveryTenthOfASecondAndKeepsTheNewest30()
    {
        Jet jet = LocalJet(new Vector3(0f, 100f, 0f));
        var gun = Make("MachineGun").AddComponent<MachineGunBtn>();
        Time.fixedDeltaTime = 0.05f; // one physics step a frame

        gun.OnPointerDown(new PointerEventData(null));
        EngineLoop.Run(5, 0.05f);
        Assert.Equal(3, jet.warjet.bulletsList.Count); // at 0, 0.1 and 0.2 s
        var first = jet.warjet.bulletsList[0].GetComponent<BulletCtrl>();
        Assert.Equal((jet.go.transform, "Camp1", true), (first.shootPlayer, first.campName, first.isStartMove));
        Assert.Equal(new Vector3(0f, 100f, 5f), first.transform.position);
        Assert.Same(battle.bulletsContainer, first.transform.parent);

        EngineLoop.Run(56, 0.05f); // 31 shots in all
        Assert.Equal(30, jet.warjet.bulletsList.Count);
        Assert.True(first == null);
        Assert.Equal(30, battle.bulletsContainer.childCount);

        gun.OnPointerUp(new PointerEventData(null));
        EngineLoop.Run(6, 0.05f);
        Assert.Equal(30, battle.bulletsContainer.childCount);
    }

    // The missile button fires one missile, which flies ahead at 320 units a second; the button stays off while its
    // cooling image drains over 2 s, so a second press in that time fires nothing.
    [Fact]
    public void MissileButtonFiresOnceThenCoolsDownForTwoSeconds()
    {
        Jet jet = LocalJet(Vector3.zero);
        FlyVehicleFunction panel = FlyPanel();

        Click(panel.btnShootMissile);
        Click(panel.btnShootMissile);
        var missile = Assert.Single(jet.warjet.missilesList);
        Assert.False(panel.btnShootMissile.enabled);
        EngineLoop.Run(20, 0.05f);
        Assert.Equal(0.5f, panel.imgCooling.fillAmount, 3);
        Assert.Equal(5f + 320f, missile.transform.position.z, 1);
        Assert.False(panel.btnShootMissile.enabled);

        EngineLoop.Run(21, 0.05f);
        Assert.True(panel.btnShootMissile.enabled);
        Click(panel.btnShootMissile);
        Assert.Equal(2, jet.warjet.missilesList.Count);
    }

    // The speed slider sets the jet's throttle: the jet carries its player forward at that speed, and the panel shows
    // the share of the top speed as a whole percent.
    [Fact]
    public void SpeedSliderFliesTheJetAtTheChosenSpeed()
    {
        Jet jet = LocalJet(Vector3.zero);
        FlyVehicleFunction panel = FlyPanel();
        panel.sliderAdjustSpeed.maxValue = 150f;
        panel.sliderAdjustSpeed.value = 75.9f;

        EngineLoop.Run(2); // the panel finds the player, then sets the throttle
        float z = jet.go.transform.position.z;
        EngineLoop.Run(20, 0.05f);
        Assert.Equal("50%", panel.textSpeedPercent.text);
        Assert.Equal(75.9f, jet.go.transform.position.z - z, 2);
    }

    // An enemy fires only while the player is within 10 degrees of its nose: a bullet every 0.3 s and a missile after
    // 3 s of lock, both aimed at the player. Once the player leaves the cone both timers start again.
    [Fact]
    public void EnemyFiresBulletsAndMissilesOnlyWhileThePlayerIsInItsCone()
    {
        Jet jet = LocalJet(new Vector3(0f, 0f, 100f));
        EnemyCtrl enemy = Enemy(jet.go.transform);

        EngineLoop.Run(96, 1f / 32f); // 3 s, in exact steps
        Assert.Equal(9, enemy.bulletsList.Count); // every 10 steps (0.3125 s)
        var missile = Assert.Single(enemy.missilesList).GetComponent<MissileCtrl>();
        Assert.Equal((enemy.transform, jet.go.transform), (missile.shootPlayer, missile.missileLockedPlayer));
        Assert.Same(jet.go.transform, enemy.bulletsList[0].GetComponent<BulletCtrl>().bulletLockedPlayer);
        Assert.Same(jet.go.transform, enemy.lockPlayer);

        jet.go.transform.position = new Vector3(100f, 0f, 20f);
        EngineLoop.Run(96, 1f / 32f);
        Assert.Equal((9, 1), (enemy.bulletsList.Count, enemy.missilesList.Count));
        Assert.Null(enemy.lockPlayer);

        jet.go.transform.position = new Vector3(0f, 0f, 100f);
        EngineLoop.Run(9, 1f / 32f);
        Assert.Equal(9, enemy.bulletsList.Count);
        EngineLoop.Tick(1f / 32f);
        Assert.Equal(10, enemy.bulletsList.Count);
    }

    // A bullet that hits something stops there: its collider goes off, it freezes and vanishes, an impact effect
    // (5 times its size) is left on what was hit at the contact point for 3.5 s; a second later the spent bullet leaves
    // its shooter's list, and the bullet object is gone after 5 s.
    [Fact]
    public void ABulletStopsWhereItHitsAndLeavesItsShootersList()
    {
        Jet jet = LocalJet(new Vector3(100f, 0f, 20f)); // off the enemy's nose: it holds its fire
        EnemyCtrl enemy = Enemy(jet.go.transform);
        battle.gameBattleType = GameBattleType.Offline;
        var wall = Make("Wall").AddComponent<BoxCollider>();
        enemy.ShootBullet();
        var bullet = enemy.bulletsList[0].GetComponent<BulletCtrl>();

        Send(bullet, "OnCollisionEnter", new Collision { collider = wall, contacts = new[] { new ContactPoint { point = new Vector3(0f, 0f, 50f), normal = Vector3.back } } });
        Assert.False(bullet.GetComponent<Collider>().enabled);
        Assert.Equal(RigidbodyConstraints.FreezeAll, bullet.GetComponent<Rigidbody>().constraints);
        Assert.Equal(Vector3.zero, bullet.transform.localScale);
        Transform impact = wall.transform.GetChild(0);
        Assert.Equal((new Vector3(0f, 0f, 50f), Vector3.one * 5f), (impact.position, impact.localScale));

        float hitAt = Time.time;
        GameObject spent = bullet.gameObject;
        Assert.True(EngineLoop.RunUntil(() => bullet == null, 120));
        Assert.True(Time.time - hitAt >= 1f);
        Assert.Empty(enemy.bulletsList);
        Assert.True(spent != null);
        EngineLoop.Run(180); // 4 s after the hit
        Assert.Equal(0, wall.transform.childCount);
        Assert.True(EngineLoop.RunUntil(() => spent == null, 120));
    }

    // ---- the offline air battle (UIPlayGame → BattleMgr, OfflineBattleData levels, EnemyCtrl) on a host ----

    NetworkManager manager;

    // A panel prefab as the asset package holds it, with its inspector values (type, layer, parts).
    void Panel<T>(UIType type, UILayer layer, Action<T> set) where T : UIBase
    {
        var p = Prefab(type.ToString());
        p.AddComponent<RectTransform>();
        With<T>(p, x =>
        {
            typeof(UIBase).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(x, type);
            x.Layer = layer;
            set(x);
        });
        AssetMgr.Ins.assetObjsDict[type.ToString()] = p;
    }

    // The local player's warjet spawned by a host (the game is its own Mirror server) at height 500, with the panels
    // and assets an offline "Air battle" uses; the battle screen is opened as the game list does, which starts the battle.
    Jet OfflineBattle()
    {
        Jet jet = LocalJet(new Vector3(0f, 500f, 0f));
        var nameTag = Make("PlayerName", jet.go.transform);
        nameTag.AddComponent<TextMesh>();
        jet.mirrorPlayer.playerNameTf = nameTag.transform;
        jet.go.AddComponent<Rigidbody>();
        jet.go.AddComponent<BoxCollider>();
        EnemyAsset();
        var item = Prefab("BattlePlayerItem");
        With<BattlePlayerItem>(item, b => (b.imgIcon, b.txtPlayerName, b.txtPlayerLivesCount) = (Make("Icon", item.transform).AddComponent<Image>(), NewText("Name", item.transform), NewText("Lives", item.transform)));
        AssetMgr.Ins.assetObjsDict["BattlePlayerItem"] = item;
        Panel<UIPlayGame>(UIType.UIPlayGame, UILayer.Main2D, p => TestFramework.Fill(p));
        Panel<UIContinueOrQuitOfflineBattle>(UIType.UIContinueOrQuitOfflineBattle, UILayer.Pops2D, p => TestFramework.Fill(p));
        Panel<UIMissionFailed>(UIType.UIMissionFailed, UILayer.Pops2D, p => TestFramework.Fill(p));
        var route = Make("Waypoints");
        route.tag = "Enemy"; // the enemies' flight AI finds its route by this tag
        foreach (var corner in new[] { new Vector3(1000f, 0f, 1000f), new Vector3(-1000f, 0f, 1000f), new Vector3(-1000f, 0f, -1000f), new Vector3(1000f, 0f, -1000f) })
            Make("Waypoint", route.transform).transform.localPosition = corner;
        battle.waypointsTool = route.AddComponent<LorriRo.WaypointsTool>();
        route.SetActive(false);

        var net = Make("NetworkManager");
        net.SetActive(false);
        manager = net.AddComponent<NetworkManager>();
        (manager.autoCreatePlayer, manager.dontDestroyOnLoad) = (false, false);
        net.SetActive(true);
        manager.StartHost();
        NetworkServer.localConnection.authenticationData = "Ann_Skin2_2024";
        jet.go.AddComponent<NetworkIdentity>();
        NetworkServer.AddPlayerForConnection(NetworkServer.localConnection, jet.go);
        Assert.True(Frames.TickUntil(() => jet.pgc.playerUIInfoObj != null)); // its name and hp bar come 0.5 s after the spawn

        savedGameName = GameData.currRoomData.gameName;
        GameData.currRoomData.gameName = "Air battle";
        battle.gameBattleType = GameBattleType.Offline;
        ui.Open2DUI(UIType.UIPlayGame);
        Assert.True(EngineLoop.RunUntil(() => battle.isStartBattle, 120));
        return jet;
    }

    string savedGameName;

    void StopHost()
    {
        if (manager == null) return;
        if (NetworkServer.active || NetworkClient.active) manager.StopHost();
        NetworkClient.Shutdown();
        Transport.active = null;
        GameData.currRoomData.gameName = savedGameName;
    }

    static void Hit(WarjetWeapon weapon, Component target) => Send(weapon, "OnCollisionEnter", new Collision
    {
        collider = target.GetComponent<Collider>(),
        contacts = new[] { new ContactPoint { point = target.transform.position, normal = Vector3.up } },
    });

    static WarjetWeapon Missile(Jet jet)
    {
        jet.warjet.CmdShootMissile();
        return jet.warjet.missilesList.Last().GetComponent<WarjetWeapon>();
    }

    // The enemies of the wave being made, once they are there.
    EnemyCtrl[] NextWave()
    {
        Assert.True(EngineLoop.RunUntil(() => battle.offlineBattleAliveEnemysDict.Count > 0, 300));
        return battle.offlineBattleAliveEnemysDict.Values.Select(e => e.GetComponent<EnemyCtrl>()).ToArray();
    }

    // Level 1 is announced with a 3 s countdown, then brings 2 enemies of 50 hp, 5 damage and top speed 10 on a
    // 1400-unit circle round the player. When the last one is shot down the continue prompt opens 3.5 s later; going on
    // brings level 2: 3 enemies of 75 hp, 6 damage and top speed 15.
    [Fact]
    public void OfflineBattleLevelsBringMoreAndTougherEnemiesAfterEachClearedWave()
    {
        Jet jet = OfflineBattle();
        var play = ui.GetUI<UIPlayGame>();
        EngineLoop.Run(2);
        Assert.Equal("Creating <color=cyan>1</color> level enemy fighter jets......", play.textCreateEnmeyHint.text);
        Assert.Equal(("3", Color.red), (play.textCreateEnemyCountDown.text, play.textCreateEnemyCountDown.color));

        EnemyCtrl[] wave = NextWave();
        Assert.Equal(2, wave.Length);
        Assert.All(wave, e => Assert.Equal((1, 50f, 5f, 10f), (e.enemyData.level, e.enemyData.hp, e.enemyData.damage, e.GetComponent<LorriRo.LorriRo2>().SpeedMax)));
        Assert.All(wave, e => Assert.Equal(1400f, Vector3.Distance(jet.go.transform.position, e.transform.position), 2));
        Assert.Equal("2", play.enemyPlayers.txtPlayersCount.text);
        Assert.False(play.createEnemyCountDownObj.activeSelf);

        foreach (EnemyCtrl enemy in wave) Hit(Missile(jet), enemy);
        Assert.Empty(battle.offlineBattleAliveEnemysDict);
        Assert.Equal(2, jet.pgc.killCount);
        Assert.False(EngineLoop.RunUntil(() => ui.GetUI<UIContinueOrQuitOfflineBattle>() != null, 200)); // 3.3 s
        Assert.True(EngineLoop.RunUntil(() => ui.GetUI<UIContinueOrQuitOfflineBattle>() != null, 30));

        Click(ui.GetUI<UIContinueOrQuitOfflineBattle>().btnYes);
        wave = NextWave();
        Assert.Equal(3, wave.Length);
        Assert.All(wave, e => Assert.Equal((2, 75f, 6f, 15f), (e.enemyData.level, e.enemyData.hp, e.enemyData.damage, e.GetComponent<LorriRo.LorriRo2>().SpeedMax)));
        Assert.Equal("3", play.enemyPlayers.txtPlayersCount.text);
    }

    // A player's bullet takes its damage off an enemy (its hp bar shows 40 of 50) and turns it to attack. When the last
    // enemy left has no more hp than a missile does damage, a missile locked on it takes the camera along: the follow
    // camera hands over, that enemy's bullets go and the jet holds its fire. The hit shoots it down: the wreck gets the
    // missile's impulse of 50 along its heading, its colliders and hp bar go off and the player's kills count it.
    [Fact]
    public void PlayerHitsDamageEnemiesAndTheLastKillIsFollowedByTheCamera()
    {
        Jet jet = OfflineBattle();
        var play = ui.GetUI<UIPlayGame>();
        EnemyCtrl[] wave = NextWave();
        EngineLoop.Run(30); // their name and hp bars come 0.3 s after them

        jet.warjet.CmdShootBullet();
        Hit(jet.warjet.bulletsList.Last().GetComponent<WarjetWeapon>(), wave[0]);
        Assert.Equal(40f, wave[0].enemyData.hp);
        Assert.Equal(0.8f, wave[0].playerUIInfo.imgPlayerHp.fillAmount, 3);
        Assert.Equal(LorriRo.State.Attacking, wave[0].GetComponent<LorriRo.LorriRo2>().info.AIstate);
        Hit(Missile(jet), wave[0]);
        Assert.True(wave[0].isDeath);
        Assert.Equal(("1", "1"), (play.enemyPlayers.txtPlayersCount.text, play.ourSidePlayers.txtKillSum.text));

        EnemyCtrl last = wave[1];
        last.ShootBullet();
        jet.warjet.SetMissileLockedPlayer(last.transform); // in the crosshair
        WarjetWeapon missile = Missile(jet);
        Assert.True(jet.warjet.isCamFollowWeapon);
        Assert.False(cam.GetComponent<CamFollowPlayer>().enabled);
        Assert.Same(missile.transform, cam.GetComponent<CamFollowWeapon>().target);
        Assert.Empty(last.bulletsList);
        jet.warjet.CmdShootBullet();
        Assert.Single(jet.warjet.bulletsList);

        Rigidbody wreck = last.GetComponent<Rigidbody>();
        Vector3 velocity = wreck.velocity;
        Hit(missile, last);
        Assert.True(last.isDeath);
        Assert.True(Vector3.Distance(missile.transform.forward * 50f / wreck.mass, wreck.velocity - velocity) < 1e-3f);
        Assert.All(last.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
        Assert.False(last.playerUIInfo.gameObject.activeSelf);
        Assert.Equal(2, jet.pgc.killCount);
        Assert.Empty(battle.offlineBattleAliveEnemysDict);
    }

    // An enemy's bullet takes its damage off the local player's hp (the bar follows). The shot that brings hp to 0 on
    // the player's last life ends the battle: the kill goes to the enemy that fired it, the enemies go, the battle stops
    // and the mission-failed panel opens with the lives full again. A player already down takes no more damage.
    [Fact]
    public void EnemyHitsWearThePlayerDownAndLosingTheLastLifeEndsTheBattle()
    {
        Jet jet = OfflineBattle();
        EnemyCtrl[] wave = NextWave();
        EngineLoop.Run(30); // the enemies take to the air
        void Shot(EnemyCtrl enemy)
        {
            enemy.ShootBullet();
            Hit(enemy.bulletsList.Last().GetComponent<WarjetWeapon>(), jet.go.transform);
        }

        Shot(wave[0]);
        Assert.Equal(95f, jet.pgc.playerHp);
        Assert.Equal(0.95f, jet.pgc.imgPlayerHp.fillAmount, 3);
        jet.pgc.currPlayerLivesCount = 1; // two lives already lost
        for (int i = 0; i < 18; i++) Shot(wave[0]);
        Assert.Equal(5f, jet.pgc.playerHp);
        Shot(wave[1]);

        Assert.True(jet.pgc.isDeath);
        Assert.Equal((0, 1), (wave[0].killCount, wave[1].killCount));
        Assert.False(battle.isStartBattle);
        Assert.Empty(battle.offlineBattleAliveEnemysDict);
        Assert.True(EngineLoop.RunUntil(() => ui.GetUI<UIMissionFailed>() != null, 10));
        Assert.Equal(3, jet.pgc.currPlayerLivesCount);
        jet.pgc.CmdTakeDamage(5f, wave[0].enemyData.id);
        Assert.Equal(0f, jet.pgc.playerHp);
    }
    // ---- LorriRo weapons, dice, treasure, coins, chests, roulette ----

    // A LorriRo weapon fires only while active, told to fire, with the enemy in range and a target: one projectile aimed
    // at the target every fireInterval, each spending a round; out of ammunition it stops until Reload refills it.
    [Fact]
    public void LorriRoWeaponFiresAtItsIntervalUntilOutOfAmmoAndReloads()
    {
        var target = Make("Target");
        target.transform.position = new Vector3(30f, 0f, 40f);
        var gun = Make("Gun").AddComponent<LorriRo.IWeapon>();
        (gun.projectilePrefab, gun.fireInterval, gun.maxBullets, gun.numberOfBullets) = (Prefab("Rocket"), 0.25f, 3, 3);
        (gun.Target, gun.EnemyInRange) = (target.transform, true);
        List<GameObject> Rockets()
        {
            var all = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Rocket(Clone)").Select(t => t.gameObject).ToList();
            made.AddRange(all.Except(made.OfType<GameObject>()));
            return all;
        }

        EngineLoop.Run(3, 0.1f);
        Assert.Empty(Rockets());
        gun.fire = true;
        EngineLoop.Run(7, 0.1f); // shots at 0, 0.3 and 0.6 s
        Assert.Equal((3, 0), (Rockets().Count, gun.numberOfBullets));
        Assert.True(Vector3.Distance(new Vector3(0.6f, 0f, 0.8f), Rockets()[0].transform.forward) < 1e-4f);
        EngineLoop.Run(6, 0.1f);
        Assert.Equal(3, Rockets().Count);

        gun.Reload = true;
        EngineLoop.Tick(0.1f);
        Assert.Equal((4, 2), (Rockets().Count, gun.numberOfBullets));
    }

    // A thrown die keeps watching while it rolls; once it has lain still for about a second it stops and reads the face
    // whose up points most nearly up.
    [Fact]
    public void ThrownDieReadsTheFaceOnTopOnceItLiesStill()
    {
        var die = Prefab("Dice");
        die.AddComponent<Rigidbody>();
        var faces = new[] { ("1", Vector3.zero), ("6", new Vector3(180f, 0f, 0f)), ("2", new Vector3(90f, 0f, 0f)), ("5", new Vector3(-90f, 0f, 0f)), ("3", new Vector3(0f, 0f, -90f)), ("4", new Vector3(0f, 0f, 90f)) };
        die.AddComponent<DiceCtrl>().sides = faces.Select(f => { var t = Make(f.Item1, die.transform).transform; t.localEulerAngles = f.Item2; return t; }).ToArray();
        var point = Make("ThrowPoint");
        point.transform.eulerAngles = new Vector3(0f, 0f, 90f); // turns face 3 (its +x) up
        var thrower = Make("ThrowDice").AddComponent<ThrowDice>();
        (thrower.dicePrefabObj, thrower.thorwPoints) = (die, new[] { point.transform });
        Time.fixedDeltaTime = 0.05f; // one physics step a frame

        thrower.CreateDices();
        var dice = point.GetComponentInChildren<DiceCtrl>();
        for (int i = 0; i < 30; i++) { dice.transform.position += Vector3.forward * 0.1f; EngineLoop.Tick(0.05f); }
        Assert.True(dice.isStartDetect);
        Assert.True(EngineLoop.RunUntil(() => !dice.isStartDetect, 22, 0.05f));
        Assert.Equal(3, dice.GetUpSide());
    }

    // The opened chest shows the reward model of its type (1 gold, 2 silver, 3 diamond, 4 ruby), one copy per treasure
    // the server gave, the template hidden. With the lid up the copies rise into a row 0.9 apart centred on the reward
    // spot, turned over.
    [Theory]
    [InlineData(3, new[] { -0.9f, 0f, 0.9f })]
    [InlineData(4, new[] { -1.35f, -0.45f, 0.45f, 1.35f })]
    public void OpenedChestLaysItsRewardsOutInACentredRow(int count, float[] xs)
    {
        var (treasure, empty) = (NetData.treasure, NetData.isNullTreasData);
        try
        {
            NetData.treasure = new Treasure { treasureName = "diamond", treasureNumber = count, type = 3 };
            NetData.isNullTreasData = false;
            var player = Make("Player");
            master.localPlayer = player.transform;
            var mirrorPlayer = player.AddComponent<MirrorPlayer>();
            mirrorPlayer.enabled = false;
            mirrorPlayer.currPlayerState = "Run";
            var box = Make("TreasureBox");
            var rewards = Make("Rewards", box.transform);
            var templates = new[] { "Gold", "Silver", "Diamond", "Ruby" }.Select(n => Make(n, rewards.transform)).ToArray();
            var item = With<TreasureBoxItem>(box, b =>
            {
                (b.treasureCover, b.treasureParObj, b.treasureTargetPos) = (Make("Lid", box.transform).transform, rewards, Make("Spot", rewards.transform).transform);
                b.treasureTargetPos.localPosition = new Vector3(0f, 1.5f, 0f);
                b.particles = new[] { Make("Glow", box.transform), Make("Sparks", box.transform) };
            });

            item.SetTreasureType(3);
            Assert.Equal(count, item.currTeasureList.Count);
            Assert.All(templates, t => Assert.False(t.activeSelf));
            Assert.All(item.currTeasureList, c => Assert.True(c.activeSelf && c.transform.parent == rewards.transform));

            item.OpenTreaCover();
            EngineLoop.Run(125); // the lid opens in 1 s, the rewards rise in the next
            Assert.Equal(xs, item.currTeasureList.Select(c => (float)Math.Round(c.transform.localPosition.x, 3)));
            Assert.All(item.currTeasureList, c => Assert.Equal((1.5f, 0f), (c.transform.localPosition.y, c.transform.localPosition.z)));
        }
        finally { (NetData.treasure, NetData.isNullTreasData) = (treasure, empty); }
    }

    // A coin the player touches chases them, closing a fifth of the gap to a point 0.7 above them every physics step, and
    // shrinks away over 1 s before it is gone; touched again, its shrink starts over.
    [Fact]
    public void CollectedCoinChasesThePlayerAndShrinksAway()
    {
        var player = Make("Player");
        player.transform.position = new Vector3(10f, 0f, 0f);
        var coin = Make("Coin");
        var model = Make("Model", coin.transform);
        var item = With<CoinItem>(coin, c => c.coinChildObj = model);
        Time.fixedDeltaTime = 0.05f; // one physics step a frame

        item.StartMoveToPlayer(player.transform);
        EngineLoop.Run(2, 0.05f);
        Assert.Equal(3.6f, model.transform.position.x, 3); // 10 → 8 → 6.4 to go
        EngineLoop.Run(8, 0.05f);
        item.StartMoveToPlayer(player.transform);
        Assert.False(EngineLoop.RunUntil(() => coin == null, 19, 0.05f));
        Assert.True(EngineLoop.RunUntil(() => coin == null, 3, 0.05f));
    }

    // A chest opens for the local player only, from 3 s after it appears: it hides, asks the server to open it (by its
    // summary id), shows the reward tip (+3 with the diamond icon), tells its spawner and is gone. A chest the server
    // will not open shows the "failed" tip with the chest icon instead.
    [Fact]
    public void ChestOpensForTheLocalPlayerAndTipsWhatTheServerGave()
    {
        int opened = 0;
        using var server = new LocalServer(_ => (200, opened++ == 0
            ? "{\"status\":\"200\",\"message\":\"ok\",\"data\":{\"treasureName\":\"diamond\",\"treasureNumber\":3,\"type\":3}}"
            : "{\"status\":\"500\",\"message\":\"no chest\",\"data\":null}"));
        var sprites = Enumerable.Range(0, 6).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
        var tipItem = Prefab("TreatureTipItem");
        var tipIcon = Make("Icon", tipItem.transform).AddComponent<Image>();
        With<TreatureTipItem>(tipItem, t => (t.treatureIcon, t.treatureNumber) = (tipIcon, NewText("Number", tipItem.transform)));
        Panel<TreatureTipPanel>(UIType.TreatureTipPanel, UILayer.Pops2D, p =>
        {
            (p.treatureTipItemPrefab, p.contentTransform) = (tipItem, Make("Content", p.transform).AddComponent<RectTransform>());
            (p.chestIcon, p.coin_Sprite, p.gold_Sprite, p.silver_Sprite, p.diamond_Sprite, p.ruby_Sprite) = (sprites[0], sprites[1], sprites[2], sprites[3], sprites[4], sprites[5]);
        });
        var me = Make("Me");
        me.tag = "NetPlayer";
        master.localPlayer = me.transform;
        var other = Make("Other");
        other.tag = "NetPlayer";
        var left = new List<Transform>();
        ChestItem_Qi Chest(string id)
        {
            var go = Make("Chest");
            var chest = With<ChestItem_Qi>(go, c => (c.chestCollider, c.chestMesh, c.chestHolo) = (go.AddComponent<BoxCollider>(), Make("Mesh", go.transform), Make("Holo", go.transform)));
            chest.chestCollider.enabled = false;
            chest.Init(id, t => left.Add(t));
            return chest;
        }

        ChestItem_Qi first = Chest("s-1");
        EngineLoop.Run(170);
        Assert.False(first.chestCollider.enabled);
        EngineLoop.Run(20);
        Assert.True(first.chestCollider.enabled);
        Send(first, "OnTriggerEnter", other.AddComponent<CapsuleCollider>());
        Assert.True(first.chestMesh.activeSelf);
        Send(first, "OnTriggerEnter", me.AddComponent<CapsuleCollider>());
        Assert.False(first.chestMesh.activeSelf || first.chestHolo.activeSelf || first.chestCollider.enabled);
        Transform firstTransform = first.transform;
        Assert.True(Frames.TickUntil(() => first == null));
        Assert.Equal($"/api/v1/space/treasure/open?userId={GameStart.CurrentUserId}&sessionId={GameStart.SessionId}&summaryId=s-1", server.Requests.First().Url);
        var content = ui.GetUI<TreatureTipPanel>().contentTransform;
        var tip = content.GetChild(0).GetComponent<TreatureTipItem>();
        Assert.Equal(("+3", sprites[4]), (tip.treatureNumber.text, tip.treatureIcon.sprite));
        Assert.Equal(new[] { firstTransform }, left);

        ChestItem_Qi second = Chest("s-2");
        Send(second, "OnTriggerEnter", me.GetComponent<Collider>());
        Assert.True(Frames.TickUntil(() => second == null));
        tip = content.GetChild(0).GetComponent<TreatureTipItem>();
        Assert.Equal(("failed", sprites[0]), (tip.treatureNumber.text, tip.treatureIcon.sprite));
        Assert.Equal(2, left.Count);
    }

    // The carry-in amount must be a number above zero and no larger than the dollars the player holds (15 until the
    // server says otherwise): an empty field, or an amount over the limit or not above zero, is refused with a tip (an
    // amount is reset to the limit) and nothing is bought in.
    [Theory]
    [InlineData("", "", " The Information cannot be empty .")]
    [InlineData("20", "15", " Please provide valid details .")]
    [InlineData("0", "15", " Please provide valid details .")]
    [InlineData("-3", "15", " Please provide valid details .")]
    public void CarryChipsRefusesAnAmountOutsideTheBalance(string typed, string fieldAfter, string tip)
    {
        string limit = CommonRoulette.totalDollars, round = CommonRoulette.gameUuid;
        try
        {
            CommonRoulette.totalDollars = "15";
            var panel = With<UIRouletteCarryChips>(Make("UIRouletteCarryChips"), p =>
            {
                (p.btnSave, p.btnCancel) = (NewButton("Save", p.transform), NewButton("Cancel", p.transform));
                p.curryChipsInputField = Make("Chips", p.transform).AddComponent<InputField>();
            });
            panel.curryChipsInputField.text = typed;

            Click(panel.btnSave);
            Assert.True(EngineLoop.RunUntil(() => ui.GetUI<UIAnimTip2D>() != null, 10));
            Assert.Equal(tip, ui.GetUI<UIAnimTip2D>().itemPrefab.GetComponent<UITipItem>().textTopTip.text);
            Assert.Equal(fieldAfter, panel.curryChipsInputField.text);
            Assert.Equal("0", CommonRoulette.gameUuid);
            Assert.Null(ui.GetUI<UIRoulette>());
        }
        finally { (CommonRoulette.totalDollars, CommonRoulette.gameUuid) = (limit, round); }
    }
}
