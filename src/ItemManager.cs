/*
 * Scene singleton that holds the item lookup tables keyed by type enums, serialized as
 * dictionaries by Odin. Awake assigns inst, and every static accessor dereferences it, so none of
 * them may run before Awake. The currency properties forward to the matching ConsumableItem's
 * PlayerPrefs-backed Amount. The lookup methods search the tables linearly. SelectedTurrets
 * remembers the chosen turret id for each TurretType through SaveData, defaults to that type's
 * Common turret, and raises SelectTurretEvent when the choice changes.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

using UnityEngine;


public class ItemManager : SerializedMonoBehaviour
{
    public static ItemManager inst;

    [TabGroup("Consumables"), HideLabel] public Dictionary<ConsumableItemType, ConsumableItem> Consumables = new Dictionary<ConsumableItemType, ConsumableItem>();

    [TabGroup("Tools")]public Dictionary<ToolItemType, ToolItem> Tools = new Dictionary<ToolItemType, ToolItem>();

    [TabGroup("Chests")]public Dictionary<ChestType, ChestItem> Chests = new Dictionary<ChestType, ChestItem>();

    [TabGroup("Turrets")]public Dictionary<TurretType, List<TurretItem>> Turrets = new Dictionary<TurretType, List<TurretItem>>();

    [TabGroup("Heroes")]public Dictionary<HeroType, HeroItem> Heroes = new Dictionary<HeroType, HeroItem>();

    [TabGroup("Tech")]public Dictionary<TechGroup, List<TechItem>> Techs = new Dictionary<TechGroup, List<TechItem>>();

    public static int Gems
    {
        // Dictionary indexing throws KeyNotFoundException if no Gem entry was configured; the same
        // holds for the other shortcuts.
        get { return inst.Consumables[ConsumableItemType.Gem].Amount; }
        set { inst.Consumables[ConsumableItemType.Gem].Amount = value; }
    }

    public static int Units
    {
        get { return inst.Consumables[ConsumableItemType.Unit].Amount; }
        set { inst.Consumables[ConsumableItemType.Unit].Amount = value; }
    }

    public static int Coins
    {
        get { return inst.Consumables[ConsumableItemType.Coin].Amount; }
        set { inst.Consumables[ConsumableItemType.Coin].Amount = value; }
    }

    public static int TechFragments
    {
        get { return inst.Consumables[ConsumableItemType.TechFragment].Amount; }
        set { inst.Consumables[ConsumableItemType.TechFragment].Amount = value; }
    }

    public static ToolItem Builder
    {
        get { return inst.Tools[ToolItemType.Builder]; }
    }

    public static ToolItem Location
    {
        get { return inst.Tools[ToolItemType.Location]; }
    }

    void Awake()
    {
        inst = this;
    }

    public static TurretItem GetTurretItem(string id)
    {
        TurretItem item = null;

        // Returns the first match in dictionary order. When nothing matches, the last Find has
        // left item null; Unity's bool conversion treats a null item as false.
        foreach (var type in inst.Turrets)
        {
            item = type.Value.Find(x => x.id == id);

            if (item)
                return item;
        }

        return item;
    }

    public static TurretItem GetTurretItem(TurretType t, TurretRarity rarity)
    {
        return inst.Turrets[t].Find(x => x.rarity == rarity);
    }

    /// <summary>
    /// Takes at most one turret per TurretType, the first with that rarity, so a second Rare turret
    /// in the same list is never included.
    /// </summary>
    public static List<TurretItem> GetTurretsWithRarity(TurretRarity rarity)
    {
        var list = new List<TurretItem>();
        foreach (var type in inst.Turrets)
        {
            var item = type.Value.Find(x => x.rarity == rarity);

            if (item)
                list.Add(item);
        }

        return list;
    }

    public static TurretItem GetRandomTurret(TurretRarity rarity)
    {
        return Utils.GetRandom(GetTurretsWithRarity(rarity));
    }

    /// <summary>
    /// Searches only consumables, tools and turrets, so chests, heroes and techs return null.
    /// </summary>
    public static GameItem GetItem(string id)
    {
        foreach (var type in inst.Consumables)
        {
            if (type.Value.id == id)
                return type.Value;
        }
        foreach (var type in inst.Tools)
        {
            if (type.Value.id == id)
                return type.Value;
        }

        foreach (var type in inst.Turrets)
        {
            foreach (var x in type.Value)
            {
                if (x.id == id)
                    return x;
            }
        }

        return null;
    }

    public static TechItem GetTechItem(TechGroup group, string id)
    {
        return inst.Techs[group].Find(x => x.id == id);
    }

    public static SelectedTurrets selectedTurrets = new SelectedTurrets();
}

public class SelectedTurrets
{
    private Dictionary<TurretType, string> _dic = new Dictionary<TurretType, string>();

    /// <summary>
    /// A no-op default lets Invoke run without a null check.
    /// </summary>
    public static Action<TurretType> SelectTurretEvent = a => { return; };

    public TurretItem this[TurretType t]
    {
        get
        {
            if (!_dic.ContainsKey(t))
            {
                // The first read for a type loads the saved id under the enum's name, defaulting
                // to that type's first Common turret.
                _dic.Add(t, SaveData.Load(t.ToString(), ItemManager.inst.Turrets[t].Find(x => x.rarity == TurretRarity.Common).id));
            }

            return ItemManager.inst.Turrets[t].Find(x => x.id == _dic[t]);
        }
        set
        {
            // Reselecting the cached id returns before saving or raising the event.
            if (_dic.ContainsKey(t) && _dic[t] == value.id)
                return;

            if (!_dic.ContainsKey(t))
            {
                _dic.Add(t, value.id);
            }
            else
            {
                _dic[t] = value.id;
            }
            SaveData.Save(t.ToString(), value.id);

            // Raised after the cache and save are updated, so listeners reading the indexer see
            // the new turret.
            SelectTurretEvent.Invoke(t);
        }
    }
}
