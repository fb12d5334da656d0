/*
 * Drives the started game through its shop, chest, turret and tech screens, mostly by the same
 * tap, drag and wait lines a player would give, then checks gems, units, cards, saved pages and
 * which objects are active. The static helpers find objects, read store and chest records and push
 * a free claim past its cooldown, so each test body can stay a short script. Chest tests meet the
 * new-turret panels the dialog hands on after it closes, and ConfirmNewTurrets confirms them.
 * Randomness is seeded per test, so rolls repeat from run to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MetaTests : GameTest
{
    /// <summary>
    /// Objects built from a prefab carry the "(Clone)" suffix, so the plain name is tried first and
    /// the suffixed one second.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");

    /// <summary>
    /// GameObject.Find returns only active objects, so this is true only when the object is active
    /// in the hierarchy, not merely present.
    /// </summary>
    static bool Active(string name) => Find(name) != null;

    static ChestDialog ChestDialog => DialogManager.share.chestDialog;

    /// <summary>
    /// Flattens every store category into one sequence; First throws if no entry has the id.
    /// </summary>
    static StoreItemData StoreData(string id) => ShopManager.share.storeDatas.Values.SelectMany(x => x).First(x => x.id == id);

    static IEnumerable<TurretItem> Turrets => ItemManager.inst.Turrets.Values.SelectMany(x => x);

    /// <summary>
    /// Total cards held, summed over every turret of every type and rarity.
    /// </summary>
    static int Cards => Turrets.Sum(x => x.Amount);

    // Moves the last free claim back past the cooldown; the cards see it on the next frame.
    static void EndCooldown(string storeId)
    {
        StoreData(storeId).LastDateTime = DateTime.Now.AddSeconds(-4000);
        Wait(0.05f);
    }

    /// <summary>
    /// Chests keep their own claim time in the chest records, so this overload moves that time
    /// instead of a store entry's.
    /// </summary>
    static void EndCooldown(ChestType type)
    {
        ItemManager.inst.Chests[type].LastDateTime = DateTime.Now.AddSeconds(-4000);
        Wait(0.05f);
    }

    // Taps a shop chest: its dialog opens and the gems drop by the cost, plus any gems inside.
    static void OpenFromShop(string button, int cost)
    {
        // Read before the tap, so the cost and any gems rolled into the chest are both measured
        // against it.
        var gems = ItemManager.Gems;
        Run("tap " + button, "wait 0.3");
        Assert.True(ChestDialog.gameObject.activeSelf, button);
        var name = ItemManager.inst.Consumables[ConsumableItemType.Gem].displayName + " x";
        // Sums the counts on every content line that begins with the gem name and " x"; with 1000
        // gems, a 150 cost and 20 gems inside, 870 is expected.
        var inside = ChestDialog.contentText.text.Split('\n').Where(l => l.StartsWith(name)).Sum(l => int.Parse(l.Substring(name.Length)));
        Assert.Equal(gems - cost + inside, ItemManager.Gems);
        Run("tap ChestCloseButton");
    }

    // Counts the new-turret panels handed on one by one, confirming each.
    static int ConfirmNewTurrets()
    {
        var shown = 0;
        Wait(1.1f);
        // The cap of 40 ends the loop if a panel never closes; each pass waits 0.6 s for the next
        // panel to hand on.
        while (DialogManager.share.unlockNewTurretPanel.gameObject.activeSelf && shown < 40)
        {
            shown++;
            Run("tap TurretConfirmButton", "wait 0.6");
        }
        return shown;
    }

    // Job 9.
    [Fact]
    public void ChestOpensWithItsContentsNewTurretsAndAnAdditionCard()
    {
        StartGame();
        var cards = Cards;
        var locked = Turrets.Where(x => !x.Unlocked).ToList();
        UnityEngine.Random.InitState(2); // the additional card is a new turret
        DialogManager.share.OpenChest(ChestType.Diamond);
        Wait(0.3f);
        Assert.True(ChestDialog.gameObject.activeSelf);
        // A diamond chest adds 30 cards, as the rarity test also requires of every diamond draw.
        Assert.Equal(cards + 30, Cards);
        Assert.Contains(ItemManager.inst.Consumables[ConsumableItemType.Coin].displayName + " x", ChestDialog.contentText.text);
        var lines = ChestDialog.contentText.text.Split('\n').Length;
        Run("tap AdditionButton");
        Assert.Contains("AdManager.ShowVideo Addition Card", Log);
        // The watched video adds one card, which shows as one more content line, and the button
        // hides so it can be used once.
        Assert.Equal(lines + 1, ChestDialog.contentText.text.Split('\n').Length);
        Assert.False(ChestDialog.additionButton.gameObject.activeSelf);
        Run("tap ChestCloseButton");
        Assert.False(ChestDialog.gameObject.activeSelf);
        // Each turret that was locked before the chest and is unlocked now must get exactly one
        // panel after the dialog closes.
        Assert.Equal(locked.Count(x => x.Unlocked), ConfirmNewTurrets());
    }

    // Job 10.
    [Fact]
    public void ShopItemsAreBoughtWithGemsOrClaimedFree()
    {
        StartGame();
        Assert.True(UIController.share.freeMark.activeSelf);
        Run("tap ShopButton", "tap FreeGemButton");
        // The first free claim of the day adds 20 gems without a video; it is the only claim that
        // skips the video.
        Assert.Equal(520, ItemManager.Gems);
        Assert.DoesNotContain("ShowVideo", Log);
        Run("tap UnitItemButton_1");
        // Units item 1 costs 50 gems and adds 500 units to the starting 1000.
        Assert.Equal(470, ItemManager.Gems);
        Assert.Equal(1500, ItemManager.Units);
        EndCooldown("Gem_Free");
        Run("tap FreeGemButton");
        Assert.Contains("AdManager.ShowVideo FreeGems", Log);
        // After the cooldown the next claim needs a video and adds 20 again: 470 + 20 = 490.
        Assert.Equal(490, ItemManager.Gems);
    }

    // Job 11.
    [Fact]
    public void ShopChestsOpenForGemsOrAFreeVideo()
    {
        StartGame();
        // 1000 gems cover the 950 spent on the three paid chests.
        ItemManager.Gems = 1000;
        Run("tap ShopButton");
        OpenFromShop("GoldChestButton", 150);
        OpenFromShop("DiamondChestButton", 500);
        OpenFromShop("KingChestButton", 300);
        OpenFromShop("FreeChestButton", 0);
        // The free chest costs nothing and counts one claim for today.
        Assert.Equal(1, ItemManager.inst.Chests[ChestType.Free].FreeTimesToday);
        Level.CurrentLevel = 5;
        // From level 5 the king chest is free once after a video instead of costing 300.
        OpenFromShop("KingChestButton", 0);
        Assert.Contains("AdManager.ShowVideo Open Chest:King", Log);
    }

    // Job 12.
    [Fact]
    public void TurretPanelUpgradesAndSelectsATurretRebuildingTheBoard()
    {
        StartGame();
        // Two buys place turrets on the board, so plate 0 has a target whose type is reused below.
        Run("wait 1", "tap BuyButton", "tap BuyButton");
        var type = GameManager.share.GetAllTowerPlates()[0].Target.Type;
        var rare = ItemManager.GetTurretItem(type, TurretRarity.Rare);
        rare.Amount = 3;
        Run("tap TurretButton", "tap Card_" + rare.id);
        Assert.True(TurretPanel.inst.infoDialog.gameObject.activeSelf);
        Run("tap UpgradeButton");
        Assert.Equal(2, rare.Lv);
        // Upgrading from level 1 to 2 uses two of the three cards and 50 units.
        Assert.Equal(1, rare.Amount);
        Assert.Equal(950, ItemManager.Units);
        Run("tap SelectButton");
        Assert.Equal(rare, ItemManager.selectedTurrets[type]);
        var ofType = GameManager.share.GetAllTowerPlates().Where(p => p.Target != null && p.Target.Type == type).ToList();
        Assert.NotEmpty(ofType);
        // Selecting swaps the item on every plate of that type, and each keeps the builder's level
        // instead of the turret card's.
        Assert.All(ofType, p => Assert.Equal(rare, p.Target._item));
        Assert.All(ofType, p => Assert.Equal(ItemManager.Builder.Lv, p.Target.Lv));
    }

    // Job 14.
    [Fact]
    public void TechBagEquipsAndUnequipsTechsAndSavesThePage()
    {
        StartGame();
        Run("tap TechButton");
        Assert.True(Active("TechBag_Group_1"));
        Run("drag Damage_Lv1 TechSlot_Group_1_0");
        var slot = TechManager.inst.CurrentPageData.techSlotsDic[TechGroup.Group_1][0];
        Assert.Equal(("Damage", 1), (slot.techId, slot.techLv));
        // The bag counts copies not equipped, so one of two Damage level 1 techs is left.
        Assert.Equal("x1", Find("Damage_Lv1").GetComponent<Technology>().countText.text);
        // Equipping writes the page at once, so loading tech_page_0 already sees it.
        Assert.Equal("Damage", SaveData.Load<TechPageData>("tech_page_0", null).techSlotsDic[TechGroup.Group_1][0].techId);
        Run("tap TechLvToggle_2");
        // Toggle 2 filters the bag to level 2 techs, which hides level 1 entries; toggle 0 shows
        // every level again.
        Assert.False(Active("ShootSpeed_Lv1"));
        Run("tap TechLvToggle_0");
        Assert.True(Active("ShootSpeed_Lv1"));
        Run("drag TechSlot_Group_1_0 TechBag_Group_1");
        // Dragging a slot back to the bag empties the slot and returns the copy to the count.
        Assert.Equal("", slot.techId);
        Assert.Equal("x2", Find("Damage_Lv1").GetComponent<Technology>().countText.text);
        var gemSlot = Find("TechSlot_Group_1_1").GetComponent<TechBagSlot>();
        ItemManager.Gems = 49;
        Run("tap TechSlot_Group_1_1");
        // The gem slot costs 50, so 49 leaves gems, the lock and the gem mark unchanged.
        Assert.Equal((49, false, true), (ItemManager.Gems, gemSlot.Unlocked, gemSlot.unlockGemImage.activeSelf));
        ItemManager.Gems = 50;
        Run("tap TechSlot_Group_1_1");
        Assert.Equal((0, true, false), (ItemManager.Gems, gemSlot.Unlocked, gemSlot.unlockGemImage.activeSelf));
        // The paid unlock is saved on the page as well as shown on the slot.
        Assert.True(SaveData.Load<TechPageData>("tech_page_0", null).techSlotsDic[TechGroup.Group_1][1].isUnlocked);
        Run("tap TechGroupToggle_Group_2");
        Assert.True(Active("TechBag_Group_2"));
        Assert.False(Active("TechBag_Group_1"));
        // Each group has its own bag; switching groups hides the other one.
        Assert.True(Active("OfflineEarning_Lv1"));
    }

    // Job 18.
    [Fact]
    public void NewSlotAndNewTurretPanelsFlyToTheirPlaceAndHandOn()
    {
        // Set before StartGame so the level starts at 2 and its win unlocks slot 1.
        Level.CurrentLevel = 2;
        StartGame();
        Wait(1);
        var slot = (TurretSlot)Map.inst.slotsContainer.plates[1];
        Assert.True(slot.IsLocked);
        GameManager.share.Victory();
        Wait(1.1f);
        var slotPanel = DialogManager.share.unlockNewSlotPanel;
        Assert.True(slotPanel.gameObject.activeSelf);
        // The plate stays hidden while the panel is up and only shows when the slot lands.
        Assert.False(slot.plate.activeSelf);
        Run("tap SlotConfirmButton", "wait 0.25");
        Assert.Equal(0, slotPanel.group.alpha);
        // 0.25 s after confirming, the panel has faded out and the slot image is between its start
        // and end scale, so it is still flying.
        Assert.InRange(slotPanel.slotImage.localScale.x, 0.11f, 0.99f);
        Wait(0.35f);
        Assert.False(slotPanel.gameObject.activeSelf);
        Assert.True(slot.plate.activeSelf);
        // About 0.6 s after the tap the panel closes, the plate shows and the slot opens.
        Assert.False(slot.IsLocked);
        Level.CurrentLevel = 14;
        // A Boss2 chest at level 14 gives common cards of turrets 2 and 3, so a new-turret panel
        // follows the chest.
        DialogManager.share.OpenChest(ChestType.Boss2);
        Run("wait 0.3", "tap ChestCloseButton", "wait 1.1");
        var turretPanel = DialogManager.share.unlockNewTurretPanel;
        Assert.True(turretPanel.gameObject.activeSelf);
        Run("tap TurretConfirmButton", "wait 0.25");
        Assert.Equal(0, turretPanel.group.alpha);
        Assert.InRange(turretPanel.turretImage.transform.localScale.x, 0.11f, 0.99f);
        Wait(0.4f);
        // After the first flight the panel comes back at full alpha, so the next turret is handed
        // on instead of the panel closing.
        Assert.True(turretPanel.gameObject.activeSelf);
        Assert.Equal(1, turretPanel.group.alpha);
        Run("tap TurretConfirmButton", "wait 1.5");
        Assert.False(turretPanel.gameObject.activeSelf);
    }

    [Fact]
    public void BossChestsGiveTheirFixedRewardsOnTheirLevelsOnly()
    {
        StartGame();
        // Names of every consumable type, such as Coin, so Roll can drop them and keep only the
        // fixed non-consumable rewards.
        var consumables = Enum.GetNames(typeof(ConsumableItemType));
        string Roll(ChestType type, int level)
        {
            Level.CurrentLevel = level;
            var content = ChestManager.inst.CalculateChestContent(type);
            Assert.Contains(content, x => x.itemId == "Coin");
            // Sorted ordinally and joined as "idxcount", so each reward set compares as one string
            // regardless of order.
            return string.Join(" ", content.Where(x => !consumables.Contains(x.itemId)).Select(x => x.itemId + "x" + x.count).OrderBy(x => x, StringComparer.Ordinal));
        }
        Assert.Equal("Turret_1_Commonx1 Turret_4_Commonx1", Roll(ChestType.Boss1, 6));
        Assert.Equal("Turret_1_Commonx2 Turret_4_Commonx1", Roll(ChestType.Boss1, 11));
        Assert.Equal("Builderx2 Locationx1 Turret_2_Commonx2 Turret_3_Commonx1", Roll(ChestType.Boss1, 16));
        Assert.Equal("Builderx2 Locationx1 Turret_3_Commonx2 Turret_4_Commonx2", Roll(ChestType.Boss1, 21));
        Assert.Equal("Builderx2 Locationx1 Turret_1_Rarex1 Turret_2_Commonx1 Turret_4_Commonx1", Roll(ChestType.Boss1, 26));
        // Level 7 is not a boss reward level, so only consumables come back.
        Assert.Equal("", Roll(ChestType.Boss1, 7));
        Assert.Equal("Builderx1 Turret_2_Commonx1 Turret_3_Commonx1", Roll(ChestType.Boss2, 14));
        Level.CurrentLevel = 27;
        // At level 27 the turret cards of a Boss1 chest come to five in total.
        Assert.Equal(5, ChestManager.inst.CalculateChestContent(ChestType.Boss1).Where(x => ItemManager.GetTurretItem(x.itemId) != null).Sum(x => x.count));
    }

    [Fact]
    public void ChestCardsCountGuaranteesFollowRarityWeightsAndSkipAMaxedLocation()
    {
        StartGame();
        int Rarity(ChestContentDetail d) => (int)ItemManager.GetTurretItem(d.itemId).rarity;
        List<ChestContentDetail> Draw(ChestType t) => ChestManager.inst.CalculateChestContent(t).Where(x => ItemManager.GetTurretItem(x.itemId) != null).ToList();
        // Twenty diamond draws check the guarantees over many seeds: at least 4 rare and 2 epic
        // among 30 cards, entries sorted by rarity, and each turret listed once.
        for (var i = 0; i < 20; i++)
        {
            var diamond = Draw(ChestType.Diamond);
            Assert.Equal(30, diamond.Sum(x => x.count));
            Assert.InRange(diamond.Where(x => Rarity(x) == 1).Sum(x => x.count), 4, 30);
            Assert.InRange(diamond.Where(x => Rarity(x) == 2).Sum(x => x.count), 2, 30);
            Assert.Equal(diamond.Select(Rarity).OrderBy(r => r), diamond.Select(Rarity));
            Assert.Equal(diamond.Count, diamond.Select(x => x.itemId).Distinct().Count());
        }
        // Free chest: 3 cards, no guarantees, weights common .8, rare .2, epic 0.
        var free = Enumerable.Range(0, 100).SelectMany(_ => Draw(ChestType.Free)).ToList();
        Assert.Equal(300, free.Sum(x => x.count));
        Assert.DoesNotContain(free, x => Rarity(x) == 2);
        // With weight .2 over 300 cards about 60 are rare; 35 to 85 lets the seeded roll vary.
        Assert.InRange(free.Where(x => Rarity(x) == 1).Sum(x => x.count), 35, 85);
        bool Location() => ChestManager.inst.CalculateChestContent(ChestType.Diamond).Any(x => x.itemId == "Location");
        // Of 30 diamond draws at least one has a Location card while Location is below level 5.
        Assert.Contains(true, Enumerable.Range(0, 30).Select(_ => Location()).ToList());
        ItemManager.Location.Lv = 5;
        // At level 5 Location is maxed and never drawn.
        Assert.DoesNotContain(true, Enumerable.Range(0, 30).Select(_ => Location()).ToList());
    }

    [Fact]
    public void FreeShopItemsKeepTheirCooldownDailyCapAndSellOut()
    {
        StartGame();
        var gem = StoreData("Gem_Free");
        // The second tap falls in the cooldown of the first claim and adds nothing.
        Run("tap ShopButton", "tap FreeGemButton", "tap FreeGemButton");
        Assert.Equal(520, ItemManager.Gems);
        // After one of five daily claims, the remaining label reads a count of four.
        Assert.Equal("今日剩余次数4", Find("FreeGemRemaining").GetComponent<Text>().text);
        Assert.True(gem.InCd);
        Assert.True(Active("FreeGemCd"));
        Assert.False(Active("FreeGemVideo"));
        for (var i = 0; i < 5; i++)
        {
            EndCooldown("Gem_Free");
            Run("tap FreeGemButton");
        }
        Assert.Equal(5, gem.FreeTimesToday);
        // Four more claims reach the cap of five: 520 + 4 × 20 = 600; the fifth loop finds the
        // item sold out.
        Assert.Equal(600, ItemManager.Gems);
        Assert.True(Active("FreeGemSoldOut"));
        Assert.False(Active("FreeGemRemaining"));
        Assert.False(Active("FreeGemCd"));
        Run("tap UnitItemButton_1", "tap UnitItemButton_1");
        Assert.Equal(500, ItemManager.Gems);
        Assert.Equal(2000, ItemManager.Units);
        // The free chest is still unclaimed, so the free mark stays on.
        Assert.True(UIController.share.freeMark.activeSelf);
        Run("tap GemItemButton_1");
        // Gem item 1 adds 60 gems and takes no gems.
        Assert.Equal(560, ItemManager.Gems);
        OpenFromShop("FreeChestButton", 0);
        // Only the four claims after the first showed a video.
        Assert.Equal(4, Log.Split("ShowVideo FreeGems").Length - 1);
        Assert.Equal(1, ItemManager.inst.Chests[ChestType.Free].FreeTimesToday);
        // The mark turns off once no free item is left today.
        Assert.False(UIController.share.freeMark.activeSelf);
        ItemManager.Gems = 10;
        Run("tap TechFragmentItemButton_1");
        // With 10 gems the fragment item fails: gems and fragments stay and a "not enough gems"
        // line is logged.
        Assert.Equal(10, ItemManager.Gems);
        Assert.Equal(100, ItemManager.TechFragments);
        Assert.Contains("not enough gems", Log);
    }

    [Fact]
    public void FreeChestsKeepTheirDailyCapAndTheKingChestFallsBackToGems()
    {
        Level.CurrentLevel = 5;
        StartGame();
        var free = ItemManager.inst.Chests[ChestType.Free];
        Run("tap ShopButton");
        for (var i = 0; i < 3; i++)
        {
            EndCooldown(ChestType.Free);
            // The first free chest needs no video, the next two do, and the daily cap is three.
            Run("tap FreeChestButton", "tap ChestCloseButton");
        }
        EndCooldown(ChestType.Free);
        Run("tap FreeChestButton");
        // A fourth free chest does not open.
        Assert.False(ChestDialog.gameObject.activeSelf);
        Assert.Equal(3, free.FreeTimesToday);
        Assert.Equal(2, Log.Split("ShowVideo Open Chest:Free").Length - 1);
        Assert.True(Active("FreeChestSoldOut"));
        var king = ItemManager.inst.Chests[ChestType.King];
        // At level 5 the king chest's daily free claim opens it; its price shows afterwards.
        OpenFromShop("KingChestButton", 0);
        Assert.Equal(1, king.FreeTimesToday);
        Assert.True(Active("KingChestPrice"));
        OpenFromShop("KingChestButton", 300);
        EndCooldown(ChestType.King);
        ItemManager.Gems = 400;
        OpenFromShop("KingChestButton", 300);
        // Ending the king cooldown does not give a second free claim, so the open costs 300.
        Assert.Equal(1, king.FreeTimesToday);
        ItemManager.Gems = 100;
        Run("tap GoldChestButton");
        // 100 gems are less than the gold chest's 150, so the tap neither opens it nor spends
        // anything.
        Assert.False(ChestDialog.gameObject.activeSelf);
        Assert.Equal(100, ItemManager.Gems);
    }

    [Fact]
    public void TechBagCountsUnequippedTechsPerLevelAndKeepsItsFilter()
    {
        StartGame();
        ItemManager.GetTechItem(TechGroup.Group_1, "Damage")[2] = 3;
        ItemManager.GetTechItem(TechGroup.Group_1, "CritRate")[3] = 1;
        Run("tap TechButton");
        var entries = Find("TechBag_Group_1").GetComponent<TechBag>().techParent;
        int Shown() => Enumerable.Range(0, entries.childCount).Count(i => entries.GetChild(i).gameObject.activeSelf);
        string Count(string name) => Active(name) ? Find(name).GetComponent<Technology>().countText.text : "-";
        // Five entries show: Damage levels 1 and 2, CritRate level 3, ShootSpeed level 1 and one
        // more the bag starts with.
        Assert.Equal(("x2", "x3", "x1", "x2", 5), (Count("Damage_Lv1"), Count("Damage_Lv2"), Count("CritRate_Lv3"), Count("ShootSpeed_Lv1"), Shown()));
        Run("tap TechLvToggle_2");
        Assert.Equal(1, Shown());
        Run("drag Damage_Lv2 TechSlot_Group_1_0");
        // Equipping a copy keeps the level 2 filter; two Damage level 2 copies are left, still one
        // entry.
        Assert.Equal(("x2", 1), (Count("Damage_Lv2"), Shown()));
        Run("tap TechLvToggle_0", "drag CritRate_Lv3 TechSlot_Group_1_0");
        // Equipping CritRate's only copy hides its entry, and Damage level 2 comes back from the
        // replaced slot to three copies.
        Assert.Equal(("-", "x3", 4), (Count("CritRate_Lv3"), Count("Damage_Lv2"), Shown()));
    }

    [Fact]
    public void TechSlotsOpenByLevelOrOfferGemsInOrder()
    {
        StartGame();
        Run("tap TechButton");
        TechBagSlot Slot(int i) => Find("TechSlot_Group_1_" + i).GetComponent<TechBagSlot>();
        var slots = TechManager.inst.CurrentPageData.techSlotsDic[TechGroup.Group_1];
        // Slot 1 offers a gem unlock and slot 2 waits for a level, so each shows only its own
        // mark.
        Assert.Equal((true, false), (Slot(1).unlockGemImage.activeSelf, Slot(1).unlockStageText.gameObject.activeSelf));
        Assert.Equal((false, true), (Slot(2).unlockGemImage.activeSelf, Slot(2).unlockStageText.gameObject.activeSelf));
        Assert.Equal("15关解锁", Slot(3).unlockStageText.text);
        Run("drag Damage_Lv1 TechSlot_Group_1_1");
        // A drop on a locked slot is ignored.
        Assert.Equal("", slots[1].techId);
        Level.CurrentLevel = 10;
        Run("tap TechCloseButton", "tap TechButton");
        // At level 10 slot 2 opens, so both marks hide, while slot 3 still shows its level label.
        Assert.Equal((false, false), (Slot(2).unlockGemImage.activeSelf, Slot(2).unlockStageText.gameObject.activeSelf));
        Run("drag Damage_Lv1 TechSlot_Group_1_2");
        Assert.Equal("Damage", slots[2].techId);
        Assert.True(Slot(2).techIcon.gameObject.activeSelf);
        Assert.True(Slot(3).unlockStageText.gameObject.activeSelf);
    }
}
