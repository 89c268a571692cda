using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirror;
using MS;
using Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WheelOfFortune.Handler;
using WheelOfFortune.Wheel;
using Xunit;
using Object = UnityEngine.Object;

// The battles and vehicles as the player reaches them: the start scene "Login" (its builder), the seeded account signed
// in through the shipped login panel against the game-server stand-in, the map "PlayerMaps" (its builder) with the local
// player the host spawns from the shipped player prefab. The game list, battle screens, enemy jets, vehicle panels and
// cars come from the shipped prefab data. The stand-in's physics moves missiles (bullets fly on forces, which it does not
// simulate) and sends their contacts.
public class GameplayTests : IDisposable
{
    readonly GameSession session = new GameSession();
    readonly UIMgr ui;
    readonly Transform player;

    public GameplayTests()
    {
        try { session.EnterMap(); }
        catch { session.Dispose(); throw; }
        ui = UIMgr.Ins;
        player = PlayerRolesMaster.Ins.localPlayer;
    }

    public void Dispose() => session.Dispose();

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    T Panel<T>(int ms = 10000) where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => ui.GetUI<T>() is T p && p.IsOpen, ms), typeof(T).Name + " is not open");
        return ui.GetUI<T>();
    }

    bool IsOpen<T>() where T : UIBase => ui.GetUI<T>() is T p && p.IsOpen;

    // The game list from UIMain's games button, down to the battle location list or the flags.
    UIJoinOrCreateGame OpenGame(string room)
    {
        Click(Panel<UIMain>().btnPlayGames);
        var games = Panel<UIJoinOrCreateGame>();
        Click(games.gameRoomListContentObj.transform.Find(room).GetComponent<GameRoomItem>().btnSelectGameRoom);
        Click(games.gameListContentObj.GetComponentInChildren<GameItem>().btnSelectGame);
        return games;
    }

    static void PickFlag(UIJoinOrCreateGame games, string country)
    {
        Assert.True(Frames.TickUntil(() => games.nationFlagListContentObj.GetComponentsInChildren<NationalFlagItem>().Length == 5));
        Click(games.nationFlagListContentObj.GetComponentsInChildren<NationalFlagItem>().First(f => f.txtCountryName.text == country).btnSelectNationalFlag);
    }

    EnemyCtrl[] Wave(int count)
    {
        Assert.True(Frames.TickUntil(() => BattleMgr.Ins.offlineBattleAliveEnemysDict.Count == count, 20000));
        return BattleMgr.Ins.offlineBattleAliveEnemysDict.Values.Select(e => e.GetComponent<EnemyCtrl>()).ToArray();
    }

    // The pilot holds A or D and W or S until the jet points at the enemy, then presses M: the missile locks on the enemy
    // in the crosshair and flies into it; the gun fires meanwhile. The enemy flies on, so the pilot aims again before each shot.
    void ShootDown(EnemyCtrl enemy)
    {
        float Turn()   // degrees to turn right, seen from above
        {
            Vector3 to = enemy.transform.position - player.position;
            return Mathf.DeltaAngle(Mathf.Atan2(player.forward.x, player.forward.z) * Mathf.Rad2Deg, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
        }
        float Climb()   // degrees to raise the nose
        {
            Vector3 to = enemy.transform.position - player.position;
            return Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg - (float)Math.Asin(player.forward.y) * Mathf.Rad2Deg;
        }
        bool Aim()   // A/D turn, W/S raise and lower the nose
        {
            for (int frame = 0; (Mathf.Abs(Turn()) > 1f || Mathf.Abs(Climb()) > 1f) && frame < 1200; frame++)
            {
                var keys = new List<KeyCode>();
                if (Mathf.Abs(Turn()) > 1f) keys.Add(Turn() > 0 ? KeyCode.D : KeyCode.A);
                if (Mathf.Abs(Climb()) > 1f) keys.Add(Climb() > 0 ? KeyCode.W : KeyCode.S);
                keys.ForEach(Input.Press);
                EngineLoop.Tick();
                keys.ForEach(Input.Release);
            }
            return EngineLoop.RunUntil(() => player.GetComponent<WarjetController>().missileLockedPlayer == enemy.transform, 180);
        }
        Assert.True(Aim(), "no lock on " + enemy.enemyData.id);
        for (int shot = 0; shot < 30 && !enemy.isDeath; shot++)   // a missile takes 10 hp; the missiles cool down 3 s; one fired at a jet flying off falls short
        {
            if (shot > 0) Aim();
            GameSession.Key(KeyCode.M);
            Input.Press(KeyCode.Space);   // the gun too
            EngineLoop.RunUntil(() => enemy.isDeath, 190);
            Input.Release(KeyCode.Space);
        }
        Assert.True(EngineLoop.RunUntil(() => enemy.isDeath, 600), "the missiles did not shoot down " + enemy.enemyData.id);
        EngineLoop.Run(190);
    }

    // The offline air battle from UIMain's games button: room Offline, the game "Air battle", a flag; the player flies the
    // J31 and UIPlayGame counts down to level 1: 2 enemy J31 (the shipped prefab) of 50 hp. Missiles shoot them down; the
    // continue prompt comes 3.5 s after the last one, and going on brings level 2: 3 enemies of 75 hp.
    [Fact]
    public void OfflineAirBattleBringsAWaveOfEnemyJetsForEachLevel()
    {
        var games = OpenGame("Offline");
        PickFlag(games, "China");

        var play = Panel<UIPlayGame>();
        Assert.True(IsOpen<UIWarjetController>());
        Assert.Equal(("Warjet", "China", "Air battle"), (player.GetComponent<MirrorPlayer>().currPlayerState, GameData.currRoomData.countryName, play.gameName));
        Assert.True(Frames.TickUntil(() => play.createEnemyCountDownObj.activeSelf));
        Assert.Equal("Creating <color=cyan>1</color> level enemy fighter jets......", play.textCreateEnmeyHint.text);

        EnemyCtrl[] wave = Wave(2);
        Assert.All(wave, e => Assert.Equal(("J31", 1, 50f), (e.enemyData.name, e.enemyData.level, e.enemyData.hp)));
        Assert.Equal("2", play.enemyPlayers.txtPlayersCount.text);
        foreach (var enemy in wave) ShootDown(enemy);
        Assert.Equal((2, "2"), (player.GetComponent<PlayerGameController>().killCount, play.ourSidePlayers.txtKillSum.text));

        Click(Panel<UIContinueOrQuitOfflineBattle>().btnYes);
        wave = Wave(3);
        Assert.All(wave, e => Assert.Equal((2, 75f), (e.enemyData.level, e.enemyData.hp)));
        Assert.Equal("3", play.enemyPlayers.txtPlayersCount.text);
    }

    // The enemies fire at the player on their own: their flight AI leaves its opening turn for the map's route round the
    // player (BattleMgr sets it 100 m over the jet), which brings them within its attack range, and each one fires its
    // bullets, locked on the jet, while the jet is in its nose's cone; a bullet takes 5 off the player's 100. The hit that
    // ends the last life stops the battle (the enemy whose bullet it was counts the kill): the enemies go and
    // UIMissionFailed opens; No brings UIMain back.
    [Fact]
    public void EnemyFireOnTheLastLifeFailsTheMission()
    {
        PickFlag(OpenGame("Offline"), "Kenya");
        EnemyCtrl[] wave = Wave(2);
        var pgc = player.GetComponent<PlayerGameController>();
        pgc.currPlayerLivesCount = 1;   // two lives already lost

        Assert.True(EngineLoop.RunUntil(() => pgc.playerHp < 100f, 150 * 60));
        Assert.Equal(0f, pgc.playerHp % 5f);
        Assert.True(EngineLoop.RunUntil(() => pgc.isDeath, 150 * 60));
        Assert.Equal(1, wave.Sum(e => e.killCount));
        Assert.False(BattleMgr.Ins.isStartBattle);
        Assert.Empty(BattleMgr.Ins.offlineBattleAliveEnemysDict);
        Click(Panel<UIMissionFailed>().btnNo);
        Assert.True(Frames.TickUntil(() => IsOpen<UIMain>() && !IsOpen<UIPlayGame>()));
    }

    // The HP command carries what the game sends: full health at the start and at a reborn after death, 0 when the jet
    // crashes. A living player's own command heals nothing: after a bullet's 5 it keeps 95.
    [Fact]
    public void TheHpCommandRestoresFullHealthOnlyAfterDeath()
    {
        var pgc = player.GetComponent<PlayerGameController>();
        Assert.Equal(100f, pgc.playerHp);
        pgc.CmdTakeDamage(5f, "");
        pgc.CmdSetPlayerHp(100f);
        Assert.Equal(95f, pgc.playerHp);
        pgc.CmdSetPlayerHp(0f);
        pgc.CmdSetPlayerHp(100f);
        Assert.Equal(100f, pgc.playerHp);
    }

    // The online team battle: room Online, "Air battle", the battle location Paris (far from Taipei, where the player
    // stands), a flag. The player joins camp 1 and teleports there: the long flight ends in UIPlayGame, which starts the
    // 5:30 battle. When the time is up UIBattleRanking opens; closing it offers to continue or quit, and continuing opens
    // the game list again.
    [Fact]
    public void OnlineTeamBattleFliesToItsLocationAndRanksThePlayersWhenTheTimeIsUp()
    {
        var games = OpenGame("Online");
        Click(games.battleLocatListContentObj.transform.Find("Paris").GetComponent<BattleLocationItem>().btnSelectBattleLocation);
        PickFlag(games, "France");
        Assert.Equal(("Camp1", "Paris"), (player.GetComponent<PlayerGameController>().campName, BattleMgr.Ins.syncOnlineBattleLocation));

        var play = Panel<UIPlayGame>(20000);
        Assert.True(MathCalc.IsMapFlyFinish);
        Assert.True(Frames.TickUntil(() => BattleMgr.Ins.isStartBattle));
        Assert.Equal("05:30", play.txtCountdown.text);
        Assert.Equal("Player One_Camp1", Assert.Single(BattleMgr.Ins.onlineBattlePlayerName_CampsList));

        Assert.True(EngineLoop.RunUntil(() => IsOpen<UIBattleRanking>(), 4000, 0.1f));
        Assert.Equal(("00:00", false), (play.txtCountdown.text, BattleMgr.Ins.isStartBattle));
        Click(ui.GetUI<UIBattleRanking>().btnClose);
        Click(Panel<UIContinueOrQuitOnlineBattle>().btnContinue);
        Assert.Equal("Select the type of game battle", Panel<UIJoinOrCreateGame>().txtTitle.text);
    }

    // Vehicles from flying: H puts the player in the helicopter (UIHelicopterController); UIMain's vehicle button opens
    // UISelectVehicle, whose warjet item switches to the J31 (UIWarjetController, its body from the shipped prefab); U
    // keeps the warjet, H goes back to the helicopter; F flies again with the vehicle panels closed; G walks.
    [Fact]
    public void VehicleItemsAndKeysSwitchThePlayerBetweenTheVehiclePanels()
    {
        var mirror = player.GetComponent<MirrorPlayer>();
        Assert.Equal("Fly", mirror.currPlayerState);
        GameSession.Key(KeyCode.H);
        Assert.True(Frames.TickUntil(() => IsOpen<UIHelicopterController>()));
        Assert.Equal("Helicopter", mirror.currPlayerState);

        EngineLoop.Run(30);
        Click(Panel<UIMain>().btnSelectVehicle);
        var vehicles = Panel<UISelectVehicle>();
        Click(vehicles.GetComponentsInChildren<VehicleItem>(true).First(v => v.vehicleType == VehicleType.Warjet).btnSelectVehicle);
        Assert.True(Frames.TickUntil(() => IsOpen<UIWarjetController>() && mirror.currentDriveWarjet.transform.Find("J31") != null));
        Assert.Equal("Warjet", mirror.currPlayerState);
        Assert.False(IsOpen<UIHelicopterController>());

        EngineLoop.Run(30);
        GameSession.Key(KeyCode.U);
        EngineLoop.Run(10);
        Assert.Equal("Warjet", mirror.currPlayerState);
        GameSession.Key(KeyCode.H);
        Assert.True(Frames.TickUntil(() => IsOpen<UIHelicopterController>() && !IsOpen<UIWarjetController>()));

        EngineLoop.Run(30);
        GameSession.Key(KeyCode.F);
        Assert.True(Frames.TickUntil(() => mirror.currPlayerState == "Fly"));
        Assert.False(IsOpen<UIHelicopterController>());
        EngineLoop.Run(30);
        GameSession.Key(KeyCode.G);
        Assert.True(Frames.TickUntil(() => mirror.currPlayerState == "Run"));
    }

    // The dragon: UISelectVehicle's dragon item mounts it (a copy of the avatar sits on its saddle, 10 m up, the dragon's
    // controls carry the body); W speeds it ahead along its nose and E raises the nose; G leaves it and walks.
    [Fact]
    public void TheDragonFliesUnderItsKeysAndIsLeftAgain()
    {
        var mirror = player.GetComponent<MirrorPlayer>();
        Click(Panel<UIMain>().btnSelectVehicle);
        Click(Panel<UISelectVehicle>().GetComponentsInChildren<VehicleItem>(true).First(v => v.vehicleType == VehicleType.Dragon).btnSelectVehicle);
        Assert.True(Frames.TickUntil(() => mirror.currPlayerState == "Dragon"));
        Assert.True(mirror.currentDriveDragon.activeSelf && !mirror.currentFlyPlayer.activeSelf);
        Assert.Equal("ClonePlayer", mirror.currentDriveDragon.GetComponent<DriveDragon>().clonePlayerRoot.GetChild(0).name);

        Vector3 start = player.position, ahead = player.forward;
        Input.Press(KeyCode.W);
        EngineLoop.Run(120);
        Input.Press(KeyCode.E);
        EngineLoop.Run(120);
        Input.Release(KeyCode.W);
        Input.Release(KeyCode.E);
        Assert.True(Vector3.Dot(player.position - start, ahead) > 50f);   // 30 m/s² for 4 s, up to 60 m/s
        Assert.True(player.position.y > start.y + 10f);   // the nose 11° a second up at full speed

        GameSession.Key(KeyCode.G);
        Assert.True(Frames.TickUntil(() => mirror.currPlayerState == "Run"));
        Assert.False(mirror.currentDriveDragon.activeSelf);
    }

    // Car delivery, walking: UIMain's car button, a car toggle and confirm: CarMgr loads the "Sports Car" next to the
    // player, parked far below while its ground probe (the shipped TriggerDetection) falls from above; the probe's ray has
    // to hit the ground for 3 s before the car is set down there, and then the confirm button comes back.
    [Fact]
    public void ADeliveredCarIsSetDownWhereTheProbesRayHitsTheGround()
    {
        var mirror = player.GetComponent<MirrorPlayer>();
        GameSession.Key(KeyCode.G);
        Assert.True(Frames.TickUntil(() => mirror.currPlayerState == "Run"));
        float Ground() => GameObject.Find("Tile").GetComponent<Collider>().bounds.max.y;   // the map's tile, streamed in at the place's height

        Click(Panel<UIMain>().btnCar);
        var select = Panel<UISelectCar>();
        var toggle = select.carsToggles.First(t => t.name == "Car_Sports Car");
        toggle.isOn = true;
        Click(select.btnConfirm);
        Assert.False(select.btnConfirm.enabled);
        Assert.True(Frames.TickUntil(() => CarMgr.Ins.transform.Find("Sports Car") != null));
        Transform car = CarMgr.Ins.transform.Find("Sports Car");
        Assert.Equal(-100f, car.position.y);

        Assert.True(Frames.TickUntil(() => !car.GetComponent<SetBornPos>().isStartSetPos, 20000));
        Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(car.position.y - Ground()) < 0.01f, 600));   // set down, it comes to rest on the ground
        Assert.True(Mathf.Abs(car.position.x - player.position.x) <= 203f && Mathf.Abs(car.position.z - player.position.z) <= 203f);
        Assert.True(select.btnConfirm.enabled);
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
    }
}

// The treasure hunt's quiz and chest, a space's coins and chests, the roulette: jobs that live on the map's objects (the
// main camera, TreasureMgr, PlayerRolesMaster and the ground under the player) with the Framework prefab, the shipped
// prefab data and the game-server stand-in. The player is signed in and on the map as the program gets there (the
// login, the map's builder); the walker is the map's local player.
public class TreasureGameTests : IDisposable
{
    // The place the map saved for the next start (a flight saves where it lands): none, as on a first run, so the player
    // lands at the account's place; put back afterwards.
    static readonly string[] PlaceKeys = { LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };
    readonly string[] savedPlace = PlaceKeys.Select(k => PlayerPrefs.GetString(k, "")).ToArray();
    readonly GameSession session = new GameSession();
    readonly List<GameObject> made = new List<GameObject>();
    readonly UIMgr ui;
    readonly GameObject player;

    public TreasureGameTests()
    {
        foreach (var k in PlaceKeys) PlayerPrefs.SetString(k, "");
        try
        {
            session.EnterMap();
            EngineLoop.Run(60);   // the landing's last turn of the camera, which sets the player down once more, ends
        }
        catch { Dispose(); throw; }
        ui = UIMgr.Ins;
        player = PlayerRolesMaster.Ins.localPlayer.gameObject;
    }

    public void Dispose()
    {
        foreach (var go in Enumerable.Reverse(made)) if (go != null) Object.DestroyImmediate(go);
        session.Dispose();
        for (int i = 0; i < PlaceKeys.Length; i++) PlayerPrefs.SetString(PlaceKeys[i], savedPlace[i]);
        PlayerPrefs.Save();
    }

    GameObject Make(string name)
    {
        var go = new GameObject(name);
        made.Add(go);
        return go;
    }

    static void Click(Button button) => button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });

    T Panel<T>(int ms = 10000) where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => ui.GetUI<T>() is T p && p.IsOpen, ms), typeof(T).Name + " is not open");
        return ui.GetUI<T>();
    }

    // The walker goes to the spot as a person walks there: holding Left Shift and W, S, A or D, which NetPlayerControl reads
    // as steps along the camera's view and its side, for at most 100 s (on foot: from the air, where a flight leaves the
    // player, they fall first).
    void WalkTo(Vector3 to)
    {
        var keys = new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.LeftShift };
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);
        for (int frame = 0; frame < 6000; frame++)
        {
            Vector3 gap = Flat(to - player.transform.position);
            if (gap.magnitude < 0.5f) break;
            Transform view = Camera.main.transform;
            float ahead = Vector3.Dot(gap, Flat(view.forward).normalized);
            float aside = Vector3.Dot(gap, Flat(view.right).normalized);
            var held = new[] { ahead > 0.3f, ahead < -0.3f, aside < -0.3f, aside > 0.3f, true };
            for (int i = 0; i < keys.Length; i++) if (held[i]) Input.Press(keys[i]); else Input.Release(keys[i]);
            EngineLoop.Tick();
        }
        foreach (var key in keys) Input.Release(key);
        EngineLoop.Run(3);
    }

    // The hunt at a city: UIMain's task button opens UITreaHuntHint, whose city button geocodes the city (the stand-in's
    // place list) and flies the player there; on landing its wise man (the shipped OldMan) is loaded round the player
    // and set down by its probe; the walker reaches him and UIAnswerQuestion opens with a question of the shipped quiz.
    // The right answers earn a key (the stand-in counts it and UIMain shows it) and the hint of the chest: in New York
    // UINewYorkTreaHunt asks to hunt there, elsewhere UITeleportTreaHunt offers the chest's place.
    [Theory]
    [InlineData("New York", "New York, NY, USA", typeof(UINewYorkTreaHunt))]
    [InlineData("Athens", "Athens, Greece", typeof(UITeleportTreaHunt))]
    public void TheWiseMansQuizEarnsAKeyAndTheHintOfAChest(string city, string place, Type hint)
    {
        Assert.True(Frames.TickUntil(() => ui.GetUI<UIMain>().txtKeysNum.text != ""));   // the keys the player holds
        int keys = int.Parse(ui.GetUI<UIMain>().txtKeysNum.text);
        Click(ui.GetUI<UIMain>().btnTask);
        Click(Panel<UITreaHuntHint>().addressBtns.Single(b => b.name == "Btn_" + city));
        Assert.True(Frames.TickUntil(() => ui.GetUI<UIMain>().txtLocation.text == place, 60000));   // landed at the city
        Assert.True(Frames.TickUntil(() => GameObject.Find("OldMan") is GameObject man && !man.GetComponent<SetBornPos>().isStartSetPos, 20000));
        var oldMan = GameObject.Find("OldMan");
        Assert.Same(oldMan, LocalData.currTargetObj);
        Assert.True(Frames.TickUntil(() => ui.GetUI<UIDirectTip>() is UIDirectTip tip && tip.IsOpen));

        Click(ui.GetUI<UIMain>().btnRun);   // on foot
        WalkTo(oldMan.transform.position);
        var quiz = Panel<UIAnswerQuestion>();
        Click(quiz.btnReady);
        var question = quiz.questParObj.GetComponentsInChildren<QuestItem>().Single();
        var right = NetData.serverAnswerQuestList.Single(q => q.QuestionName == question.txtQuestName.text).RealAnswers;
        foreach (var toggle in question.questToggles.Where(t => right.Contains(t.name.Substring("Toggle_".Length)))) toggle.isOn = true;
        Click(question.btnConfirm);

        Assert.True(Frames.TickUntil(() => ui.GetUI<UIMain>().txtKeysNum.text == (keys + 1).ToString(), 20000));
        Assert.True(Frames.TickUntil(() => TreasureMgr.Ins.keyObj != null));
        UIBase Hint() => hint == typeof(UINewYorkTreaHunt) ? ui.GetUI<UINewYorkTreaHunt>() : ui.GetUI<UITeleportTreaHunt>();
        Assert.True(Frames.TickUntil(() => Hint() is UIBase p && p.IsOpen));
        Assert.StartsWith("hunt-", NetData.tipTreasureBoxData.data.summaryId);
        if (hint == typeof(UITeleportTreaHunt))
            Assert.Contains("“<color=cyan>40.6895,-74.044,10</color>”", ui.GetUI<UITeleportTreaHunt>().txtContent.text);
        else   // hunting there: the chest is hidden 200 m off, and UIMain's hint tells how far it is
        {
            Click(ui.GetUI<UINewYorkTreaHunt>().btnYes);
            Assert.True(Frames.TickUntil(() => ui.GetUI<UIMain>().treasDistHintObj.activeSelf, 20000));
            Assert.Matches("^[0-9]+m$", ui.GetUI<UIMain>().treasDistHintObj.GetComponentInChildren<Text>().text);
        }
    }

    // UIDirectTip's lamp blinks the faster the nearer the player is to the wise man (from 50 m in): 5 m off it goes from
    // lit to dark in some 1.1 s.
    [Fact]
    public void TheDirectTipsLampBlinksAsThePlayerNearsTheWiseMan()
    {
        (LocalData.currLocationAddress, LocalData.isLookForNPC_WiseMan) = ("Athens Greece", true);
        TreasureMgr.Ins.LoadOldMan();
        Assert.True(Frames.TickUntil(() => GameObject.Find("OldMan") is GameObject man && !man.GetComponent<SetBornPos>().isStartSetPos, 20000));
        var lamp = Panel<UIDirectTip>().imgTipDeng.GetComponent<CanvasGroup>();
        Click(ui.GetUI<UIMain>().btnRun);   // on foot
        EngineLoop.Run(60);

        player.transform.position = GameObject.Find("OldMan").transform.position + new Vector3(5f, 1f, 0f);
        float least = 1f;
        for (int i = 0; i < 120; i++) { EngineLoop.Tick(); least = Math.Min(least, lamp.alpha); }
        Assert.True(least < 0.5f, "the lamp did not blink: " + least);
    }

    // Coins loaded while no chest is there (none hidden yet, or the last one opened) ring the coins' own parent.
    [Fact]
    public void CoinsLoadedWithoutAChestRingTheirParent()
    {
        NetData.serverTreasureBoxObj = null;
        NetData.currOpenTreasBoxTimes = 0;   // 5 coins
        TreasureMgr.Ins.LoadCoins();
        Assert.True(Frames.TickUntil(() => TreasureMgr.Ins.coinsParObj.GetComponentsInChildren<CoinItem>().Length == 5));
    }

    // The opened chest shows the reward model of its type (1 gold, 2 silver, 3 diamond, 4 ruby), one copy per treasure
    // the server gave, the template hidden. With the lid up the copies rise into a row 0.9 apart centred on the reward
    // spot, turned over.
    [Theory]
    [InlineData(3, new[] { -0.9f, 0f, 0.9f })]
    [InlineData(4, new[] { -1.35f, -0.45f, 0.45f, 1.35f })]
    public void OpenedChestLaysItsRewardsOutInACentredRow(int count, float[] xs)
    {
        NetData.treasure = new Treasure { treasureName = "diamond", treasureNumber = count, type = 3 };
        NetData.isNullTreasData = false;
        var handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>("TreasureBoxItem");
        Assert.True(Frames.TickUntil(() => handle.IsDone));
        var box = (GameObject)Object.Instantiate(handle.AssetObject);
        made.Add(box);
        var item = box.GetComponent<TreasureBoxItem>();
        Transform rewards = item.treasureParObj.transform;

        item.SetTreasureType(3);
        Assert.Equal(count, item.currTreasureList.Count);
        Assert.All(new[] { "Gold", "Silver", "Diamond", "Ruby" }, n => Assert.False(rewards.Find(n).gameObject.activeSelf));
        Assert.All(item.currTreasureList, c => Assert.True(c.activeSelf && c.transform.parent == rewards));

        item.treasureTargetPos.localPosition = new Vector3(0f, 1.5f, 0f);
        item.OpenTreaCover();
        EngineLoop.Run(125); // the lid opens in 1 s, the rewards rise in the next
        Assert.Equal(xs, item.currTreasureList.Select(c => (float)Math.Round(c.transform.localPosition.x, 3)));
        Assert.All(item.currTreasureList, c => Assert.Equal((1.5f, 0f), (c.transform.localPosition.y, c.transform.localPosition.z)));
    }

    // A coin of the hunt (the shipped CoinItem) that the walker touches chases them, closing a fifth of the gap to a
    // point 0.7 above them every physics step, and shrinks away over 1 s before it is gone; touched again, its shrink
    // starts over.
    [Fact]
    public void CollectedCoinChasesThePlayerAndShrinksAway()
    {
        player.transform.position = new Vector3(10f, 0f, 0f);
        var handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>("CoinItem");
        Assert.True(Frames.TickUntil(() => handle.IsDone));
        var coin = (GameObject)Object.Instantiate(handle.AssetObject);
        var item = coin.GetComponent<CoinItem>();
        float step = Time.fixedDeltaTime;
        Time.fixedDeltaTime = 0.05f; // one physics step a frame
        try
        {
            item.StartMoveToPlayer(player.transform);
            EngineLoop.Run(2, 0.05f);
            Assert.Equal(3.6f, item.coinChildObj.transform.position.x, 3); // 10 → 8 → 6.4 to go
            EngineLoop.Run(8, 0.05f);
            item.StartMoveToPlayer(player.transform);
            Assert.False(EngineLoop.RunUntil(() => coin == null, 19, 0.05f));
            Assert.True(EngineLoop.RunUntil(() => coin == null, 3, 0.05f));
        }
        finally { Time.fixedDeltaTime = step; }
    }

    // The seeded gallery 020020 (Harbour Market, ahead of the player's place), as the map loads it, spawns coins and chests
    // on its template's spawn points (the seed's treasure settings: 5 to 10 tenths of its 6 points, half of them chests); a
    // chest asks the stand-in for its summary id. The walker enters by the space's button and walks to each treasure: a
    // coin is saved, a chest opened (the stand-in deals its reward), TreatureTipPanel tips each, and the bag
    // (TreasureListPanel from UIMain's treasure button) lists what was tipped.
    [Fact]
    public void ChestsOfASpaceOpenForThePlayerAndFillTheBag()
    {
        SpaceLikesAndViews views = null;   // the space's panel under UIMain, made when the map loads it
        Assert.True(Frames.TickUntil(() => (views = ui.GetUI<UIMain>().likeAndViewsPar.GetComponentsInChildren<SpaceLikesAndViews>(true)
            .FirstOrDefault(v => v.spaceId == "020020")) != null, 30000));
        var space = views.selfSpaceObj.GetComponent<SpaceTemplate>();
        Collider[] Treasures() => space.GetComponentsInChildren<CoinItem_Qi>().Select(c => c.coinCollider)
            .Concat(space.GetComponentsInChildren<ChestItem_Qi>().Select(c => c.chestCollider)).ToArray();
        Click(views.btnEnterOrExitSpace);
        Assert.True(Frames.TickUntil(() => Treasures().Length > 0 && Treasures().All(t => t.enabled), 30000));   // one may fall where the player stands
        Assert.All(Treasures(), t => Assert.Contains(t.transform.parent, space.TreasuresPoints));
        var icons = new HashSet<string>();
        for (Collider[] left; (left = Treasures()).Length > 0;)
        {
            var next = left.OrderBy(t => Vector3.Distance(t.transform.position, player.transform.position)).First();
            WalkTo(next.transform.position);
            Assert.True(Frames.TickUntil(() => next == null));
            var tip = Panel<TreatureTipPanel>().contentTransform.GetChild(0).GetComponent<TreatureTipItem>();
            Assert.StartsWith("+", tip.treatureNumber.text);
            icons.Add(tip.treatureIcon.sprite.name);
        }

        Click(ui.GetUI<UIMain>().TreasureListBtn);
        var bag = Panel<TreasureListPanel>();
        Assert.True(Frames.TickUntil(() => bag.TreasureListContainer.childCount > 0));
        Assert.Subset(bag.TreasureListContainer.GetComponentsInChildren<TreasureListItem>().Select(i => i.treatureIcon.sprite.name).ToHashSet(), icons);
    }

    // Buying roulette chips is a payment. Unpaid (the stand-in's way), the carry-in panel (opened by UICarryChips' confirm)
    // shows the balances, the buy-in starts no round and the dollars stay. Paid (the test's flag), the round starts with
    // the amount, UIRoulette's wheel (the Addressables asset WheelSafe, from the shipped prefab data) spins to a slice and
    // its reward row appears; the carry-in panel opened again settles the round before its bet (posted 3 s after the
    // spin), so the amount comes back whole.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RouletteChipsAreBoughtOnlyWhenPaidAndThenTheWheelSpins(bool paid)
    {
        GameServerStandIn.Flag("buyindollar", paid ? "paid" : "");
        try
        {
            ui.Open2DUI(UIType.UICarryChips);   // entering a roulette space (game type 1)
            Click(Panel<UICarryChips>().btnConfirm);
            var carry = Panel<UIRouletteCarryChips>();
            Assert.True(Frames.TickUntil(() => carry.dollars_Text.text != ""));
            decimal dollars = decimal.Parse(carry.dollars_Text.text, System.Globalization.CultureInfo.InvariantCulture);
            carry.curryChipsInputField.text = "2";
            Click(carry.btnSave);
            var roulette = Panel<UIRoulette>();
            Assert.Equal(paid ? "2" : "", CommonRoulette.totalDollar);
            if (paid)
            {
                Assert.NotEqual("0", CommonRoulette.gameUuid);
                var game = roulette.GetComponentInChildren<GameHandler>();
                Assert.True(Frames.TickUntil(() => game.GetComponentInChildren<WheelHandler>() != null));
                var wheel = game.GetComponentInChildren<WheelHandler>();
                Assert.Equal("WheelSafe(Clone)", wheel.name);
                Click((Button)typeof(GameHandler).GetField("spinButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game));
                Assert.True(wheel.IsSpinning);
                Assert.True(Frames.TickUntil(() => game.RewardContainer.transform.childCount > 0, 20000, true));
                Assert.StartsWith("x", game.RewardContainer.transform.GetChild(0).name);
            }
            else Assert.Equal("0", CommonRoulette.gameUuid);

            ui.Close(UIType.UIRoulette);
            ui.Open2DUI(UIType.UIRouletteCarryChips);
            Assert.True(Frames.TickUntil(() => carry.dollars_Text.text == dollars.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
        finally { GameServerStandIn.Flag("buyindollar", ""); }
    }

    // The carry-in amount must be a number above zero and no larger than the dollars the player holds (the balance the
    // stand-in gave): an empty field, or an amount over the limit or not above zero, is refused with a tip (an amount is
    // reset to the limit) and nothing is bought in.
    [Theory]
    [InlineData("", false)]
    [InlineData("100000", true)]
    [InlineData("0", true)]
    [InlineData("-3", true)]
    public void CarryChipsRefusesAnAmountOutsideTheBalance(string typed, bool resetToLimit)
    {
        ui.Open2DUI(UIType.UIRouletteCarryChips);
        var carry = Panel<UIRouletteCarryChips>();
        Assert.True(Frames.TickUntil(() => carry.dollars_Text.text != ""));
        carry.curryChipsInputField.text = typed;

        Click(carry.btnSave);
        Assert.True(EngineLoop.RunUntil(() => ui.GetUI<UIAnimTip2D>() != null, 10));
        Assert.Equal(typed == "" ? " The Information cannot be empty ." : " Please provide valid details .", ui.GetUI<UIAnimTip2D>().itemPrefab.GetComponent<UITipItem>().textTopTip.text);
        Assert.Equal(resetToLimit ? carry.dollars_Text.text : "", carry.curryChipsInputField.text);
        Assert.Equal("0", CommonRoulette.gameUuid);
        Assert.Null(ui.GetUI<UIRoulette>());
    }
}

// The LorriRo weapon and the die, kits of the scenes: their objects built as a scene holds them.
public class WeaponAndDiceTests : IDisposable
{
    readonly List<Object> made = new List<Object>();
    readonly GameObject prefabs = new GameObject("Prefabs"); // stands for the asset folder: not part of the scene
    readonly float savedFixedStep = Time.fixedDeltaTime;

    public WeaponAndDiceTests() => prefabs.SetActive(false);

    public void Dispose()
    {
        foreach (var o in Enumerable.Reverse(made)) if (o != null) Object.DestroyImmediate(o);
        Object.DestroyImmediate(prefabs);
        EngineLoop.Tick();
        Time.fixedDeltaTime = savedFixedStep;
    }

    GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false); else made.Add(go);
        return go;
    }

    GameObject Prefab(string name) => Make(name, prefabs.transform);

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

    // A thrown die keeps watching while it slides over the table; once it has lain still for about a second it stops and
    // reads the face whose up points most nearly up.
    [Fact]
    public void ThrownDieReadsTheFaceOnTopOnceItLiesStill()
    {
        var die = Prefab("Dice");
        die.AddComponent<Rigidbody>();
        die.AddComponent<BoxCollider>();
        var table = Make("Table").AddComponent<BoxCollider>();
        (table.center, table.size) = (new Vector3(0f, -1f, 0f), new Vector3(1000f, 1f, 1000f));   // under the die where it is thrown
        var faces = new[] { ("1", Vector3.zero), ("6", new Vector3(180f, 0f, 0f)), ("2", new Vector3(90f, 0f, 0f)), ("5", new Vector3(-90f, 0f, 0f)), ("3", new Vector3(0f, 0f, -90f)), ("4", new Vector3(0f, 0f, 90f)) };
        die.AddComponent<DiceCtrl>().sides = faces.Select(f => { var t = Make(f.Item1, die.transform).transform; t.localEulerAngles = f.Item2; return t; }).ToArray();
        var point = Make("ThrowPoint");
        point.transform.eulerAngles = new Vector3(0f, 0f, 90f); // turns face 3 (its +x) up
        var thrower = Make("ThrowDice").AddComponent<ThrowDice>();
        (thrower.dicePrefabObj, thrower.thorwPoints) = (die, new[] { point.transform });
        Time.fixedDeltaTime = 0.05f; // one physics step a frame

        thrower.CreateDices();
        var dice = point.GetComponentInChildren<DiceCtrl>();
        EngineLoop.Run(30, 0.05f);
        Assert.True(dice.isStartDetect && dice.GetComponent<Rigidbody>().velocity.z > 1f);
        Assert.True(EngineLoop.RunUntil(() => !dice.isStartDetect, 240, 0.05f));
        Assert.Equal(3, dice.GetUpSide());
    }

    // A die that rolls on and only slows for a moment (the top of a bounce) as the second's check comes is still moving
    // over that second: it is not read then.
    [Fact]
    public void ADieSlowingForAMomentAtTheSecondsCheckIsNotRead()
    {
        var die = Make("Dice").AddComponent<DiceCtrl>();
        die.sides = new[] { Make("1", die.transform).transform };
        Time.fixedDeltaTime = 0.05f; // one physics step a frame
        die.InitDice();
        for (int step = 0; step < 22; step++)
        {
            die.transform.position += Vector3.forward * (step < 17 ? 0.5f : 0.001f);
            EngineLoop.Tick(0.05f);
        }
        Assert.True(die.isStartDetect);
    }
}

// The player signed in and on the map as the program gets there, and everything it made gone afterwards: the host
// stopped, the scenes' and the kept objects destroyed, the statics the jobs change put back (lists and dictionaries with
// what they held).
sealed class GameSession : IDisposable
{
    static readonly Type[] Statics = { typeof(LocalData), typeof(NetData), typeof(GameStart), typeof(MathCalc), typeof(GameData), typeof(CommonRoulette), typeof(ConstDef) };
    readonly List<(FieldInfo, object, object[])> saved = Statics.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => f.GetValue(null) is var v ? (f, v, Items(v)) : default).ToList();
    static readonly string[] prefKeys = { LocalData.childLoginWinName, NetData.playerNamePre, NetData.passwordPre,   // what the login saves
        LocalData.currLongitudePre, LocalData.currLatitudePre, LocalData.currHeightPre };                           // and the map's place
    readonly string[] prefs = prefKeys.Select(k => PlayerPrefs.GetString(k, k == LocalData.childLoginWinName ? nameof(SelectLoginType) : "")).ToArray();

    static void Build(Scene scene, LoadSceneMode mode) => SceneBuilders.Build(scene.name);

    static object[] Items(object value)
    {
        if (value is System.Collections.IDictionary d) { var items = new List<object>(); var e = d.GetEnumerator(); while (e.MoveNext()) items.Add(e.Entry); return items.ToArray(); }
        return value is System.Collections.IList l && !l.IsFixedSize ? l.Cast<object>().ToArray() : null;
    }

    public GameSession()
    {
        GameServerStandIn.SignIn();   // the stand-in's settings are there
        SceneManager.sceneLoaded += Build;
    }

    // The Login scene, the login panel's platform login with the seeded account, the map and the local player on it.
    public void EnterMap()
    {
        foreach (string key in prefKeys.Skip(3)) PlayerPrefs.SetString(key, "");   // a first start: the account's saved place
        SceneManager.LoadScene("Login");
        EngineLoop.Tick();
        Assert.True(Frames.TickUntil(() => UIMgr.Ins != null && UIMgr.Ins.GetUI<UILogin>() != null, 20000));
        AudioMgr.Ins.Open = false;
        var login = UIMgr.Ins.GetUI<UILogin>().transform.Find(nameof(PlatformLogin)).GetComponent<PlatformLogin>();
        login.gameObject.SetActive(true);
        login.inputUserName.text = "player@example.com";
        login.inputPassword.text = "player-pass";
        login.LoginBtn.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        Assert.True(Frames.TickUntil(() => PlayerRolesMaster.Ins != null && PlayerRolesMaster.Ins.localPlayer != null && !LocalData.isLoading, 60000), "the local player is not on the map");
        // and landed, as a person waits for it: the loading panel gone and the drone handed its controls (the landing's
        // end turns the drone kit on whatever mode was chosen before).
        Assert.True(Frames.TickUntil(() => !(UIMgr.Ins.GetUI<UILoading>() is UILoading l && l.IsOpen)
            && PlayerRolesMaster.Ins.localPlayer.GetComponent<DroneMovement>().enabled, 20000), "the player did not land");
        // The globe's ground streamed in there: the tileset's tile raised from the globe's surface to the place's ground (9 m
        // at the account's place; the Mapbox map has no such tile).
        var tileset = Object.FindObjectOfType<CesiumForUnity.Cesium3DTileset>();
        if (tileset == null || tileset.transform.childCount == 0) return;
        var geo = tileset.GetComponentInParent<CesiumForUnity.CesiumGeoreference>();
        Assert.True(Frames.TickUntil(() => CesiumForUnity.CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(geo.TransformUnityPositionToEarthCenteredEarthFixed(
            new Unity.Mathematics.double3(0, tileset.transform.GetChild(0).localPosition.y, 0))).z > 1, 20000), "the ground did not stream in");
    }

    // The key is down in the next frame, released after it.
    public static void Key(KeyCode key)
    {
        Input.Press(key);
        EngineLoop.Tick();
        Input.Release(key);
        EngineLoop.Tick();
    }

    public void Dispose()
    {
        SceneManager.sceneLoaded -= Build;
        if (NetworkServer.active || NetworkClient.active) NetworkManager.singleton?.StopHost();
        NetworkClient.Shutdown();
        Transport.active = null;
        SceneManager.LoadScene("Empty");
        EngineLoop.Tick();
        foreach (var go in Object.RootGameObjects.ToArray()) Object.DestroyImmediate(go);
        EngineLoop.Tick();
        foreach (var (field, value, items) in saved)
        {
            field.SetValue(null, value);
            if (items == null) continue;
            if (value is System.Collections.IDictionary d) { d.Clear(); foreach (System.Collections.DictionaryEntry e in items) d[e.Key] = e.Value; }
            else { var l = (System.Collections.IList)value; l.Clear(); foreach (var i in items) l.Add(i); }
        }
        for (int i = 0; i < prefKeys.Length; i++) PlayerPrefs.SetString(prefKeys[i], prefs[i]);
        PlayerPrefs.Save();
        Startup.Ins = null;
        GameStart.INSTANCE = null;
        BattleMgr.Ins = null;
    }
}

// The game-server stand-in as the tests reach it (its settings exported, see .ci/run): the seeded account signed in as
// the login would leave it, and the test-only flags.
static class GameServerStandIn
{
    static string Server => Environment.GetEnvironmentVariable("PROGRAM_SERVER") ?? throw new InvalidOperationException("the game-server stand-in's settings are not exported (run the tests through .ci/run)");

    public static void SignIn()
    {
        using var http = new System.Net.Http.HttpClient();
        var reply = http.PostAsync(Server + "/calrinia/game/login", new System.Net.Http.StringContent("{\"email\":\"player@example.com\",\"password\":\"player-pass\"}")).Result;
        var data = Newtonsoft.Json.Linq.JObject.Parse(reply.Content.ReadAsStringAsync().Result)["data"];
        (GameStart.CurrentUserId, GameStart.SessionId, GameStart.username) = (data["id"].ToString(), data["sessionId"].ToString(), data["username"].ToString());
    }

    public static void Flag(string name, string value)
    {
        using var http = new System.Net.Http.HttpClient();
        http.PostAsync(Server + "/test/flags/" + name, new System.Net.Http.StringContent(value)).Result.EnsureSuccessStatusCode();
    }
}
