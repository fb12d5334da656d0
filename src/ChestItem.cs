/*
 * Defines a chest item whose free, video-gated claims are limited by a daily cap, a cooldown since
 * the last claim and a best-level unlock, plus the serializable records that describe what a chest
 * can contain. Today's claim count and the last claim time are loaded lazily from SaveData and
 * cached in non-serialized fields. FreeForVideoNow combines every gate. Setting FreeTimesToday
 * saves the count and stamps LastDateTime, which restarts the cooldown that FreeLeftTime measures.
 * The content classes are plain data edited through Odin inspector groups and dropdowns.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using System.Collections.Generic;
using System;
using System.Linq;
using Random = UnityEngine.Random;

public class ChestItem : GameItem
{
    #region Instance Fields

    [BoxGroup("Split/Left/Expand Setting"), LabelText("宝箱类型")]
    public ChestType type;

    [BoxGroup("Split/Left/Expand Setting"), LabelText("价格")]
    public int price;

    [BoxGroup("Split/Left/Expand Setting"), LabelText("可否免费获取")]
    public bool freeForVideo;

    [BoxGroup("Split/Left/Expand Setting"), ShowIf("freeForVideo", true), LabelText("免费解锁关卡")]
    public int freeUnlockLevel;

    [BoxGroup("Split/Left/Expand Setting"), ShowIf("freeForVideo", true), LabelText("每天免费次数上限")]
    public int freeTimesPerDay;

    [BoxGroup("Split/Left/Expand Setting"), ShowIf("freeForVideo", true), LabelText("免费获取间隔"), SuffixLabel("Seconds", true)]
    public int freeInterval;

    /// <summary>
    /// Cached count of free claims for the day held in _freeTimesDay; -1 means nothing has been
    /// loaded yet, so the first FreeTimesToday read goes to SaveData.
    /// </summary>
    [NonSerialized] private int _freeTimesToday = -1;
    [NonSerialized] private DateTime _freeTimesDay;

    /// <summary>
    /// MinValue marks LastDateTime as not yet loaded from SaveData.
    /// </summary>
    [NonSerialized] private DateTime _lastDateTime = DateTime.MinValue;

    #endregion

    #region Properties

    public bool FreeForVideoNow
    {
        get
        {
            // These getters can load from SaveData on first use, and all four gates must pass:
            // with freeTimesPerDay 3 and FreeTimesToday 3 this returns false even after the
            // cooldown ends, and it stays false while Level.BestLevel is below freeUnlockLevel.
            if (!freeForVideo || FreeTimesToday >= freeTimesPerDay || FreeLeftTime > 0 ||
                Level.BestLevel < freeUnlockLevel)
                return false;
            else return true;
        }
    }

    /// <summary>
    /// Can go negative if the saved count exceeds the cap; SoldOut is then true.
    /// </summary>
    public int RemainingFreeTimes
    {
        get { return freeTimesPerDay - FreeTimesToday; }
    }

    /// <summary>
    /// Today's count is keyed by id plus today's date, so a new day reads a fresh key and starts
    /// from 0.
    /// </summary>
    public int FreeTimesToday
    {
        get
        {
            // Reloads when nothing is cached or the cached day is not today, so a count read
            // yesterday is dropped and today's key is read instead, defaulting to 0.
            if (_freeTimesToday == -1 || _freeTimesDay != DateTime.Today)
            {
                _freeTimesDay = DateTime.Today;
                _freeTimesToday = SaveData.Load(id + DateTime.Today, 0);
            }

            return _freeTimesToday;
        }
        set
        {
            // An unchanged count returns before saving, so it neither restamps LastDateTime nor
            // restarts the cooldown.
            if (_freeTimesToday == value)
                return;

            _freeTimesToday = value;
            SaveData.Save(id + DateTime.Today, value);
            // Stamping the claim time restarts the cooldown; right after this, FreeLeftTime reads
            // freeInterval.
            LastDateTime = DateTime.Now;
        }
    }

    public DateTime LastDateTime
    {
        get
        {
            if (_lastDateTime == DateTime.MinValue)
            {
                // With nothing saved, the default is now minus freeInterval, so FreeLeftTime reads
                // 0 and the first free claim is not held back by a cooldown.
                _lastDateTime = SaveData.Load("LDT_" + id,
                    DateTime.Now.AddSeconds(-freeInterval));
            }

            return _lastDateTime;
        }
        set
        {
            if (_lastDateTime == value)
                return;

            _lastDateTime = value;
            SaveData.Save("LDT_" + id, value);
        }
    }

    public int FreeLeftTime
    {
        get
        {
            var pass = DateTime.Now - LastDateTime;
            // Elapsed seconds are truncated: with freeInterval 600 and 90.7 seconds since
            // LastDateTime, time is 600 - 90 = 510.
            var time = freeInterval - (int)pass.TotalSeconds;
            // Once the interval has passed, the result is clamped to 0 instead of going negative.
            if (time < 0)
                return 0;
            else return time;
        }
    }

    public bool InCd
    {
        get { return FreeLeftTime > 0; }
    }

    public bool SoldOut
    {
        // Only a free chest (price 0) can be sold out; a priced chest never is, whatever its free
        // count.
        get { return price == 0 && RemainingFreeTimes <= 0; }
    }

    [BoxGroup("Split/Right/宝箱内容设置"), HideLabel] public ChestContent contentSetting = new ChestContent();

    #endregion
}

[Serializable]
public class ChestRandomContent
{
    [BoxGroup, LabelText("概率"), LabelWidth(50), Range(0, 1)]
    public float prob;

    [BoxGroup, HideLabel] public RandomInt num = new RandomInt();
}

[Serializable]
public class ItemProbability
{
    [LabelText("概率"), LabelWidth(50), Range(0, 1)]
    public float prob;

    [HideLabel] public RandomInt num = new RandomInt();
}

[Serializable]
public class ChestTurretWeights
{
    [ReadOnly, LabelText("炮塔ID")] public string turretId;

    [Range(0, 1f), LabelText("权重")] public float weights;

    [HideLabel] public RandomInt num = new RandomInt();
}

/// <summary>
/// Holds one rarity tier's weight and turret list; the rarity passed to the constructor is used
/// only to filter the inspector dropdown.
/// </summary>
[Serializable]
public class ChestTurretItem
{
    private TurretRarity _type;

    public ChestTurretItem(TurretRarity t)
    {
        _type = t;
    }

    [LabelText("稀有度权重")] public float typeWeight;

    [ValueDropdown("CustomAddTurret", IsUniqueList = true, DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true), LabelText("炮塔列表")]
    public List<ChestTurretWeights> turretsWeights = new List<ChestTurretWeights>();

    /// <summary>
    /// Builds the dropdown from TurretItem objects loaded in the scene that have this rarity. Ids
    /// not yet in turretsWeights become new entries, and the existing entries are appended so they
    /// still show, each labelled by its turret id.
    /// </summary>
    private System.Collections.IEnumerable CustomAddTurret()
    {
        return UnityEngine.Object.FindObjectsOfType<TurretItem>()
            .Where(x => x.rarity == _type)
            .Select(x => x.id)
            .Except(turretsWeights.Select(x => x.turretId))
            .Select(x => new ChestTurretWeights { turretId = x })
            .AppendWith(turretsWeights)
            .Select(x => new ValueDropdownItem(x.turretId, x));
    }
}

[Serializable]
public class ChestTurretRarityWeights
{
    [LabelText("稀有度"), ReadOnly] public TurretRarity type;

    [Range(0, 1f), LabelText("权重")] public float weights;
}

[Serializable]
public class ChestTurretContent
{
    [LabelText("卡片总数")] public int cardAmount;

    [LabelText("保证稀有数")] public int guaranteeRare;

    [LabelText("保证史诗数")] public int guaranteeEpic;

    [ValueDropdown("CustomAddTurret", IsUniqueList = true, DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true), ListDrawerSettings(Expanded = true), LabelText("权重")]
    public List<ChestTurretRarityWeights> turretsWeights = new List<ChestTurretRarityWeights>();
}

[Serializable]
public class ChestHeroWeights
{
    public string heroId;

    public float weights;
}

[Serializable]
public class ChestHeroContent
{
    public float prob;

    public int guaranteeNum;

    public List<ChestHeroWeights> heroesWeights = new List<ChestHeroWeights>();
}

[Serializable]
public class ChestTechnologyWeights
{
    public string techId;

    public float weights;

    public List<float> lvWeights = new List<float>();
}

[Serializable]
public class ChestTechnologyContent
{
    public float prob;

    public int guaranteeNum;

    public List<ChestTechnologyWeights> technologyWeights = new List<ChestTechnologyWeights>();
}

[Serializable]
public class ChestContentItem
{
    [ReadOnly, LabelText("ID"), LabelWidth(50)] public string itemId;

    [LabelText("概率"), LabelWidth(50), Range(0, 1)]
    public float prob;

    [HideLabel] public RandomInt num = new RandomInt();
}

/// <summary>
/// Groups a chest's possible contents by category, each drawn as its own inspector tab.
/// </summary>
[Serializable]
public class ChestContent
{
    [TabGroup("Content", "消耗品"), ValueDropdown("CustomAddConsumables", IsUniqueList = true,
         DrawDropdownForListElements = false, ExcludeExistingValuesInList = true),
      ListDrawerSettings(Expanded = true)]
    public List<ChestContentItem> consumables = new List<ChestContentItem>();

    [TabGroup("Content", "工具"), ValueDropdown("CustomAddTool", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    [ListDrawerSettings(Expanded = true)]
    public List<ChestContentItem> tools = new List<ChestContentItem>();

    [TabGroup("Content", "炮塔"), HideLabel] public ChestTurretContent turrets = new ChestTurretContent();

    [TabGroup("Content", "英雄"), HideLabel] public ChestHeroContent heroes = new ChestHeroContent();
}
