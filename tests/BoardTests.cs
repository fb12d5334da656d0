/*
 * Runs the tower-and-merge game through GameTest's helpers. StartGame starts it, Run replays input
 * commands (tap, drag, wait, pause, resume, quit) and Wait advances simulated time, while
 * assertions read live state from the game's singletons and the Log text. Each test sets
 * Level.CurrentLevel or other state around StartGame, then checks one area: level flow, buying,
 * dragging, combat, auto actions, offline income, saving or upgrades. The private helpers poll for
 * a condition with a time limit, place turrets and crit rates directly, and fire single shots, so
 * health and coin numbers can be checked exactly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoardTests : GameTest
{
    /// <summary>
    /// These properties are read again on every use, so they follow a Map object that is replaced
    /// during a test, as happens at a new chapter.
    /// </summary>
    static TurretPlate[] Plates => Map.inst.platesContainer.plates;
    static TurretPlate[] Slots => Map.inst.slotsContainer.plates;
    static System.Collections.Generic.List<Enemy> Enemies => GameManager.share.spawnedEnemies;
    /// <summary>
    /// Total card count over every turret's item list; the chest test compares it before and after
    /// a chest opens.
    /// </summary>
    static int Cards => ItemManager.inst.Turrets.Values.SelectMany(l => l).Sum(i => i.Amount);
    /// <summary>
    /// One entry per tower plate, in GetAllTowerPlates order: "Type/Lv", or "-" for an empty plate.
    /// Two boards can then be compared as strings.
    /// </summary>
    static string Board => string.Join(",", GameManager.share.GetAllTowerPlates().Select(p => p.Target ? p.Target.Type + "/" + p.Target.Lv : "-"));

    /// <summary>
    /// Advances simulated time one frame at a time until done is true or max seconds have passed,
    /// then asserts done. A condition that is never met fails the test instead of looping forever.
    /// </summary>
    static void Until(Func<bool> done, float max = 60)
    {
        for (float t = 0; !done() && t < max; t += Program.FrameTime)
            Wait(Program.FrameTime);
        Assert.True(done());
    }

    static void Started() => Until(() => GameManager.share.IsStart);

    static void Buy(int times)
    {
        for (var i = 0; i < times; i++)
            Run("tap BuyButton");
    }

    // Two plates holding equal turrets.
    static (int, int) Pair()
    {
        for (var i = 0; i < Plates.Length; i++)
            for (var j = i + 1; j < Plates.Length; j++)
                if (Plates[i].Target && Plates[i].Target.Equal(Plates[j].Target))
                    return (i, j);
        throw new InvalidOperationException("no equal turrets");
    }

    /// <summary>
    /// Goes through GameManager like a real placement and returns the new turret, so the test keeps
    /// a reference to it after it moves.
    /// </summary>
    static Turret Place(TurretType type, TurretPlate plate, int lv)
    {
        GameManager.share.CreateTurretOnPlate(plate, type, lv);
        return plate.Target;
    }

    /// <summary>
    /// Overwrites the CritRate entry in every level's list of the selected profile, so a later
    /// change of card level cannot bring back another rate. Tests pass 0 of 100 to rule crits out
    /// and 10 of 10 to force one, as the "8!" check shows.
    /// </summary>
    static void CritRate(TurretType type, float value, float max)
    {
        foreach (var list in ItemManager.selectedTurrets[type].profile.propertiesList)
            list[TurretPropertyType.CritRate] = new TurretPropertyValue { value = value, maxValue = max, enableMax = true };
    }

    // One shot as the turret's shot event makes it.
    static void Hit(Turret turret, Enemy enemy)
    {
        // Skips aiming and flight: a pooled bullet of the turret's type is pointed at the enemy
        // and applies its damage at once, so health can be checked right after.
        var bullet = BulletPool.share.GetBullet(turret.bulletType);
        bullet.turret = turret;
        bullet.target = enemy;
        bullet.MakeDamage();
    }

    static void CloseDialogs()
    {
        // Up to ten rounds of waiting 1.2 s and closing one dialog, checked in the order chest,
        // new turret, new slot. It returns at the first round in which none of the three is open.
        for (var i = 0; i < 10; i++)
        {
            Wait(1.2f);
            if (GameObject.Find("ChestDialog"))
                Run("tap ChestCloseButton");
            else if (GameObject.Find("UnlockNewTurretPanel"))
                Run("tap TurretConfirmButton");
            else if (GameObject.Find("UnlockNewSlotPanel"))
                Run("tap SlotConfirmButton");
            else
                return;
        }
    }

    [Fact] // Job 2
    public void LevelSpawnsBothWavesAndVictoryUnlocksTheLevelsSlot()
    {
        Level.CurrentLevel = 4;
        StartGame();
        ItemManager.Builder.Lv = 6;
        Run("tap BuyButton");
        Started();
        // One frame after the round starts, the first wave holds two enemies of 40 health each.
        Wait(Program.FrameTime);
        Assert.Equal(2, Enemies.Count);
        Assert.Equal(40, Enemies[0].currentHp);
        var x = Enemies[0].transform.position.x;
        Wait(1);
        // Enemies walk along +x at about one unit a second; the 0.2 window allows for frame steps.
        Assert.InRange(Enemies[0].transform.position.x - x, .9f, 1.1f);
        Wait(3.2f);
        // About 4.2 s later a second wave has brought the count to five.
        Assert.Equal(5, Enemies.Count);
        // The level-6 turret moves from Plate0 into Slot0 to fight, and the test waits for the win
        // to raise the level to 5.
        Run("drag Plate0 Slot0");
        Until(() => Level.CurrentLevel == 5);
        Assert.Contains("PlayLevelTrack 2 Level_4", Log);
        Assert.Equal("胜利", UIController.share.resultText.text);
        Wait(1.1f);
        // Winning level 4 unlocks Slots[2] but not Slots[1], so the slot that opens depends on the
        // level rather than on the first locked slot.
        Assert.False(Slots[2].IsLocked);
        Assert.True(Slots[1].IsLocked);
        CloseDialogs();
        // With the dialogs closed, level 5 begins by itself within 1.5 s.
        Wait(1.5f);
        Assert.Contains("PlayLevelTrack 1 Level_5", Log);
        Assert.True(GameManager.share.IsStart);
    }

    [Fact] // Job 2 rule: defeat drops one level unless the level starts a chapter; restart a second later
    public void DefeatGoesBackALevelExceptOnAChaptersFirst()
    {
        Level.CurrentLevel = 7;
        StartGame();
        // Nothing is bought, so level 7 is lost; the "PlayLevelTrack 3" entry for Level_7 marks
        // the end of that round.
        Until(() => Log.Contains("PlayLevelTrack 3 Level_7"));
        Assert.Equal(6, Level.CurrentLevel);
        Assert.Empty(Enemies);
        Assert.Equal("失败", UIController.share.resultText.text);
        // The restart comes between 0.9 s and 1.2 s after the loss: it is not logged at 0.9 s but
        // is logged by 1.2 s.
        Wait(.9f);
        Assert.DoesNotContain("PlayLevelTrack 1 Level_6", Log);
        Wait(.3f);
        Assert.Contains("PlayLevelTrack 1 Level_6", Log);
        // Losing level 6 keeps the counter at 6, whereas losing level 7 dropped it to 6.
        Until(() => Log.Contains("PlayLevelTrack 3 Level_6"));
        Assert.Equal(6, Level.CurrentLevel);
    }

    [Fact] // Job 2 rule: boss levels give a Gold chest, a chapter's last a Diamond one and a new chapter
    public void BossLevelsGiveGoldOrOnTheLastDiamondAndANewChapter()
    {
        Level.CurrentLevel = 13;
        StartGame();
        var map = Map.inst;
        // A level-12 Type_4 turret in Slots[0] wins levels 13 to 15 on its own.
        Place(TurretType.Type_4, Slots[0], 12);
        var cards = Cards;
        Until(() => GameObject.Find("ChestDialog"));
        // The chest after level 13 adds 10 cards.
        Assert.Equal(cards + 10, Cards);
        CloseDialogs();
        Until(() => Level.CurrentLevel == 15 && GameManager.share.IsStart);
        // Passing through level 14 keeps the same Map object.
        Assert.Same(map, Map.inst);
        cards = Cards;
        Until(() => GameObject.Find("ChestDialog"));
        // The chest after level 15 adds 30 cards; once it is closed, a new Map object holds level
        // 16.
        Assert.Equal(cards + 30, Cards);
        CloseDialogs();
        Wait(.5f);
        Assert.NotSame(map, Map.inst);
        Assert.Equal(16, Level.CurrentLevel);
        // The slot turret carries over into the new chapter with its type and level unchanged.
        Assert.Equal(TurretType.Type_4, Slots[0].Target.Type);
        Assert.Equal(12, Slots[0].Target.Lv);
    }

    [Fact] // Job 3
    public void BuyPlacesARandomUnlockedTurretAtTheBuildersLevel()
    {
        Level.CurrentLevel = 4;
        StartGame();
        ItemManager.Builder.Lv = 2;
        Assert.False(GameManager.share.IsStart);
        Run("tap BuyButton", "tap BuyButton");
        // Level 4 allows buying before the round starts. Each buy costs 5 coins (200 → 190 for
        // two) and fills the next free plate in order.
        Assert.Equal(190, ItemManager.Coins);
        foreach (var plate in Plates.Take(2))
        {
            Assert.Equal(2, plate.Target.Lv);
            Assert.True(ItemManager.selectedTurrets[plate.Target.Type].Unlocked);
        }
        Assert.Null(Plates[2].Target);
    }

    [Fact] // Job 3 rules
    public void BuyIsRefusedEarlyOnFirstLevelsOrWhenShortAndFreeWhenFull()
    {
        Level.CurrentLevel = 3;
        StartGame();
        // At level 3 a buy before the start is refused, and the coins stay at 200.
        Run("tap BuyButton");
        Assert.Null(Plates[0].Target);
        Assert.Equal(200, ItemManager.Coins);
        Started();
        // 4 coins is below the 5-coin price, so nothing is bought.
        ItemManager.Coins = 4;
        Run("tap BuyButton");
        Assert.Null(Plates[0].Target);
        Assert.Equal(4, ItemManager.Coins);
        ItemManager.Coins = 200;
        // Of the nine taps, eight fill the eight open plates for 8 × 5 = 40 coins. The ninth, with
        // no free plate, costs nothing, leaving 160.
        Buy(9);
        Assert.Equal(8, Plates.Count(p => p.Target));
        Assert.All(Plates.Skip(8), p => Assert.Null(p.Target));
        Assert.Equal(160, ItemManager.Coins);
    }

    [Fact] // Job 4
    public void DragMergesEqualTurretsAndMovesToASlot()
    {
        Level.CurrentLevel = 4;
        StartGame();
        Buy(5);
        // Pair gives i < j, so the turret on the higher-index plate is dragged onto the lower one.
        // Two level-1 turrets merge into level 2 with a particle effect.
        var (to, from) = Pair();
        Run($"drag Plate{from} Plate{to}");
        Assert.Null(Plates[from].Target);
        Assert.Equal(2, Plates[to].Target.Lv);
        Assert.NotNull(Plates[to].GetComponentInChildren<ParticleSystem>());
        var merged = Plates[to].Target;
        // Dragging to a slot moves the same Turret object rather than making a new one.
        Run($"drag Plate{to} Slot0");
        Assert.Same(merged, Slots[0].Target);
        Assert.Null(Plates[to].Target);
        // Raising the Builder to 3 lifts every placed turret, on plates and slots alike, to level
        // 3 by the next frame.
        ItemManager.Builder.Lv = 3;
        Wait(Program.FrameTime);
        Assert.All(GameManager.share.GetAllTowerPlates().Where(p => p.Target), p => Assert.Equal(3, p.Target.Lv));
    }

    [Fact] // Job 4 rules: move, locked plate, swap, merge, recycle hidden below 16, paid from 16
    public void DragMovesSwapsMergesAndRecyclesFromLevel16()
    {
        Level.CurrentLevel = 15;
        StartGame();
        ItemManager.Builder.Lv = 2;
        Buy(5);
        var (i, j) = Pair();
        // The five buys are level-2 turrets on plates 0–4. k is the first of them whose type
        // differs from plate i's; First throws if all five share a type.
        var k = Enumerable.Range(0, 5).First(n => Plates[n].Target.Type != Plates[i].Target.Type);
        var other = Plates[k].Target;
        Run($"drag Plate{k} Plate7");
        Assert.Same(other, Plates[7].Target);
        Assert.Null(Plates[k].Target);
        // Plate 8 is locked, so the drop is refused and the turret snaps back to plate 7's
        // position.
        Run("drag Plate7 Plate8");
        Assert.Same(other, Plates[7].Target);
        Assert.Equal(Plates[7].transform.position, other.transform.position);
        var moved = Plates[i].Target;
        // Turrets of different types swap places; the equal pair then merges on plate 7, raising
        // it from 2 to 3.
        Run($"drag Plate{i} Plate7");
        Assert.Same(moved, Plates[7].Target);
        Assert.Same(other, Plates[i].Target);
        Run($"drag Plate{j} Plate7");
        Assert.Null(Plates[j].Target);
        Assert.Equal(3, moved.Lv);
        var coins = ItemManager.Coins;
        // Below level 16 the recycle plate is hidden, and a drop on it changes nothing.
        Assert.False(Map.inst.recyclePlate.activeSelf);
        Run("drag Plate7 RecyclePlate");
        Assert.Same(moved, Plates[7].Target);
        Assert.Equal(coins, ItemManager.Coins);
        Level.CurrentLevel = 16;
        // The frame wait lets the game react to level 16 before the next drop.
        Wait(Program.FrameTime);
        Run("drag Plate7 RecyclePlate");
        Assert.Null(Plates[7].Target);
        // The recycled turret is destroyed, so it tests false. With a level-3 turret and the
        // Builder at 2, the refund is 20 × 0.7 = 14, doubled once to 28.
        Assert.False(moved);
        // 70% of the cost 20, doubled per level above the Builder's.
        Assert.Equal(coins + 28, ItemManager.Coins);
    }

    [Fact] // Job 5
    public void SlotTurretShootsTheFirstEnemyInRangeAndKillsPayCoins()
    {
        StartGame();
        ItemManager.Builder.Lv = 3;
        // Double income runs on the wall clock, so its end is set ten minutes past DateTime.Now.
        TimeManager.inst.tsDoubleIncome.EndTime = DateTime.Now.AddMinutes(10);
        Started();
        Run("tap BuyButton", "drag Plate0 Slot0");
        var turret = Slots[0].Target;
        var coins = ItemManager.Coins;
        Until(() => turret.targetEnemy);
        var at = turret.transform.position;
        // The first target must be the first live enemy in spawn order within half of DetectRange.
        // Distance is measured flat, with the enemy's height replaced by the turret's.
        Assert.Same(Enemies.First(e => !e.dead && Vector3.Distance(at,
            new Vector3(e.transform.position.x, at.y, e.transform.position.z)) < turret.DetectRange / 2), turret.targetEnemy);
        Until(() => Enemies.Any(e => e.currentHp < 10));
        Assert.NotEmpty(Object.FindObjectsOfType<HitEffect>());
        Assert.NotEmpty(Object.FindObjectsOfType<DamageText>());
        Until(() => Level.CurrentLevel == 2);
        // Bullets return to the pool under PoolRoot, so the whole level leaves only one to three
        // of them, counting inactive ones.
        Assert.InRange(GameObject.Find("PoolRoot").GetComponentsInChildren<BulletBase>(true).Length, 1, 3);
        // Clearing level 1 with double income running pays 20 coins in kills.
        Assert.Equal(coins + 5 * 2 * 2, ItemManager.Coins);
    }

    [Fact] // Job 5 rules: stats by card level with extras from unlockLv, damage by level, crits, splash
    public void HitsDealDamageByLevelCritAndSplash()
    {
        Level.CurrentLevel = 6;
        StartGame();
        Started();
        // Level 6 enemies start at 60 health; after 2.1 s the first three have spawned.
        Wait(2.1f);
        Enemy a = Enemies[0], b = Enemies[1], c = Enemies[2];
        var t = Place(TurretType.Type_1, Plates[0], 1);
        CritRate(TurretType.Type_1, 0, 100);
        // A level-1 Type_1 hit without a crit takes 4 from a and, by splash, from b, while c is
        // out of reach: 56, 56 and 60, compared to three decimals.
        Hit(t, a);
        Assert.Equal(56, a.currentHp, 3);
        Assert.Equal(56, b.currentHp, 3);
        Assert.Equal(60, c.currentHp, 3);
        CritRate(TurretType.Type_1, 10, 10);
        // A forced crit doubles the 4 to 8, shown as "8!", and a lies outside the splash around c.
        Hit(t, c);
        Assert.Equal(52, c.currentHp, 3);
        Assert.Equal(56, a.currentHp, 3);
        Assert.Contains(Object.FindObjectsOfType<DamageText>(), d => d.text.text == "8!");
        CritRate(TurretType.Type_1, 0, 100);
        var profile = ItemManager.selectedTurrets[TurretType.Type_1].profile;
        // Card level 2 raises the damage to 4 × 1.2 = 4.8.
        profile.Lv = 2;
        Hit(t, c);
        Assert.Equal(52 - 4.8, c.currentHp, 3);
        profile.Lv = 3;
        // Card level 3 with a level-2 turret: 4 × 1.4 × 1.2 × 1.5 = 10.08, so a falls from 56 to
        // 45.92.
        t.Lv = 2;
        Hit(t, a);
        Assert.Equal(56 - 4 * 1.4 * 1.2 * 1.5, a.currentHp, 3);
    }

    [Fact] // Job 5 rules: sustained damage ticks by level, slowing wears off, a kill pays once
    public void SustainedDamageTicksAndSlowingWearsOff()
    {
        Level.CurrentLevel = 6;
        StartGame();
        Started();
        Wait(2.1f);
        Enemy a = Enemies[0], c = Enemies[2];
        CritRate(TurretType.Type_2, 0, 100);
        CritRate(TurretType.Type_3, 0, 100);
        // A level-2 Type_2 hit takes 3 at once; a level-1 Type_3 hit slows c.
        Hit(Place(TurretType.Type_2, Plates[0], 2), a);
        Hit(Place(TurretType.Type_3, Plates[1], 1), c);
        Assert.Equal(57, a.currentHp, 3);
        var x = c.transform.position.x;
        Wait(.5f);
        // While slowed, c covers 0.3–0.4 in half a second, against about 0.5 at normal speed
        // later.
        Assert.InRange(c.transform.position.x - x, .3f, .4f);
        Wait(1.7f);
        // By 2.2 s after the hit, ticks have taken a further 4 × 1.5 = 6, so a is at 57 − 6 = 51.
        Assert.Equal(57 - 4 * 1.5, a.currentHp, 3);
        x = c.transform.position.x;
        Wait(.5f);
        Assert.InRange(c.transform.position.x - x, .45f, .55f);
        Hit(Plates[0].Target, a);
        // Coins are read after the repeated Type_2 hit, so only the kills below count.
        var coins = ItemManager.Coins;
        // The level-10 Type_1 shot kills a and, by splash, Enemies[1]; the two kills pay 8. The
        // ticks still due on a add nothing in the next 2.1 s.
        Hit(Place(TurretType.Type_1, Plates[2], 10), a);
        Assert.True(a.dead && Enemies[1].dead);
        Assert.Equal(coins + 2 * 4, ItemManager.Coins);
        Wait(2.1f);
        Assert.Equal(coins + 2 * 4, ItemManager.Coins);
    }

    [Fact] // Job 6
    public void AutoBuyBuysThreeASecondAndAutoMergeMerges()
    {
        Level.CurrentLevel = 4;
        StartGame();
        Started();
        // One second of auto-buy places three turrets for 3 × 5 = 15 coins. Auto-merge must then
        // produce a turret above level 1 within 1.5 s.
        Run("tap AutoBuyButton", "wait 1");
        Assert.Equal(3, Plates.Count(p => p.Target));
        Assert.Equal(185, ItemManager.Coins);
        Run("tap AutoMergeButton");
        Until(() => Plates.Any(p => p.Target && p.Target.Lv > 1), 1.5f);
    }

    [Fact] // Job 7
    public void OfflineDialogOffersCoinsOnReturn()
    {
        Level.CurrentLevel = 12;
        // The offline start is set on the wall clock, 100 minutes back. At level 12 the offer is
        // 100 coins; claiming adds exactly that and closes the dialog.
        TimeManager.OfflineStart = DateTime.Now.AddMinutes(-100);
        StartGame();
        Until(() => GameObject.Find("OfflineDialog"), 6);
        Assert.Equal("100", DialogManager.share.offlineDialog.coinsText.text);
        var coins = ItemManager.Coins;
        Run("tap ClaimButton");
        Assert.Equal(coins + 100, ItemManager.Coins);
        Assert.Null(GameObject.Find("OfflineDialog"));
    }

    [Fact] // Job 7 rules: under 5 minutes nothing, capped at 8 hours, nothing at level 2
    public void OfflineIncomeBounds()
    {
        Level.CurrentLevel = 12;
        StartGame();
        Started();
        // Leaving the game is imitated by pausing, moving the offline start back by the given
        // minutes, and resuming.
        void Away(double minutes)
        {
            Run("pause");
            TimeManager.OfflineStart = DateTime.Now.AddMinutes(-minutes);
            Run("resume");
        }
        Away(4.9);
        Assert.Null(GameObject.Find("OfflineDialog"));
        // 600 minutes is capped at 8 hours, so the offer is 480 — the same one coin per minute
        // that 100 minutes gave.
        Away(600);
        Assert.Equal("480", DialogManager.share.offlineDialog.coinsText.text);
        Run("tap ClaimButton");
        Level.CurrentLevel = 2;
        Away(100);
        Assert.Null(GameObject.Find("OfflineDialog"));
    }

    [Fact] // Job 8: saved on pause (then killed) and on quit, restored at the next start
    public void BoardIsSavedOnPauseAndQuitAndRestored()
    {
        Level.CurrentLevel = 4;
        StartGame();
        Buy(3);
        Run("drag Plate1 Slot0", "pause");
        // Engine.Reset drops the running game as a killed process would, so the next StartGame
        // must rebuild the board from what pause saved.
        var board = Board;
        Engine.Reset();
        StartGame();
        Assert.Equal(board, Board);
        Assert.NotNull(Slots[0].Target);
        Buy(1);
        board = Board;
        Run("quit");
        Engine.Reset();
        StartGame();
        Assert.Equal(board, Board);
        // Plates 0 and 2 kept their turrets when Plate1's moved to Slot0, and the extra buy added
        // one more, giving three.
        Assert.Equal(3, Plates.Count(p => p.Target));
    }

    [Fact] // Job 13
    public void BuilderAndLocationUpgradesFromTheTurretPanel()
    {
        StartGame();
        Started();
        Run("tap BuyButton");
        // With two cards each, one upgrade tap raises the Builder and the Location to level 2.
        ItemManager.Builder.Amount = 2;
        ItemManager.Location.Amount = 2;
        Run("tap TurretButton", "tap BuilderButton", "tap BuilderUpgradeButton");
        Assert.Equal(2, ItemManager.Builder.Lv);
        // The turret already on Plate0 is raised along with the Builder.
        Assert.Equal(2, Plates[0].Target.Lv);
        Run("tap BuilderCloseButton", "tap LocationButton", "tap LocationUpgradeButton");
        Assert.Equal(2, ItemManager.Location.Lv);
        // Location level 2 opens the ninth plate, index 8, and no more.
        Assert.False(Plates[8].IsLocked);
        Assert.True(Plates[9].IsLocked);
        Assert.Equal(800, ItemManager.Units);
    }
}
