/*
 * Serializable turret configuration registered by TurretConfigurator. Like TurretData, it stores
 * level and card count in PlayerPrefs by id. Upgrade prices come from upgradeConsumes, and
 * property values come from propertiesList, one list per level. CalculatePropertyValue adds an
 * extra-property bonus once its unlock level is reached. Two inspector callbacks keep each level's
 * property list aligned with the level before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class TurretProfile
{
    [BoxGroup("General Settings")]
    [HideLabel]
    [PreviewField(85, ObjectFieldAlignment.Left)]
    [HorizontalGroup("General Settings/Split", 85, LabelWidth = 70)]
    public Sprite towerSprite;

    [BoxGroup("General Settings")]
    [VerticalGroup("General Settings/Split/Meta")] public int id;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] public string name;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [AssetsOnly] public GameObject prefab;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [MinValue(1)] public int lvMax;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [EnumToggleButtons] public TurretType type;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [EnumToggleButtons] public TurretRarity rarity;


    [ListDrawerSettings(ShowIndexLabels = true)]
    [TableList(ShowIndexLabels = true, ShowPaging = true)]
    public List<UpgradeConsume> upgradeConsumes = new List<UpgradeConsume>();

    [ListDrawerSettings(ShowIndexLabels = true, OnEndListElementGUI = "OnEndListElementGUI")]
    public List<TurretPropertyList> propertiesList = new List<TurretPropertyList>();
    [TableList(ShowIndexLabels = true)]

    public List<TurretExtraProperty> extraProperties = new List<TurretExtraProperty>();

    public int Lv
    {
        // Defaults to level 1 for every rarity, unlike TurretData.
        get => PlayerPrefs.GetInt("TowerLv_" + id, 1);
        set => PlayerPrefs.SetInt("TowerLv_" + id, value);
    }

    public int CardAmount
    {
        get => PlayerPrefs.GetInt("TowerNum_" + id,
            rarity == TurretRarity.Common ? 1 : 0);
        set => PlayerPrefs.SetInt("TowerNum_" + id, value);
    }

    public bool Unlocked => Lv >= 1 && CardAmount >= 1;

    public int UpgradeCosts
    {
        get
        {
            // Entry n is the coin and card price of going from level n to n+1; past the list both
            // are 0.
            if (upgradeConsumes != null && upgradeConsumes.Count > Lv)
                return upgradeConsumes[Lv].units;

            return 0;
        }
    }

    public int UpgradeCards
    {
        get
        {
            if (upgradeConsumes != null && upgradeConsumes.Count > Lv)
                return upgradeConsumes[Lv].cards;

            return 0;
        }
    }

    public bool Upgrade => Lv < lvMax && CardAmount >= UpgradeCards;

    /// <summary>
    /// Requires 1 ≤ Lv ≤ propertiesList.Count; level n reads entry n−1.
    /// </summary>
    public TurretPropertyList BaseProperties => propertiesList[Lv - 1];
    /// <summary>
    /// At or beyond the last entry it repeats the last one instead of reading past the end.
    /// </summary>
    public TurretPropertyList NextBaseProperties => Lv >= propertiesList.Count ? propertiesList.Last() : propertiesList[Lv];

    public float CalculatePropertyValue(TurretPropertyType t)
    {
        if (propertiesList.Count == 0)
            return 0;
        // Computes value × (1 + extra). For example, base 50 with an unlocked extra of 0.2 gives
        // 60.
        return BaseProperties[t].value + BaseProperties[t].value * GetExtraPropertyValue(t);
    }

    float GetExtraPropertyValue(TurretPropertyType t)
    {
        // Uses the first extra of that type, and only once Lv reaches its unlockLv.
        var extra = extraProperties.Find(x => x.type == t);
        if (extra != null)
        {
            if (Lv >= extra.unlockLv)
                return extra.value;
            return 0;
        }


        return 0;
    }

    /// <summary>
    /// The first level starts empty. Each later level is filled with the first level's entries,
    /// with enableMax set false on each.
    /// </summary>
    void CustomAddProperty()
    {
        if (propertiesList.Count == 0)
        {
            propertiesList.Add(new TurretPropertyList());
            return;
        }

        TurretPropertyList copyProperty = new TurretPropertyList();

        for (int i = 0; i < propertiesList[0].Count; i++)
        {
            copyProperty[propertiesList[0][i].type] = propertiesList[0][i];
            copyProperty[propertiesList[0][i].type].enableMax = false;
        }

        propertiesList.Add(copyProperty);
    }

    /// <summary>
    /// Runs per list element in the inspector. It drops a property the previous level lacks, adds
    /// any the previous level has, and for shared ones copies maxValue and raises value so it never
    /// falls below the previous level.
    /// </summary>
    void OnEndListElementGUI(int index)
    {
        if (index <= 0)
            return;

        var pre = propertiesList[index - 1];
        var cur = propertiesList[index];
        for (int i = 0; i < cur.Count; i++)
        {
            var property = cur[i];
            if (!pre.ContainType(property.type))
            {
                cur.Remove(i);
                // Stops after one removal because removing shifts indexes; further stray entries
                // go on later GUI passes.
                break;
            }
        }

        for (int i = 0; i < pre.Count; i++)
        {
            var property = pre[i];
            if (!cur.ContainType(property.type))
            {
                cur[property.type] = property;
                cur[property.type].enableMax = false;
            }
            else
            {
                cur[property.type].maxValue = property.maxValue;
                if (cur[property.type].value < property.value)
                    cur[property.type].value = property.value;
            }
        }
    }
}
