/*
 * Drives the game through scripted taps, drags and simulated waits, then checks guides, tracking,
 * sound, chest dialogs, the fly camera, config registration, turret data and saved state. Most
 * tests call StartGame, often with guides on, wait so start-up work runs, then issue commands
 * through Run. Assertions read the shared Log text: Payloads parses its JSON lines, and single
 * calls are checked by slicing the log from its length before the call. Restart quits and clears
 * in-memory state, so anything asserted after it must have come back through SaveData.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class SystemTests : GameTest
{
    /// <summary>
    /// Tests keep the returned guide and read its Step and Finished after each command, so they see
    /// the game moving that same object on.
    /// </summary>
    static GuideData Guide(int id) => GuideManager.inst.guides.Find(g => g.guideId == id);

    /// <summary>
    /// Searched again on every read, so it turns null once the guide mask object is gone; tests use
    /// that to see a guide close.
    /// </summary>
    static GuideMask Mask => UnityEngine.Object.FindObjectOfType<GuideMask>();

    /// <summary>
    /// Gives the turret standing on the named plate or slot object; a null result means the plate
    /// is empty.
    /// </summary>
    static Turret On(string plate) => GameObject.Find(plate).GetComponent<TurretPlate>().Target;

    // Only type 1 can be bought, so bought turrets pair up for the merge steps.
    static void OnlyTypeOneUnlocked()
    {
        foreach (var t in new[] { TurretType.Type_2, TurretType.Type_3, TurretType.Type_4 })
            ItemManager.selectedTurrets[t].Amount = 0;
    }

    // Every command must find its object.
    new void Run(params string[] lines)
    {
        GameTest.Run(lines);
        // The leading newline lets the check catch "no " at the very start of the log as well as
        // after any line break; it scans the whole log, not only these commands' output.
        Assert.DoesNotContain("\nno ", "\n" + Log);
    }

    void Restart()
    {
        Run("quit");
        // The engine reset and a new SelectedTurrets drop in-memory state, so values read after
        // StartGame must have been saved.
        Engine.Reset();
        ItemManager.selectedTurrets = new SelectedTurrets();
        StartGame();
    }

    /// <summary>
    /// Keeps lines that start with the prefix and a space, trims a trailing carriage return, and
    /// parses the rest as JSON. For example "TrackHelper.EventTrack ["gt_startplay",{...}]" gives
    /// an array whose [0] is the event name and [1] its fields. A line whose remainder is not valid
    /// JSON makes JsonNode.Parse throw.
    /// </summary>
    JsonNode[] Payloads(string prefix) => Log.Split('\n').Select(l => l.TrimEnd('\r'))
        .Where(l => l.StartsWith(prefix + " ")).Select(l => JsonNode.Parse(l.Substring(prefix.Length + 1))).ToArray();

    // Job 15: four unequal buys leave no pair, so the merge step points at buying until one exists.
    [Fact]
    public void GuideOneLeadsBuyingMergingAndPlacing()
    {
        StartGame(guides: true);
        Wait(1);
        var guide = Guide(1);
        var types = new[] { TurretType.Type_2, TurretType.Type_3, TurretType.Type_4, TurretType.Type_1 };
        // Step n leaves only types[n-1] with a non-zero amount, so the four buys come out as types
        // 2, 3, 4 and then 1.
        for (var step = 1; step <= 4; step++)
        {
            // On each buy step time is frozen, the mask shows text step-1 (the texts are
            // zero-based), and the buy button holds a Canvas.
            Assert.Equal(step, guide.Step);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(guide.guideTexts[step - 1], Mask.guideText.text);
            Assert.NotNull(UIController.share.buyBtn.GetComponent<Canvas>());
            foreach (var t in types)
                ItemManager.selectedTurrets[t].Amount = t == types[step - 1] ? 1 : 0;
            Run("tap BuyButton");
        }
        Assert.Equal(5, guide.Step);
        Assert.NotNull(UIController.share.buyBtn.GetComponent<Canvas>());
        // After the loop only type 1 has an amount, so these three buys are all type 1, and step 5
        // still does not advance on them.
        Run("tap BuyButton", "tap BuyButton", "tap BuyButton");
        Assert.Equal(5, guide.Step);
        // This drag is the first merge; afterwards the buy button has lost its Canvas and the
        // touch tip is shown.
        Run("drag Plate4 Plate3");
        Assert.Null(UIController.share.buyBtn.GetComponent<Canvas>());
        Assert.True(Mask.touchTip.gameObject.activeSelf);
        // Two level-1s on Plate6 and Plate5 make a second level 2 (step 7), then the two level 2s
        // merge on Plate3 into a level 3 (step 8).
        Run("drag Plate6 Plate5");
        Assert.Equal(7, guide.Step);
        Run("drag Plate5 Plate3");
        Assert.Equal(8, guide.Step);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(guide.guideTexts[7], Mask.guideText.text);
        // Placing that level-3 turret in Slot0 ends the guide: Slot0 shows level 3, time runs at 1
        // and the mask is gone.
        Run("drag Plate3 Slot0");
        Assert.True(guide.Finished);
        Assert.Equal(3, On("Slot0").Lv);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Mask);
        Assert.Null(UIController.share.buyBtn.GetComponent<Canvas>());
        Assert.Contains("TrackHelper.EventTrack [\"gt_guide_step\",{\"guide_type\":1}]", Log);
    }

    // Job 15: guides 3, 5, 6 and 8 move a step on each of their events and finish on the last.
    [Theory]
    [InlineData(3, 3, "tap BuyButton", "drag Plate0 Slot0")]
    [InlineData(7, 5, "tap ShopButton", "tap FreeGemButton", "tap FreeChestButton")]
    [InlineData(8, 6, "tap TurretButton", "tap BuilderButton", "tap BuilderUpgradeButton")]
    [InlineData(11, 8, "tap TurretButton", "tap Card_Turret_1_Rare", "tap SelectButton")]
    public void GuidesStepOnTheirEventsAndFinishOnTheLast(int level, int id, params string[] commands)
    {
        // The starting level picks which guide opens; a builder and a rare type-1 card are stocked
        // before the wait for the cases that tap BuilderUpgradeButton and Card_Turret_1_Rare.
        Level.CurrentLevel = level;
        StartGame(guides: true);
        ItemManager.Builder.Amount = 2;
        ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Rare).Amount = 1;
        Wait(1);
        var guide = Guide(id);
        for (var i = 0; i < commands.Length; i++)
        {
            // Before command i the guide sits at step i+1, unfinished, with time frozen, text i
            // shown and the touch tip active; the last command finishes it rather than moving to a
            // further step.
            Assert.Equal((i + 1, false), (guide.Step, guide.Finished));
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(guide.guideTexts[i], Mask.guideText.text);
            Assert.True(Mask.touchTip.gameObject.activeSelf);
            Run(commands[i]);
        }
        Assert.True(guide.Finished);
        Assert.Null(Mask);
        // The logged guide_type is the level, not the guide id: guide 5 at level 7 logs guide_type
        // 7.
        Assert.Contains("TrackHelper.EventTrack [\"gt_guide_step\",{\"guide_type\":" + level + "}]", Log);
    }

    // Job 16
    [Fact]
    public void EveryTrackingCallReachesBothServices()
    {
        StartGame();
        var tracking = TrackingManager.GetInstance();
        var turret = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common);
        var calls = new (string name, Action call)[]
        {
            ("gt_init_info", tracking.GameInit),
            ("gt_guide_step", () => tracking.FinishTutorial(2)),
            ("gt_startplay", () => tracking.StartLevel(3)),
            ("gt_end_play", () => tracking.LevelSuccess(3)),
            ("gt_end_play", () => tracking.LevelFailed(3)),
            ("gt_ad_button_click", () => tracking.ClickVideo("Shop")),
            ("gt_ad_show", () => tracking.PlayVideoStart("Shop")),
            ("gt_ad_show_end", () => tracking.PlayVideoEnd("Shop")),
            ("gt_get_coins", () => tracking.GetCurrency("Gem", "Shop", 5)),
            ("gt_cost_coins", () => tracking.CostCurrency("Gem", "Shop", 5)),
            ("gt_levelup", () => tracking.LevelUp(turret)),
            ("gt_task_complete", () => tracking.FinishTask("Daily", 1)),
            ("gt_equip_plus", () => tracking.EquipPlus("Gun", 2)),
            ("gt_equip_compose", () => tracking.EquipCompose("Gun", 2, "success")),
            ("gt_upgrade_talent", () => tracking.UpgradeTalent("Power", 2)),
            ("gt_choose_rune", () => tracking.ChooseRuneTalent("Fire")),
        };
        // LevelSuccess and LevelFailed both map to gt_end_play, so the name alone does not tell
        // them apart.
        foreach (var (name, call) in calls)
        {
            // Each call is judged only by what it appended: start marks the log length, so sent
            // holds just this call's lines, which must include the named TrackHelper event and at
            // least one UmengTrack line.
            var start = Log.Length;
            call();
            var sent = Log.Substring(start);
            Assert.Contains("TrackHelper.EventTrack [\"" + name + "\"", sent);
            Assert.Contains("UmengTrack.", sent);
        }
    }

    // Job 17
    [Fact]
    public void SoundsPlayAndTheSwitchesSurviveARestart()
    {
        StartGame();
        var sound = SoundManager.share;
        // Music is already playing right after start, before PlayMusic is called.
        Assert.True(sound.musicSource.isPlaying);
        sound.PlaySound("ButtonClick");
        sound.PlayMusic();
        Assert.True(sound.soundSource.isPlaying);
        Assert.True(sound.musicSource.isPlaying);
        Assert.False(sound.musicSource.mute || sound.soundSource.mute);
        // Turning both switches off mutes both sources at once; ShowDamage is cleared too so its
        // saved value can be checked after the restart.
        sound.IsTurnOnMusic = false;
        sound.IsTurnOnSound = false;
        SaveData.ShowDamage = false;
        Assert.True(sound.musicSource.mute && sound.soundSource.mute);
        Restart();
        // The sound manager is fetched again because Restart builds a new run; its sources come up
        // muted and all three flags read false.
        sound = SoundManager.share;
        Assert.True(sound.musicSource.mute && sound.soundSource.mute);
        Assert.False(sound.IsTurnOnMusic || sound.IsTurnOnSound || SaveData.ShowDamage);
        sound.IsTurnOnMusic = true;
        Assert.False(sound.musicSource.mute);
    }

    // Job 19
    [Fact]
    public void ChestPopsUpWithItsSpineEventWhileTimeStands()
    {
        StartGame();
        Wait(1);
        // Opening a gold chest freezes time, and the content text starts empty.
        DialogManager.share.OpenChest(ChestType.Gold);
        var dialog = DialogManager.share.chestDialog;
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("", dialog.contentText.text);
        // A second later time is still frozen, exactly one log line reads "pop", and the content
        // now shows an amount containing " x".
        Wait(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Single(Log.Split('\n'), l => l.TrimEnd('\r') == "pop");
        Assert.Contains(" x", dialog.contentText.text);
    }

    // Job 20
    [Fact]
    public void FlyCamFollowsTheWaypointCamsPointsInOrder()
    {
        // The route object together with its two child points makes three waypoints; waypoint 0 is
        // the route's own transform, as checked after the loop.
        var route = Kit.Root("Route");
        route.AddComponent<WaypointCam>();
        Kit.Node("Point1", route, new Vector3(0, 0, 40));
        Kit.Node("Point2", route, new Vector3(40, 0, 40));
        var cam = Kit.Root("FlyCam");
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -30);
        var fly = cam.AddComponent<FlyCam>();
        fly.rotateSpeed = 5;
        Kit.Wake(route);
        Kit.Wake(cam);
        // reached[i] holds the first of 400 frames of 0.05 s (20 simulated seconds) at which the
        // camera is within magnitudeMax of waypoint i; 0 means it never got that close.
        var reached = new int[3];
        for (var frame = 1; frame <= 400; frame++)
        {
            Wait(0.05f);
            for (var i = 0; i < 3; i++)
                if (reached[i] == 0 && Vector3.Distance(cam.transform.position, WaypointCam.waypoints[i].position) < fly.magnitudeMax)
                    reached[i] = frame;
        }
        Assert.Equal(route.transform, WaypointCam.waypoints[0]);
        Assert.All(reached, r => Assert.True(r > 0));
        // Strictly rising frames show the points were visited in the order 0, 1, 2.
        Assert.True(reached[0] < reached[1] && reached[1] < reached[2]);
    }

    // Job 21
    [Fact]
    public void ConfiguratorsRegisterTheirProfilesAndRemoveThemselves()
    {
        var root = Kit.Root("Configs");
        // Profiles are added as Epic, Common, Rare, yet the manager is expected to list them as
        // Common, Rare, Epic.
        foreach (var r in new[] { TurretRarity.Epic, TurretRarity.Common, TurretRarity.Rare })
            Kit.Add<TurretConfigurator>("Turret_" + r, root).profile = new TurretProfile { type = TurretType.Type_2, rarity = r };
        var first = new ChestProfile { type = ChestType.Gold, price = 100 };
        var last = new ChestProfile { type = ChestType.Gold, price = 200 };
        // Both settings are for the gold chest; the one added second, price 200, is expected to be
        // the one kept.
        Kit.Add<ChestSetting>("Gold_1", root).profile = first;
        Kit.Add<ChestSetting>("Gold_2", root).profile = last;
        Kit.Wake(root);
        Wait(0.05f);
        Assert.Equal(new[] { TurretRarity.Common, TurretRarity.Rare, TurretRarity.Epic },
            TurretManager.profiles[TurretType.Type_2].Select(p => p.rarity));
        Assert.Equal(200, ChestAssistant.profiles[ChestType.Gold].price);
        // After one frame no configurator or setting component is left in the scene.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TurretConfigurator>());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ChestSetting>());
    }

    // Job 22
    [Fact]
    public void TurretDataGivesStatsCostsAndCardsByLevel()
    {
        var data = ScriptableObject.CreateInstance<TurretData>();
        (data.id, data.rarity, data.lvMax) = (21, TurretRarity.Rare, 3);
        data.upgradeCosts = new[] { 0, 100, 200 };
        data.upgradeCards = new[] { 0, 2, 4 };
        data.baseProperties.Add(new TurretBaseProperty { type = TurretPropertyType.Damage, values = new[] { 10f, 15f } });
        // At level 0 the turret is locked, its damage reads 0 and the next level's damage reads
        // values[0] = 10.
        Assert.False(data.Unlocked);
        Assert.Equal((0, 10), (data.BaseProperties[TurretPropertyType.Damage], data.NextBaseProperties[TurretPropertyType.Damage]));
        data.Lv = 1;
        data.CardAmount = 2;
        // At level 1 with 2 cards the upgrade is open, cost and cards come from index 1 (100 and
        // 2), damage is 10 and the next is 15.
        Assert.True(data.Unlocked && data.Upgrade);
        Assert.Equal((100, 2), (data.UpgradeCosts, data.UpgradeCards));
        Assert.Equal(10, data.BaseProperties[TurretPropertyType.Damage]);
        Assert.Equal(15, data.NextBaseProperties[TurretPropertyType.Damage]);
        data.Lv = 2;
        // At level 2 the 2 cards fall short of upgradeCards[2] = 4; next damage stays 15 because
        // values has no third entry.
        Assert.False(data.Upgrade);
        Assert.Equal(15, data.NextBaseProperties[TurretPropertyType.Damage]);
        data.CardAmount = 4;
        Assert.True(data.Upgrade);
        data.Lv = 3;
        // At lvMax cost and cards read 0 and no upgrade is offered, even with 4 cards.
        Assert.Equal((0, 0), (data.UpgradeCosts, data.UpgradeCards));
        Assert.False(data.Upgrade);
        Assert.Equal(15, data.BaseProperties[TurretPropertyType.Damage]);
        // A new instance with the same id reads level 3 and 4 cards, so Lv and CardAmount are kept
        // by id, not on the instance.
        var same = ScriptableObject.CreateInstance<TurretData>();
        same.id = 21;
        Assert.Equal((3, 4), (same.Lv, same.CardAmount));
    }

    // Job 23; Test turns its offset (-1,1,0) from v1 (1,-1,0) toward the cube's (1,1,0) by 90 degrees times deltaTime.
    [Fact]
    public void DelayShowsItsObjectLaterAndTestCirclesTheMidpoint()
    {
        var root = Kit.Root("Scene");
        var shown = Kit.Node("Shown", root);
        shown.AddComponent<Delay>().delayTime = 1;
        var mover = Kit.Node("Mover", root);
        mover.AddComponent<Test>().cube = Kit.Node("Cube", root, new Vector3(2, 0, 0)).transform;
        Kit.Wake(root);
        // The Delay object starts hidden.
        Assert.False(shown.activeSelf);
        Wait(0.05f);
        // The offset starts at 135 degrees with radius √2; after 0.05 s it has turned 4.5 degrees
        // toward 45, so a = 130.5 degrees and the mover sits near (0.082, 0.075, 0).
        var a = (135 - 90 * 0.05f) * Mathf.Deg2Rad;
        var expected = new Vector3(1 + MathF.Sqrt(2) * MathF.Cos(a), -1 + MathF.Sqrt(2) * MathF.Sin(a), 0);
        Assert.True(Vector3.Distance(expected, mover.transform.position) < 1e-3f, mover.transform.position.ToString());
        // At 0.9 s the 1-second delay has not elapsed; by 1.1 s the object is shown.
        Wait(0.85f);
        Assert.False(shown.activeSelf);
        Wait(0.2f);
        Assert.True(shown.activeSelf);
    }

    // Job 24
    [Fact]
    public void SaveDataKeepsSettingsLoadsDefaultsAndDeletesAll()
    {
        StartGame();
        // The flags read true while no HighFps key exists, and Load returns the given default for
        // a missing key.
        Assert.True(SaveData.ShowDamage && SaveData.HighFps);
        Assert.False(SaveData.KeyExists("HighFps"));
        Assert.Equal(42, SaveData.Load("NoSuchKey", 42));
        SaveData.HighFps = false;
        Level.CurrentLevel = 4;
        var profile = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common).profile;
        profile.Lv = 3;
        // Setting a flag, the level or a profile's level writes to SaveData, so CurrentLevel reads
        // back 4.
        Assert.True(SaveData.KeyExists("HighFps"));
        Assert.False(SaveData.HighFps);
        Assert.Equal(4, SaveData.Load("CurrentLevel", 1));
        // After DeleteAllSaved every reader falls back to its default: HighFps true, level 1, and
        // turret level 1 even on the profile object fetched earlier.
        SaveData.DeleteAllSaved();
        Assert.False(SaveData.KeyExists("CurrentLevel"));
        Assert.True(SaveData.HighFps);
        Assert.Equal(1, Level.CurrentLevel);
        Assert.Equal(1, profile.Lv);
    }

    // Rules: guide 2's tip follows the total turret level, not the step; a single level-3 turret jumps to step 8.
    [Fact]
    public void GuideTwoTipFollowsTotalLevelAndEndsOnMergeIntoSlot()
    {
        Level.CurrentLevel = 2;
        // Boards are saved before StartGame so the run starts with a level-3 turret in the battle
        // zone and a level-2 one in the merge zone.
        SaveData.Save("BattleZone_", new[] { new TurretPlateSaved { type = TurretType.Type_1, lv = 3 } });
        SaveData.Save("MergeZone", new[] { new TurretPlateSaved { type = TurretType.Type_1, lv = 2 } });
        StartGame(guides: true);
        OnlyTypeOneUnlocked();
        Wait(1);
        var guide = Guide(2);
        string Tip() => Mask.guideText.text;
        // The tip text runs ahead of the step: step 1 shows text 2 and step 3 shows text 5,
        // skipping text 4.
        Assert.Equal((1, guide.guideTexts[2]), (guide.Step, Tip()));
        Run("tap BuyButton");
        Assert.Equal((2, guide.guideTexts[3]), (guide.Step, Tip()));
        Run("tap BuyButton");
        Assert.Equal((3, guide.guideTexts[5]), (guide.Step, Tip()));
        // Plate2 onto Plate1 makes a level 2; Plate1 onto Plate0 then merges it with the saved
        // level 2 into a single level 3, jumping from step 4 to step 8.
        Run("drag Plate2 Plate1");
        Assert.Equal((4, guide.guideTexts[6]), (guide.Step, Tip()));
        Run("drag Plate1 Plate0");
        Assert.Equal((8, guide.guideTexts[7]), (guide.Step, Tip()));
        Assert.False(guide.Finished);
        // Slot0 already holds the saved level 3, so dropping another level 3 on it gives level 4
        // and finishes the guide.
        Run("drag Plate0 Slot0");
        Assert.True(guide.Finished);
        Assert.Equal(4, On("Slot0").Lv);
        Assert.Equal(1, Time.timeScale);
    }

    // Rules: guide 2 also starts when slot 0 reaches level 3 after several enemies fell in one frame.
    [Fact]
    public void GuideTwoStartsAfterEnemiesHaveFallen()
    {
        Level.CurrentLevel = 2;
        SaveData.Save("MergeZone", new[] { new TurretPlateSaved { type = TurretType.Type_1, lv = 3 } });
        StartGame(guides: true);
        // The 5.5 s wait lets enemies spawn before two of them are hit for 100 in the same frame
        // by the Plate0 turret.
        Wait(5.5f);
        var enemies = GameManager.share.spawnedEnemies.ToArray();
        enemies[0].Attacked(100, false, On("Plate0"));
        enemies[1].Attacked(100, false, On("Plate0"));
        Wait(1);
        Assert.Equal(3, GameManager.share.RemainingEnemies);
        // Moving the saved level-3 turret into Slot0 then opens guide 2 at step 1 with time
        // frozen.
        Run("drag Plate0 Slot0");
        Wait(0.1f);
        Assert.Equal((1, 0f), (Guide(2).Step, Time.timeScale));
        Assert.NotNull(Mask);
    }

    // Rules: Guide() moves guide 4 only at steps 1-2; a button of another guide only marks that one finished.
    [Fact]
    public void ButtonGuidesAdvanceOnlyAtFirstStepsAndFinishOnTheirButton()
    {
        Level.CurrentLevel = 6;
        StartGame(guides: true);
        ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common).Amount = 5;
        ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Rare).Amount = 1;
        Wait(1);
        var guide = Guide(4);
        Assert.Equal((1, 0f), (guide.Step, Time.timeScale));
        Run("tap TurretButton");
        Assert.Equal(2, guide.Step);
        Assert.NotNull(GameObject.Find("Card_Turret_1_Common").GetComponent<Canvas>());
        Run("tap Card_Turret_1_Rare");
        Assert.Equal(3, guide.Step);
        // The rare card's SelectButton finishes guide 8 and logs guide_type 11, its level in the
        // theory cases, while guide 4 stays at step 3 with the mask up.
        Run("tap SelectButton", "tap InfoCloseButton", "tap Card_Turret_1_Common");
        Assert.Equal(3, guide.Step);
        Assert.True(Guide(8).Finished);
        Assert.False(guide.Finished);
        Assert.NotNull(Mask);
        Assert.Contains("TrackHelper.EventTrack [\"gt_guide_step\",{\"guide_type\":11}]", Log);
        // UpgradeButton ends guide 4 and removes the mask, yet time stays frozen until the info
        // and turret panels are closed.
        Run("tap UpgradeButton");
        Assert.True(guide.Finished);
        Assert.Null(Mask);
        Assert.Equal(0, Time.timeScale);
        Run("tap InfoCloseButton", "tap TurretPanelCloseButton");
        Assert.Equal(1, Time.timeScale);
    }

    // Rules: guide 7 ignores the panel buttons and ends on auto-merge with time running.
    [Fact]
    public void GuideSevenEndsOnAutoMergeOnly()
    {
        Level.CurrentLevel = 9;
        StartGame(guides: true);
        Wait(1);
        var guide = Guide(7);
        // While guide 7 waits, the auto-merge button holds a Canvas; opening and closing the
        // turret panel leaves it at step 1 with time frozen.
        Assert.NotNull(UIController.share.autoMergeBtn.GetComponent<Canvas>());
        Run("tap TurretButton", "tap TurretPanelCloseButton");
        Assert.Equal((1, false, 0f), (guide.Step, guide.Finished, Time.timeScale));
        // Auto-merge finishes the guide, restores time and starts the auto-merge timer.
        Run("tap AutoMergeButton");
        Assert.True(guide.Finished);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Mask);
        Assert.True(TimeManager.inst.tsAutoMerge.RemainingTime > 0);
    }

    // Rules: tracking payloads are real JSON with the expected fields and values.
    [Fact]
    public void TrackingPayloadsCarryTheirFields()
    {
        StartGame();
        Wait(1);
        // Init logs one gt_init_info for each currency, in the order Coin, Gem, Unit, each
        // carrying the current balance.
        var init = Payloads("TrackHelper.EventTrack").Where(p => (string)p[0] == "gt_init_info").ToArray();
        Assert.Equal(new[] { "Coin", "Gem", "Unit" }, init.Select(p => (string)p[1]["coin_type"]));
        Assert.Equal(new[] { ItemManager.Coins, ItemManager.Gems, ItemManager.Units }, init.Select(p => (int)p[1]["coin_left"]));
        // The Umeng init payload has exactly one field, lev, which is the builder's level.
        var umengInit = Payloads("UmengTrack.EventTrack").Single(p => (string)p[0] == "gt_init_info");
        Assert.Equal(ItemManager.Builder.Lv, (int)umengInit[1]["lev"]);
        Assert.Single(umengInit[1].AsObject());
        var start = Payloads("TrackHelper.EventTrack").Single(p => (string)p[0] == "gt_startplay");
        Assert.Equal("Level_1", (string)start[1]["level_id"]);
        Assert.Contains("UmengTrack.PlayLevelTrack 1 Level_1", Log);
        var gems = ItemManager.Gems;
        // The free gem adds 20; the Umeng value event carries 20 as its third element and leaves
        // coin_num out of its field object.
        Run("tap ShopButton", "tap FreeGemButton");
        Assert.Equal(gems + 20, ItemManager.Gems);
        var got = Payloads("TrackHelper.EventTrack").Single(p => (string)p[0] == "gt_get_coins")[1];
        Assert.Equal(("Gem", "Free For Video", 20), ((string)got["coin_type"], (string)got["method"], (int)got["coin_num"]));
        var value = Payloads("UmengTrack.EventValueTrack").Single();
        Assert.Equal((20, false), ((int)value[2], value[1].AsObject().ContainsKey("coin_num")));
        var turret = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common);
        turret.Amount = 5;
        // Upgrading the common type-1 card logs gt_levelup with its display name and the new level
        // 2.
        Run("tap ShopCloseButton", "tap TurretButton", "tap Card_Turret_1_Common", "tap UpgradeButton");
        var up = Payloads("TrackHelper.EventTrack").Single(p => (string)p[0] == "gt_levelup")[1];
        Assert.Equal((turret.displayName, 2), ((string)up["Name"], (int)up["Lv"]));
        Assert.Contains("UmengTrack.LevelUpTrack 2", Log);
        // Passing 0 as the second argument reports "fail", while the one-argument call reports
        // "success".
        TrackingManager.GetInstance().PlayVideoEnd("Shop", 0);
        TrackingManager.GetInstance().PlayVideoEnd("Shop");
        Assert.Equal(new[] { "fail", "success" }, Payloads("UmengTrack.EventTrack")
            .Where(p => (string)p[0] == "gt_ad_show_end").Select(p => (string)p[1]["result"]));
    }

    // Rules: the saved board keeps its nulls by index, the tech page and a boost's end time survive a restart.
    [Fact]
    public void BoardTechPageAndTimesRoundTripThroughSaveData()
    {
        // The saved array has null at index 0, so Plate0 starts empty and Plate1 holds the level-3
        // type-2 turret.
        SaveData.Save("MergeZone", new[] { null, new TurretPlateSaved { type = TurretType.Type_2, lv = 3 } });
        StartGame();
        Assert.Null(On("Plate0"));
        Assert.Equal((TurretType.Type_2, 3), (On("Plate1").Type, On("Plate1").Lv));
        var page = TechManager.inst.CurrentPageData;
        page.techSlotsDic[TechGroup.Group_2][0] = new TechSlotData { isUnlocked = true, techId = "EnemyBlood", techLv = 2 };
        // The edited tech slot is flushed to the page before the restart.
        page.Flush();
        Run("tap AutoMergeButton");
        var end = TimeManager.inst.tsAutoMerge.EndTime;
        Restart();
        // After the restart the merge zone is saved as 12 entries with only index 1 set, so the
        // nulls keep their places.
        var board = SaveData.Load<TurretPlateSaved[]>("MergeZone", null);
        Assert.Equal(12, board.Length);
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 12).Where(i => board[i] != null));
        Assert.Equal(3, On("Plate1").Lv);
        var slot = TechManager.inst.CurrentPageData.techSlotsDic[TechGroup.Group_2][0];
        Assert.Equal(("EnemyBlood", 2), (slot.techId, slot.techLv));
        Assert.Equal(4, TechManager.inst.CurrentPageData.techSlotsDic[TechGroup.Group_1].Count);
        // The boost keeps its end time, so between 1 and 300 s remain, while the unused auto-buy
        // timer reads 0.
        Assert.Equal(end, TimeManager.inst.tsAutoMerge.EndTime);
        Assert.InRange(TimeManager.inst.tsAutoMerge.RemainingTime, 1, 300);
        Assert.Equal(0, TimeManager.inst.tsAutoBuy.RemainingTime);
    }
}
