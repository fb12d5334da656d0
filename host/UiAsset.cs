/*
 * Builds the "UI" prefab once and registers it as an asset. One root holds UIController,
 * DialogManager and a UiHook, plus two canvases. The main canvas carries the level screen, shop,
 * turret panel and tech bag; the dialog canvas carries the chest, offline, unlock and turret
 * sub-dialogs. Btn, Label and Tgl place each widget at a local pixel position, and Dialog makes
 * panels start inactive. Shop and chest widgets get names built from their ids and types, since
 * Program finds objects by name. UiHook wires buttons that call no panel method and renames the
 * tech bag's run-time copies in its Start.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "UI" prefab the level scene instantiates: the level screen (UIController), the dialogs
/// (DialogManager), the shop, the turret panel and the tech bag, built in code with blank art.
/// Positions are screen pixels (1080x1920); panels and dialogs start inactive.
/// </summary>
public static class UiAsset
{
    // Store items as ShopManager's storeDatas hold them: type, id, object name (the first is the free gem).
    static readonly (StoreItemType type, string id, string name)[] StoreItems =
    {
        (StoreItemType.Gem, "Gem_Free", "FreeGem"),
        (StoreItemType.Gem, "Gem_1", "GemItem_1"),
        (StoreItemType.Unit, "Unit_1", "UnitItem_1"),
        (StoreItemType.TechFragment, "TechFragment_1", "TechFragmentItem_1"),
    };

    /// <summary>
    /// Only Gold and Diamond become StoreChest entries; the free and king chests get their own
    /// widgets in Shop.
    /// </summary>
    static readonly ChestType[] StoreChests = { ChestType.Gold, ChestType.Diamond };

    public static void Register()
    {
        // The chest's open animation lasts 0.5 s and raises "pop" at 0.2 s. Both names must match
        // the openAnimationName and eventName set on the chest below.
        SkeletonAnimation.AddAnimation("open", 0.5f, (0.2f, "pop"));
        // Registered under "UI" only at the end, after every field is set.
        var ui = Engine.CreatePrefab("UI");
        var controller = ui.AddComponent<UIController>();
        var dialogs = ui.AddComponent<DialogManager>();
        var hook = ui.AddComponent<UiHook>();
        // The dialog camera is a child of the prefab and is handed to DialogManager.
        dialogs.dialogCamera = Kit.Add<Camera>("DialogCamera", ui);
        var main = controller.mainCanvas = Kit.Add<Canvas>("MainCanvas", ui);
        var top = controller.dialogCanvas = Kit.Add<Canvas>("DialogCanvas", ui);
        // Both canvases get a GraphicRaycaster.
        main.gameObject.AddComponent<GraphicRaycaster>();
        top.gameObject.AddComponent<GraphicRaycaster>();
        var m = main.gameObject;

        // x 540 is the middle of the 1080-pixel width. The bottom row holds the turret (200), buy
        // (540) and shop (880) buttons.
        controller.buyBtn = Btn("BuyButton", m, 540, 150);
        controller.costText = Label("CostText", m, 540, 90);
        controller.turretBtn = Btn("TurretButton", m, 200, 150);
        controller.shopBtn = Btn("ShopButton", m, 880, 150);
        // Local to the shop button, 50 right and 50 up of it.
        controller.freeMark = Kit.Node("FreeMark", controller.shopBtn.gameObject, new Vector3(50, 50));
        controller.autoMergeBtn = Btn("AutoMergeButton", m, 100, 400);
        controller.autoBuyBtn = Btn("AutoBuyButton", m, 980, 400);
        controller.coinsText = Label("CoinsText", m, 540, 1850);
        controller.levelText = Label("LevelText", m, 540, 1780);
        controller.resultText = Label("ResultText", m, 540, 960);
        controller.resultText.gameObject.SetActive(false);
        // The tech and fight-boss buttons name UiHook methods by string, so the strings must match
        // OpenTechBag and FightBoss.
        var techButton = Btn("TechButton", m, 100, 600);
        Btn("FightBossButton", m, 880, 1700).onClick.AddPersistentListener(hook, "FightBoss");

        // The shop and turret panel sit on the main canvas and start inactive, while the turret
        // panel's sub-dialogs go on the dialog canvas further down.
        controller.shopPanel = Shop(m);
        var turrets = controller.turretPanel = Dialog<TurretPanel>("TurretPanel", m);
        // TechBag builds the panel and hides it itself. The hook keeps it so OpenTechBag and
        // CloseTechBag can reach it.
        var bag = hook.techBagPanel = TechBag(m);
        techButton.onClick.AddPersistentListener(hook, "OpenTechBag");
        // The close button is a child of the bag panel, so it shows only with the bag.
        Btn("TechCloseButton", bag.gameObject, 1000, 1800).onClick.AddPersistentListener(hook, "CloseTechBag");

        var t = top.gameObject;
        // The chest dialog sits on the dialog canvas; its Chest carries an Image and the skeleton
        // animation component.
        var chest = dialogs.chestDialog = Dialog<ChestDialog>("ChestDialog", t);
        var chestGo = Kit.Node("Chest", chest.gameObject, new Vector3(540, 1100));
        chest.chest = chestGo.AddComponent<Chest>();
        chest.chest.image = chestGo.AddComponent<Image>();
        chest.chest.openAnimationName = "open";
        chest.chest.eventName = "pop";
        chestGo.AddComponent<SkeletonAnimationNotScaleTime>().unscaledTime = true;
        chest.contentText = Label("ChestContentText", chest.gameObject, 540, 800);
        chest.closeButton = Btn("ChestCloseButton", chest.gameObject, 540, 400);
        chest.additionButton = Btn("AdditionButton", chest.gameObject, 540, 550);

        var offline = dialogs.offlineDialog = Dialog<OfflineDialog>("OfflineDialog", t);
        offline.coinsText = Label("OfflineCoinsText", offline.gameObject, 540, 1000);
        offline.claimButton = Btn("ClaimButton", offline.gameObject, 540, 700);

        // Each unlock panel carries a CanvasGroup for its group field. The turret panel keeps its
        // Image, while the slot panel keeps only its image's transform.
        var newTurret = dialogs.unlockNewTurretPanel = Dialog<UnlockNewTurretPanel>("UnlockNewTurretPanel", t);
        newTurret.group = newTurret.gameObject.AddComponent<CanvasGroup>();
        newTurret.turretImage = Kit.Add<Image>("NewTurretImage", newTurret.gameObject);
        newTurret.confirmButton = Btn("TurretConfirmButton", newTurret.gameObject, 540, 600);

        var newSlot = dialogs.unlockNewSlotPanel = Dialog<UnlockNewSlotPanel>("UnlockNewSlotPanel", t);
        newSlot.group = newSlot.gameObject.AddComponent<CanvasGroup>();
        newSlot.slotImage = Kit.Add<Image>("NewSlotImage", newSlot.gameObject).transform;
        newSlot.confirmButton = Btn("SlotConfirmButton", newSlot.gameObject, 540, 600);

        // The card prefab has a Button, an Image and a "CardText" label; the turret panel makes
        // its cards from it.
        var card = Engine.CreatePrefab("Card");
        card.AddComponent<Button>();
        card.AddComponent<Image>();
        Kit.Label("CardText", card);
        turrets.cardPrefab = card;
        // Four containers, one per turret type index 0 to 3 as GameData builds them, stepping down
        // from y 1500 by 250: 1500, 1250, 1000 and 750.
        turrets.cardContainers = new TurretCardContainer[4];
        for (var i = 0; i < 4; i++)
            turrets.cardContainers[i] = new TurretCardContainer
                { cardParent = Kit.Node("CardContainer_" + i, turrets.gameObject, new Vector3(540, 1500 - 250 * i)).transform };
        // builder keeps only the button's transform, while location keeps the Button itself.
        turrets.builder = Btn("BuilderButton", turrets.gameObject, 300, 300).transform;
        turrets.location = Btn("LocationButton", turrets.gameObject, 780, 300);
        turrets.closeButton = Btn("TurretPanelCloseButton", turrets.gameObject, 1000, 1800);

        // The info, builder and location dialogs belong to the turret panel but sit on the dialog
        // canvas.
        var info = turrets.infoDialog = Dialog<TurretInfoDialog>("TurretInfoDialog", t);
        info.infoText = Label("TurretInfoText", info.gameObject, 540, 1100);
        info.upgradeBtn = Btn("UpgradeButton", info.gameObject, 340, 700);
        info.selectBtn = Btn("SelectButton", info.gameObject, 740, 700);
        info.closeButton = Btn("InfoCloseButton", info.gameObject, 900, 1400);

        var builder = turrets.builderDialog = Dialog<TurretBuilderDialog>("TurretBuilderDialog", t);
        builder.infoText = Label("BuilderInfoText", builder.gameObject, 540, 1100);
        builder.upgradeButton = Btn("BuilderUpgradeButton", builder.gameObject, 540, 700);
        builder.closeButton = Btn("BuilderCloseButton", builder.gameObject, 900, 1400);

        var location = turrets.locationDialog = Dialog<TurretLocationDialog>("TurretLocationDialog", t);
        var l = location.gameObject;
        location.currentLvText = Label("LocationLvText", l, 540, 1200);
        location.descriptionText = Label("LocationDescText", l, 540, 1100);
        // The card and cost labels are children of costsParent, so they show and hide with it.
        location.costsParent = Kit.Node("LocationCosts", l, new Vector3(540, 900));
        location.cardAmountText = Label("LocationCardText", location.costsParent, 400, 900);
        location.upgradeCostText = Label("LocationCostText", location.costsParent, 680, 900);
        location.upgradeButton = Btn("LocationUpgradeButton", l, 540, 700);
        // This label goes straight on the upgrade button with no position, so it sits at the
        // button's own place.
        location.buttonText = Kit.Label("LocationUpgradeText", location.upgradeButton.gameObject);
        // The close button calls the location dialog's own CloseBtnClick, named by string.
        Btn("LocationCloseButton", l, 900, 1400).onClick.AddPersistentListener(location, "CloseBtnClick");

        Engine.RegisterAsset("UI", ui);
    }

    static ShopPanel Shop(GameObject parent)
    {
        // Store items form a row at y 1500 with x 180, 420, 660 and 900. The chests form a row at
        // y 1100: free at 180, king at 420, gold at 660 and diamond at 900.
        var shop = Dialog<ShopPanel>("ShopPanel", parent);
        var s = shop.gameObject;
        shop.storeItems = new StoreItem[StoreItems.Length];
        for (var i = 0; i < StoreItems.Length; i++)
        {
            var (type, id, name) = StoreItems[i];
            var item = shop.storeItems[i] = Kit.Node(name, s, new Vector3(180 + 240 * i, 1500)).AddComponent<StoreItem>();
            var go = item.gameObject;
            // Splitting on '_' keeps the tail at the end: "GemItem_1" gives "GemItemName_1" and
            // "GemItemButton_1", and "FreeGem" has no tail, giving "FreeGemName".
            var n = name.Split('_');
            var tail = n.Length > 1 ? "_" + n[1] : "";
            item.type = type;
            item.itemId = id;
            item.chestImage = go.AddComponent<Image>();
            item.nameText = Label(n[0] + "Name" + tail, go, 0, 80);
            item.amountText = Label(n[0] + "Amount" + tail, go, 0, 40);
            item.pricePanel = Kit.Node(n[0] + "Price" + tail, go);
            item.priceText = Label(n[0] + "PriceText" + tail, item.pricePanel, 0, -40);
            item.videoPanel = Kit.Node(n[0] + "Video" + tail, go);
            item.freeRemainingText = Label(n[0] + "Remaining" + tail, go, 0, -80);
            item.cdPanel = Kit.Node(n[0] + "Cd" + tail, go);
            item.cdText = Label(n[0] + "CdText" + tail, item.cdPanel, 0, -40);
            item.soldOutPanel = Kit.Node(n[0] + "SoldOut" + tail, go);
            item.getButton = Btn(n[0] + "Button" + tail, go, 0, -120);
        }
        // The free gem is entry 0, matching "Gem_Free" as the first StoreItems row.
        shop.freeGemItem = shop.storeItems[0];

        var free = shop.freeChest = Kit.Node("FreeChest", s, new Vector3(180, 1100)).AddComponent<StoreFreeChest>();
        var f = free.gameObject;
        free.getButton = Btn("FreeChestButton", f, 0, -120);
        free.remainingTimesText = Label("FreeChestRemaining", f, 0, -80);
        free.cdText = Label("FreeChestCdText", f, 0, -40);
        // The video tag is nested one level under its own "FreeChestVideo" node.
        free.videoTag = Kit.Node("FreeChestVideoTag", Kit.Node("FreeChestVideo", f));
        free.soldOutTag = Kit.Node("FreeChestSoldOut", f);

        // The king chest keeps its parts on its own component, with the price and cd labels each
        // under their own node.
        var king = Kit.Node("KingChest", s, new Vector3(420, 1100)).AddComponent<StoreKingChest>();
        var k = king.gameObject;
        king.getButton = Btn("KingChestButton", k, 0, -120);
        king.videoTag = Kit.Node("KingChestVideoTag", k);
        king.unlockLevelTag = Kit.Node("KingChestLockTag", k);
        king.priceText = Label("KingChestPriceText", Kit.Node("KingChestPrice", k), 0, -40);
        king.cdText = Label("KingChestCdText", Kit.Node("KingChestCd", k), 0, -80);

        shop.storeChests = new StoreChest[StoreChests.Length];
        for (var i = 0; i < StoreChests.Length; i++)
        {
            var type = StoreChests[i];
            // Names start with the enum name: Gold gives "GoldChest", "GoldChestName" and
            // "GoldChestButton".
            var chest = shop.storeChests[i] = Kit.Node(type + "Chest", s, new Vector3(660 + 240 * i, 1100)).AddComponent<StoreChest>();
            var c = chest.gameObject;
            var p = type + "Chest";
            chest.type = type;
            chest.chestImage = c.AddComponent<Image>();
            chest.nameText = Label(p + "Name", c, 0, 80);
            chest.descText = Label(p + "Desc", c, 0, 40);
            chest.pricePanel = Kit.Node(p + "Price", c);
            chest.priceText = Label(p + "PriceText", chest.pricePanel, 0, -40);
            chest.videoPanel = Kit.Node(p + "Video", c);
            chest.freeRemainingText = Label(p + "Remaining", c, 0, -80);
            chest.cdPanel = Kit.Node(p + "Cd", c);
            chest.cdText = Label(p + "CdText", chest.cdPanel, 0, -40);
            chest.soldOutPanel = Kit.Node(p + "SoldOut", c);
            // freeLevelText is a plain node, not a Text.
            chest.freeLevelText = Kit.Node(p + "FreeLevel", c);
            chest.getButton = Btn(p + "Button", c, 0, -120);
        }
        shop.closeButton = Btn("ShopCloseButton", s, 1000, 1800);
        return shop;
    }

    static TechBagPanel TechBag(GameObject parent)
    {
        // A plain node rather than a Dialog, hidden right away.
        var panel = Kit.Node("TechBagPanel", parent).AddComponent<TechBagPanel>();
        var p = panel.gameObject;
        p.SetActive(false);
        panel.techGroupToggleGroup = Kit.Add<ToggleGroup>("TechGroupToggles", p);
        panel.lvToggleGroup = Kit.Add<ToggleGroup>("TechLvToggles", p);
        // One toggle per TechGroup at x 200 + 300*group. Each raises the panel's
        // OnGroupToggleValueChanged, named by string, and is stored in groupToggles by its group.
        foreach (TechGroup group in System.Enum.GetValues(typeof(TechGroup)))
        {
            var toggle = Tgl("TechGroupToggle_" + group, panel.techGroupToggleGroup, 200 + 300 * (int)group, 1800);
            var g = toggle.gameObject.AddComponent<TechGroupToggle>();
            g.techGroup = group;
            g.onGroupToggleEvent = new TechGroupToggle.TechGroupToggleEvent();
            g.onGroupToggleEvent.AddPersistentListener(panel, "OnGroupToggleValueChanged");
            panel.groupToggles[group] = toggle;
        }
        // Six level toggles, lv 0 to 5, at x 140 to 940 in steps of 160; each calls the panel's
        // OnTechLvValueChanged.
        for (var lv = 0; lv <= 5; lv++)
        {
            var l = Tgl("TechLvToggle_" + lv, panel.lvToggleGroup, 140 + 160 * lv, 1700).gameObject.AddComponent<TechLvToggle>();
            l.lv = lv;
            l.onLvToggleEvent = new TechLvToggle.TechLvToggleEvent();
            l.onLvToggleEvent.AddPersistentListener(panel, "OnTechLvValueChanged");
        }
        panel.bagParent = Kit.Node("TechBags", p).transform;

        // The slot, technology and bag prefabs each carry a UiHook, whose Start renames their
        // run-time copies.
        var slot = Engine.CreatePrefab("TechSlot").AddComponent<TechBagSlot>();
        var s = slot.gameObject;
        s.AddComponent<UiHook>();
        // A click on a slot calls the slot's own Click, named by string.
        s.AddComponent<Button>().onClick.AddPersistentListener(slot, "Click");
        slot.highlightIcon = Kit.Node("SlotHighlight", s);
        slot.highlightIcon.SetActive(false);
        slot.techIcon = Kit.Add<Image>("SlotTechIcon", s);
        slot.unlockStageText = Kit.Label("SlotUnlockStageText", s);
        slot.unlockGemImage = Kit.Node("SlotUnlockGem", s);
        slot.labels = Kit.Node("SlotLabels", s);
        slot.techNameText = Kit.Label("SlotTechName", slot.labels);
        slot.propertyNameText = Kit.Label("SlotPropertyName", slot.labels);
        slot.propertyValueText = Kit.Label("SlotPropertyValue", slot.labels);

        var tech = Engine.CreatePrefab("Technology").AddComponent<Technology>();
        tech.gameObject.AddComponent<UiHook>();
        tech.techIcon = tech.gameObject.AddComponent<Image>();
        tech.lvText = Kit.Label("TechLvText", tech.gameObject);
        tech.countText = Kit.Label("TechCountText", tech.gameObject);

        // The bag prefab holds the slot and technology prefabs, with slots parented at y 1400 and
        // entries at 700.
        var bag = Engine.CreatePrefab("TechBag").AddComponent<TechBag>();
        bag.gameObject.AddComponent<UiHook>();
        bag.slotPrefab = s;
        bag.techPrefab = tech.gameObject;
        bag.slotParent = Kit.Node("TechSlots", bag.gameObject, new Vector3(540, 1400)).transform;
        bag.techParent = Kit.Node("TechItems", bag.gameObject, new Vector3(540, 700)).transform;
        bag.highlight = Kit.Node("TechBagHighlight", bag.gameObject);
        bag.highlight.SetActive(false);
        panel.techBagPrefab = bag.gameObject;
        return panel;
    }

    /// <summary>
    /// The dialog is hidden right after it is added, so every dialog starts inactive.
    /// </summary>
    static T Dialog<T>(string name, GameObject parent) where T : Component
    {
        var dialog = Kit.Add<T>(name, parent);
        dialog.gameObject.SetActive(false);
        return dialog;
    }

    static Button Btn(string name, GameObject parent, float x, float y)
    {
        // No text is passed, so buttons from Btn have no child label.
        var button = Kit.Button(name, parent);
        button.transform.localPosition = new Vector3(x, y);
        return button;
    }

    static Text Label(string name, GameObject parent, float x, float y)
    {
        var text = Kit.Label(name, parent);
        text.transform.localPosition = new Vector3(x, y);
        return text;
    }

    static Toggle Tgl(string name, ToggleGroup group, float x, float y)
    {
        // The toggle is a child of its group's object, gets an Image and joins that group.
        var toggle = Kit.Add<Toggle>(name, group.gameObject);
        toggle.transform.localPosition = new Vector3(x, y);
        toggle.gameObject.AddComponent<Image>();
        toggle.group = group;
        return toggle;
    }
}

/// <summary>
/// Host wiring with no method of the game's own: the tech bag's open and close buttons, the level
/// screen's fight-boss button (GameManager lives in the level scene, not in this prefab), and plain
/// names for the tech bag's run-time copies (bags, slots, entries) so commands can find them.
/// </summary>
public class UiHook : MonoBehaviour
{
    /// <summary>
    /// Set only on the UI root's hook; the hooks on the tech prefabs leave it empty and use only
    /// Start.
    /// </summary>
    public TechBagPanel techBagPanel;

    /// <summary>
    /// Opening the bag always starts at Group_1.
    /// </summary>
    public void OpenTechBag() => techBagPanel.ShowBag(TechGroup.Group_1);

    public void CloseTechBag() => techBagPanel.gameObject.SetActive(false);

    /// <summary>
    /// GameManager.share is read at click time, so it must exist by the time the button is pressed.
    /// </summary>
    public void FightBoss() => GameManager.share.FightBoss();

    void Start()
    {
        // Start runs once per copy, so the name reflects the group, index or level at that moment,
        // and a Technology without ItemData keeps its name. A Technology whose item id is "Damage"
        // at level 2 becomes "Damage_Lv2" and stays so if its level changes later.
        if (GetComponent<TechBag>() is TechBag bag)
            name = "TechBag_" + bag.group;
        else if (GetComponent<TechBagSlot>() is TechBagSlot slot)
            name = "TechSlot_" + slot.group + "_" + slot.index;
        else if (GetComponent<Technology>() is Technology tech && tech.ItemData != null)
            name = tech.ItemData.id + "_Lv" + tech.Lv;
    }
}
