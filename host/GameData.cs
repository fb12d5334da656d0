/*
 * Builds the game's catalogue prefab once and hands that same object to the Splash scene's
 * SplashScene on every load, and registers two standalone assets. Build reads the parallel tables
 * at the top of the class, each indexed by an enum's integer value or by turret type and rarity.
 * It turns their rows into ItemManager entries, chest contents, bullet and turret prefabs, tech
 * and shop data, guides and enemies, all hung under one root. Turret items take their prefab from
 * TurretPrefab and their stats from Profile. Every catalogue entry is made through Item, so id,
 * display name and starting amount are set the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Splash" scene, the GameData prefab it keeps (every manager and the catalogue) and the world
/// prefabs, built in code with blank art. Ids: consumables and tools by their enum names, chests
/// "Chest_" + ChestType, turrets "Turret_" + (type + 1) + "_" + rarity, techs by their property,
/// hero "Hero_1", store items as in Store, enemies "Enemy_1" and "Boss_1".
/// </summary>
public static class GameData
{
    /// <summary>
    /// Display names indexed by (int)ConsumableItemType, as are the three arrays below. Their order
    /// must follow the enum's, since Build reads entry (int)t for each enum value and the chest
    /// loop casts indexes back to the enum.
    /// </summary>
    static readonly string[] ConsumableNames = { "金币", "钻石", "零件", "科技碎片" };
    /// <summary>
    /// Becomes each consumable's defaultAmount through Item, so the first enum value starts at 200.
    /// </summary>
    static readonly int[] StartAmounts = { 200, 500, 1000, 100 };
    /// <summary>
    /// Chance that a chest offers each consumable. The base counts on the next line are multiplied
    /// by the chest's k in Build, and the roll runs from count*k to twice that.
    /// </summary>
    static readonly float[] ChestConsumableChances = { 1, .5f, 1, .5f };
    static readonly int[] ChestConsumableNums = { 50, 5, 20, 5 };

    // Per chest type: price, free times a day (0: never free), free unlock level, free interval,
    // cards, guaranteed rare, guaranteed epic, common/rare/epic weights, builder card chance.
    static readonly float[,] Chests =
    {
        { 0, 3, 1, 300, 3, 0, 0, .8f, .2f, 0, .3f },
        { 300, 1, 5, 3600, 20, 2, 1, .6f, .3f, .1f, .8f },
        { 150, 0, 0, 0, 10, 1, 0, .7f, .25f, .05f, .5f },
        { 500, 0, 0, 0, 30, 4, 2, .6f, .3f, .1f, 1 },
        { 0, 0, 0, 0, 5, 0, 0, .8f, .2f, 0, .5f },
        { 0, 0, 0, 0, 5, 1, 0, .7f, .3f, 0, .5f },
    };
    /// <summary>
    /// Indexed by (int)ChestType, like the rows of Chests, so the six names and the six rows must
    /// stay in the enum's order.
    /// </summary>
    static readonly string[] ChestNames = { "免费宝箱", "国王宝箱", "黄金宝箱", "钻石宝箱", "首领宝箱", "精英宝箱" };

    /// <summary>
    /// A turret's display name is TurretNames[type] + RarityNames[rarity]; neither array takes part
    /// in the id.
    /// </summary>
    static readonly string[] TurretNames = { "空爆炮", "毒气炮", "机枪塔", "电光塔" };
    static readonly string[] RarityNames = { "普通", "稀有", "史诗" };
    // Per turret type: damage, shoot speed, shoot distance (a diameter), damage range, sustained
    // damage, slow-down rate (of 100).
    static readonly float[,] TurretStats =
    {
        { 4, 10, 10, 1.5f, 0, 0 },
        { 2, 10, 10, 1, 1, 0 },
        { 2, 25, 8, .3f, 0, 30 },
        { 3, 15, 12, .3f, 0, 0 },
    };
    // Types 1-3 fire one bullet each; type 4 fires an instant one by rarity.
    static readonly BulletType[] Bullets =
    {
        BulletType.AirBomb, BulletType.BiochemicalBomb, BulletType.MachinegunBullet,
        BulletType.LaserBullet, BulletType.Lightning, BulletType.NuclearBomb,
    };

    /// <summary>
    /// One property list per TechGroup, indexed by its integer value. Each property becomes a
    /// TechItem whose id is the property's name.
    /// </summary>
    static readonly TechPropertyType[][] Techs =
    {
        new[] { TechPropertyType.Damage, TechPropertyType.CritRate, TechPropertyType.ShootSpeed },
        new[] { TechPropertyType.AutoMergeTime, TechPropertyType.OfflineEarning, TechPropertyType.EnemyBlood },
    };

    /// <summary>
    /// Deconstructed by position onto StoreItemData in Build. UiAsset's StoreItems use the same
    /// ids, and an entry counts as free for video when its free times are above 0.
    /// </summary>
    static readonly (StoreItemType type, string id, string name, int amount, int price, int freeTimes, int interval)[] Store =
    {
        (StoreItemType.Gem, "Gem_Free", "钻石", 20, 0, 5, 300),
        (StoreItemType.Gem, "Gem_1", "钻石", 60, 0, 2, 1800),
        (StoreItemType.Unit, "Unit_1", "零件", 500, 50, 0, 0),
        (StoreItemType.TechFragment, "TechFragment_1", "科技碎片", 100, 80, 0, 0),
    };

    /// <summary>
    /// Guide i+1 starts at level GuideLevels[i] with the texts GuideTexts[i]. Both arrays are read
    /// by the same index, so they must keep the same length (eight here).
    /// </summary>
    static readonly int[] GuideLevels = { 1, 2, 3, 6, 7, 8, 9, 11 };
    static readonly string[][] GuideTexts =
    {
        new[] { "点击购买炮塔", "再买一座", "继续购买", "再买一座炮塔", "拖动相同的炮塔合成", "继续合成", "再合成一次", "把炮塔拖到战斗位上" },
        new[] { "点击购买炮塔", "再买一座", "继续购买", "再买一座炮塔", "合成相同的炮塔", "合成相同的炮塔", "继续合成", "把3级炮塔拖到战斗位上", "准备战斗" },
        new[] { "点击购买炮塔", "把炮塔拖到空的战斗位上" },
        new[] { "打开炮塔面板", "选择这座炮塔", "升级炮塔" },
        new[] { "打开商店", "免费领取钻石", "免费打开宝箱" },
        new[] { "打开炮塔面板", "选择建造者", "升级建造者" },
        new[] { "开启自动合成" },
        new[] { "打开炮塔面板", "选择新的炮塔", "使用这座炮塔" },
    };

    /// <summary>
    /// Each key gets a one-second blank clip in SoundManager; bullet hit sounds are added later
    /// under "Hit_" keys.
    /// </summary>
    static readonly string[] Sounds = { "ButtonClick", "ButtonClose", "BossWarning", "Victory", "Defeat" };

    /// <summary>
    /// Build runs here, outside the scene factory, so each load of "Splash" gives its new
    /// SplashScene the same GameData object.
    /// </summary>
    public static void Register()
    {
        var data = Build();
        Engine.RegisterScene("Splash", () =>
        {
            // The root is built inactive and woken only after gameData is set, so SplashScene's
            // wake-up code already sees the catalogue.
            var root = Kit.Root("Splash");
            Kit.Add<Camera>("Camera", root).gameObject.tag = "MainCamera";
            Kit.Add<SplashScene>("SplashScene", root).gameData = data;
            Kit.Wake(root);
        });
        Engine.RegisterAsset("Public_yaoshi", Engine.CreatePrefab("Public_yaoshi"));
        // A half-second particle effect that does not play on awake.
        Engine.RegisterAsset("Effect/TurretMerge", Effect("TurretMerge", .5f));
    }

    /// <summary>
    /// Order matters where later parts use earlier ones. SoundManager must exist before the bullet
    /// loop, which adds a hit clip per bullet type to it, and the two turret controllers must exist
    /// before the turret loop.
    /// </summary>
    static GameObject Build()
    {
        var root = Engine.CreatePrefab("GameData");
        var items = Kit.Add<ItemManager>("ItemManager", root);
        var im = items.gameObject;
        // Every catalogue entry is a component on its own child of ItemManager's object, named by
        // its display name.
        foreach (ConsumableItemType t in Enum.GetValues(typeof(ConsumableItemType)))
        {
            // The chained dictionary assignment returns the new item, so the stored object is the
            // one typed on the next line.
            var c = items.Consumables[t] = Item<ConsumableItem>(im, ItemType.Consumable, t.ToString(), ConsumableNames[(int)t], StartAmounts[(int)t]);
            c.type = t;
        }
        foreach (ToolItemType t in Enum.GetValues(typeof(ToolItemType)))
        {
            // Builder gets its own display name; any other tool value gets the second name.
            var tool = items.Tools[t] = Item<ToolItem>(im, ItemType.Tool, t.ToString(), t == ToolItemType.Builder ? "建造者" : "定位器");
            // Location 5 opens all twelve merge plates.
            tool.lvMax = t == ToolItemType.Builder ? 10 : 5;
            // Both tools cost 2 cards and 100 per upgrade, the same at every level.
            tool.upgradeCards = 2;
            tool.upgradeCosts = 100;
        }
        foreach (ChestType t in Enum.GetValues(typeof(ChestType)))
        {
            var i = (int)t;
            var chest = items.Chests[t] = Item<ChestItem>(im, ItemType.Chest, "Chest_" + t, ChestNames[i]);
            chest.type = t;
            chest.price = (int)Chests[i, 0];
            chest.freeTimesPerDay = (int)Chests[i, 1];
            // A chest is free for video only if it has free opens a day. In the table that is the
            // first two rows, with 3 and 1 a day.
            chest.freeForVideo = chest.freeTimesPerDay > 0;
            chest.freeUnlockLevel = (int)Chests[i, 2];
            chest.freeInterval = (int)Chests[i, 3];
            var content = chest.contentSetting;
            // Integer division makes k step with the card count: 3 or 5 cards give k=1, 10 give 2,
            // 20 give 3 and 30 give 4.
            var k = 1 + (int)Chests[i, 4] / 10;
            // Every chest offers every consumable, and j is cast back to the enum so each itemId
            // matches a consumable's id. For the 20-card row (k=3), the first consumable rolls 150
            // to 300.
            for (var j = 0; j < ConsumableNames.Length; j++)
                content.consumables.Add(new ChestContentItem { itemId = ((ConsumableItemType)j).ToString(), prob = ChestConsumableChances[j],
                    num = Num(ChestConsumableNums[j] * k, ChestConsumableNums[j] * k * 2) });
            // Builder cards use the last column as chance and roll k to 2k. Location gets half
            // that chance and 1 to k, so the 30-card row (chance 1, k=4) offers Builder at 1 with
            // 4 to 8 and Location at 0.5 with 1 to 4.
            content.tools.Add(new ChestContentItem { itemId = "Builder", prob = Chests[i, 10], num = Num(k, 2 * k) });
            content.tools.Add(new ChestContentItem { itemId = "Location", prob = Chests[i, 10] / 2, num = Num(1, k) });
            content.turrets.cardAmount = (int)Chests[i, 4];
            content.turrets.guaranteeRare = (int)Chests[i, 5];
            content.turrets.guaranteeEpic = (int)Chests[i, 6];
            // Columns 7 to 9 become the weights of rarities 0 to 2; in every row they add up to 1.
            for (var r = 0; r < 3; r++)
                content.turrets.turretsWeights.Add(new ChestTurretRarityWeights { type = (TurretRarity)r, weights = Chests[i, 7 + r] });
        }

        // BulletPool gets one prefab and one hit effect per BulletType in the loop below.
        var pool = Kit.Add<BulletPool>("BulletPool", root);
        var sound = Kit.Add<SoundManager>("SoundManager", root);
        sound.musicSource = Kit.Add<AudioSource>("MusicSource", sound.gameObject);
        // A blank 60-second clip, looped as music.
        sound.musicSource.clip = AudioClip.Create("Music", 60);
        sound.musicSource.loop = true;
        sound.soundSource = Kit.Add<AudioSource>("SoundSource", sound.gameObject);
        foreach (var key in Sounds)
            sound.sounds[key] = AudioClip.Create(key, 1);
        foreach (var t in Bullets)
        {
            var go = Engine.CreatePrefab("Bullet_" + t);
            // Only AirBomb and BiochemicalBomb have their own classes; every other type gets a
            // plain BulletBase.
            var bullet = (BulletBase)go.AddComponent(t == BulletType.AirBomb ? typeof(AirBomb) : t == BulletType.BiochemicalBomb ? typeof(BiochemicalBomb) : typeof(BulletBase));
            // A bullet that does not fly is kept by its turret and damages on every shot: disabled,
            // so waking it does not clear the turret's hold on it (BulletBase.OnEnable).
            bullet.enabled = bullet.GetType() != typeof(BulletBase);
            bullet.type = t;
            bullet.speed = 8;
            // Each type's hit key is "Hit_" + type and gets a 0.3-second clip, so SoundManager
            // holds a clip for every bullet type's hit.
            bullet.hitSoundKey = "Hit_" + t;
            sound.sounds[bullet.hitSoundKey] = AudioClip.Create(bullet.hitSoundKey, .3f);
            // Saved inactive, so a pooled clone wakes only once its turret is set.
            go.SetActive(false);
            pool.bullets[t] = go;
            // The hit effect is a 0.3-second particle prefab with the same name as the sound key.
            pool.hitEffects[t] = Effect("Hit_" + t, .3f);
        }

        // Two controllers shared by all turret prefabs: one whose attack clip raises a shoot
        // event, one without.
        RuntimeAnimatorController shooting = TurretController(true), instant = TurretController(false);
        // Four types by three rarities give twelve turret items, each type's list ordered by
        // rarity.
        for (var t = 0; t < 4; t++)
        {
            var list = items.Turrets[(TurretType)t] = new List<TurretItem>();
            for (var r = 0; r < 3; r++)
            {
                // Types 0 to 2 take Bullets[t]. Type 3 takes Bullets[3 + r], so rarities 0, 1 and
                // 2 fire LaserBullet, Lightning and NuclearBomb.
                var bulletType = Bullets[t < 3 ? t : 3 + r];
                // For type index 1 and rarity 0, the id is "Turret_2_" followed by the name of
                // (TurretRarity)0.
                var item = Item<TurretItem>(im, ItemType.Turret, "Turret_" + (t + 1) + "_" + (TurretRarity)r, TurretNames[t] + RarityNames[r]);
                // The >= compares BulletType's underlying values, so LaserBullet and any value
                // after it get the controller with no shoot event.
                item.prefab = TurretPrefab(item.id, bulletType, bulletType >= BulletType.LaserBullet ? instant : shooting);
                item.profile = Profile(item, t, r);
                list.Add(item);
            }
        }

        // A single hero, starting with amount 1.
        var hero = items.Heroes[HeroType.Type_1] = Item<HeroItem>(im, ItemType.Hero, "Hero_1", "英雄", 1);
        hero.lvMax = 5;
        // Entry i costs i+1 cards and 100*i units, so index 0 costs 1 card and no units, and index
        // 4 costs 5 cards and 400.
        for (var i = 0; i < hero.lvMax; i++)
            hero.upgradeConsumes.Add(new UpgradeConsume { cards = i + 1, units = 100 * i });
        var tech = Kit.Add<TechManager>("TechManager", root);
        // Three tech pages: page 0 is open, and pages 1 and 2 are locked at 100 and 200 gems.
        for (var i = 0; i < 3; i++)
            tech.pageSettings.Add(new TechPageSetting { index = i, locked = i > 0, unlockGems = 100 * i });
        foreach (TechGroup g in Enum.GetValues(typeof(TechGroup)))
        {
            var slots = new TechSlotGroup { group = g };
            // Four slots per group. Slot 0 is open, and slot i unlocks at stage 5*i or for 50*i
            // gems, so slot 3 opens at stage 15 or for 150 gems.
            for (var i = 0; i < 4; i++)
                slots.slotSettings.Add(new TechSlotSetting { index = i, locked = i > 0, unlockStage = 5 * i, unlockGems = 50 * i });
            tech.slotGroups.Add(slots);
            var techs = items.Techs[g] = new List<TechItem>();
            foreach (var p in Techs[(int)g])
            {
                // The id is the property's enum name, and each tech starts with amount 2.
                var item = Item<TechItem>(im, ItemType.Technology, p.ToString(), "科技" + p, 2);
                item.group = g;
                item.property = p;
                item.maxLv = 5;
                for (var lv = 1; lv <= 5; lv++)
                    item.lvDatas.Add(new TechLvData { lv = lv, propertyValue = .05f * lv, upgradeFrag = 10 * lv, breakFrag = 5 * lv });
                techs.Add(item);
            }
        }

        var shop = Kit.Add<ShopManager>("ShopManager", root);
        foreach (var s in Store)
        {
            // Each StoreItemData sits on its own child of ShopManager's object, named by its id.
            var d = Kit.Add<StoreItemData>(s.id, shop.gameObject);
            (d.type, d.id, d.displayName, d.amount, d.price, d.freeTimesPerDay, d.freeInterval) = s;
            d.freeForVideo = d.freeTimesPerDay > 0;
            // TryAdd makes a type's list only the first time it is seen; later items append, so
            // Gem's list holds Gem_Free and then Gem_1.
            shop.storeDatas.TryAdd(s.type, new List<StoreItemData>());
            shop.storeDatas[s.type].Add(d);
        }

        var guide = Kit.Add<GuideManager>("GuideManager", root);
        guide.guides = new List<GuideData>();
        // guideId counts from 1, while the tables count from 0.
        for (var i = 0; i < GuideLevels.Length; i++)
            guide.guides.Add(new GuideData { guideId = i + 1, targetLevel = GuideLevels[i], guideTexts = new List<string>(GuideTexts[i]) });
        // The mask prefab is a 60% black image with a dialog text and a touch tip that starts
        // hidden.
        var mask = guide.maskPrefab = Engine.CreatePrefab("GuideMask");
        mask.AddComponent<Image>().color = new Color(0, 0, 0, .6f);
        var guideMask = mask.AddComponent<GuideMask>();
        guideMask.guideDialog = Kit.Node("GuideDialog", mask).transform;
        guideMask.guideText = Kit.Label("GuideText", guideMask.guideDialog.gameObject);
        guideMask.touchTip = Kit.Node("TouchTip", mask).transform;
        guideMask.touchTip.gameObject.SetActive(false);

        var enemies = Kit.Add<EnemyAssistant>("EnemyAssistant", root);
        var walk = new RuntimeAnimatorController("walk");
        walk.AddState("die", .5f, "Dead");
        walk.AddState("run", 1, "Run");
        walk.AddState("walk", 1);
        // Both enemies share the one walk controller and have the same parts: a hit point 0.5 up
        // and an hp bar 1.5 up.
        foreach (var id in new[] { "Enemy_1", "Boss_1" })
        {
            var d = Kit.Add<EnemyData>(id + "_Data", enemies.gameObject);
            d.id = d.displayName = id;
            d.prefab = Engine.CreatePrefab(id);
            var enemy = d.prefab.AddComponent<Enemy>();
            enemy.animator = d.prefab.AddComponent<Animator>();
            enemy.animator.runtimeAnimatorController = walk;
            enemy.hitPoint = Kit.Node("HitPoint", d.prefab, new Vector3(0, .5f, 0)).transform;
            enemy.hpBar = Kit.Add<Slider>("HpBar", Kit.Node("HpBarRoot", d.prefab, new Vector3(0, 1.5f, 0)));
            enemies.datas.Add(d);
        }

        // Added with no settings of their own.
        Kit.Add<ChestManager>("ChestManager", root);
        Kit.Add<TimeManager>("TimeManager", root);
        var texts = Kit.Add<DamageTextPool>("DamageTextPool", root);
        // The pool's object carries a Canvas, and its prefab is a DamageText showing a Text.
        texts.gameObject.AddComponent<Canvas>();
        texts.textPrefab = Engine.CreatePrefab("DamageText").AddComponent<DamageText>();
        texts.textPrefab.text = texts.textPrefab.gameObject.AddComponent<Text>();
        return root;
    }

    static RuntimeAnimatorController TurretController(bool shootEvent)
    {
        // Idle runs 1 s and stand and attack 0.3 s each; only the attack clip's event differs
        // between the two controllers.
        var c = new RuntimeAnimatorController("idle");
        c.AddState("idle", 1, "Idle");
        c.AddState("stand", .3f, "Stand");
        // Instant bullets are fired by Turret.Shoot itself, so their attack clip has no event.
        c.AddState("attack", .3f, "Attack", shootEvent ? new[] { (.1f, "OnShootEvent") } : new (float, string)[0]);
        return c;
    }

    /// <summary>
    /// On layer 2, so a drag's ray (Default layer only) reaches the plate below; its box stands
    /// above the plate's, so a press picks the turret.
    /// </summary>
    static GameObject TurretPrefab(string name, BulletType bulletType, RuntimeAnimatorController controller)
    {
        // The prefab is named by the turret item's id.
        var go = Engine.CreatePrefab(name);
        go.layer = 2;
        // A unit box raised by half its height, so it spans from the pivot up to height 1.
        Kit.Box(go, Vector3.one).center = new Vector3(0, .5f, 0);
        var turret = go.AddComponent<Turret>();
        // The animator sits on the body, so its clip event reaches the turret through TurretAnimEvents once.
        turret.body = Kit.Node("Body", go).transform;
        turret.animator = turret.body.gameObject.AddComponent<Animator>();
        turret.animator.runtimeAnimatorController = controller;
        // The shoot point is under the body, so it turns with it, 1 up and 0.5 forward.
        turret.shootPoint = Kit.Node("ShootPoint", turret.body.gameObject, new Vector3(0, 1, .5f)).transform;
        // The level badge sits 1.2 above the pivot, with its text starting at "1".
        turret.lvBg = Kit.Node("LvBg", go, new Vector3(0, 1.2f, 0));
        turret.lvText = Kit.Label("LvText", turret.lvBg, "1");
        turret.bulletType = bulletType;
        // Bullets that do not fly deal their damage on the shot.
        turret.continuousAttack = bulletType >= BulletType.MachinegunBullet;
        turret.rotateOffset = Vector3.zero;
        return go;
    }

    static TurretProfile Profile(TurretItem item, int t, int r)
    {
        // Profile id = (type+1)*10 + rarity, so type index 2 at rarity 1 gives 31.
        var p = new TurretProfile { id = (t + 1) * 10 + r, name = item.displayName, prefab = item.prefab, lvMax = 5, type = (TurretType)t, rarity = (TurretRarity)r };
        for (var l = 0; l < p.lvMax; l++)
        {
            // Entry l is the cost of leaving level l.
            p.upgradeConsumes.Add(new UpgradeConsume { cards = l + 1, units = 50 * l });
            // Rarity adds 50% and each level 20%. Rarity 2 at level index 4 gives 2 * 1.8 = 3.6,
            // so type 0 deals 4 * 3.6 = 14.4 damage and 28.8 crit damage.
            var scale = (1 + .5f * r) * (1 + .2f * l);
            var list = new TurretPropertyList();
            // A max above 0 turns the cap on; the default 0 leaves the value uncapped.
            void Set(TurretPropertyType type, float value, float max = 0) =>
                list[type] = new TurretPropertyValue { value = value, maxValue = max, enableMax = max > 0 };
            Set(TurretPropertyType.Damage, TurretStats[t, 0] * scale);
            Set(TurretPropertyType.CritDamage, TurretStats[t, 0] * scale * 2);
            // Crit rate is 10, 15 or 20 by rarity, capped at 100 and the same at every level.
            Set(TurretPropertyType.CritRate, 10 + 5 * r, 100);
            // Speed, distance and range come straight from the table and do not scale with rarity
            // or level.
            Set(TurretPropertyType.ShootSpeed, TurretStats[t, 1]);
            Set(TurretPropertyType.ShootDistance, TurretStats[t, 2]);
            Set(TurretPropertyType.DamageRange, TurretStats[t, 3]);
            Set(TurretPropertyType.DamageRate, 1.5f);
            // Sustained damage does scale, but only type index 1 has any.
            Set(TurretPropertyType.SustainedDamage, TurretStats[t, 4] * scale);
            Set(TurretPropertyType.SustainedDamageDuration, 2);
            Set(TurretPropertyType.SustainedDamageInterval, .5f);
            // Capped at 100; only type index 2 slows, by 30.
            Set(TurretPropertyType.SlowDownRate, TurretStats[t, 5], 100);
            Set(TurretPropertyType.SlowDownDuration, 1.5f);
            p.propertiesList.Add(list);
        }
        // A single extra of +0.2 damage, unlocking at level 3.
        p.extraProperties.Add(new TurretExtraProperty { type = TurretPropertyType.Damage, value = .2f, unlockLv = 3 });
        return p;
    }

    static T Item<T>(GameObject parent, ItemType type, string id, string name, int amount = 0) where T : GameItem
    {
        // The node takes the display name, not the id.
        var item = Kit.Add<T>(name, parent);
        item.itemType = type;
        item.id = id;
        item.displayName = name;
        item.defaultAmount = amount;
        return item;
    }

    /// <summary>
    /// Every RandomInt made here is random between min and max.
    /// </summary>
    static RandomInt Num(int min, int max) => new RandomInt { isRandom = true, min = min, max = max };

    static GameObject Effect(string name, float duration)
    {
        var go = Engine.CreatePrefab(name);
        var particles = go.AddComponent<ParticleSystem>();
        particles.duration = duration;
        particles.playOnAwake = false;
        return go;
    }
}
