/*
 * Describes one turret kind as an asset. The player's level and card count for it live in
 * PlayerPrefs under keys built from id. The next upgrade's coin and card price is looked up by the
 * current level. BaseProperties and NextBaseProperties map each base property type to its value at
 * the current and next level.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class TurretData : SerializedScriptableObject
{
    [BoxGroup("General Settings")]
    [HideLabel]
    [PreviewField(85, ObjectFieldAlignment.Left)]
    [HorizontalGroup("General Settings/Split", 85, LabelWidth = 70)]
    public Sprite towerSprite;

    [BoxGroup("General Settings")]
    [VerticalGroup("General Settings/Split/Meta")] public int id;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] public string Name;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [AssetsOnly] public GameObject prefab;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [OnValueChanged("UpdateMaxLv")] [MinValue(1)] public int lvMax;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [EnumToggleButtons] public TurretType type;
    [BoxGroup("General Settings")] [VerticalGroup("General Settings/Split/Meta")] [EnumToggleButtons] public TurretRarity rarity;

    [ListDrawerSettings(ShowIndexLabels = true, DraggableItems = true)]
    public List<TurretPropertyList> propertiesList = new List<TurretPropertyList>();
    /// <summary>
    /// Per-type value arrays read by BaseProperties and NextBaseProperties, one value per level.
    /// </summary>
    public List<TurretBaseProperty> baseProperties = new List<TurretBaseProperty>();
    public List<TurretExtraProperty> extraProperties = new List<TurretExtraProperty>();

    /// <summary>
    /// Indexed by the current Lv, so entry n is the price of going from level n to n+1.
    /// </summary>
    [ListDrawerSettings(ShowIndexLabels = true, DraggableItems = true)]
    public int[] upgradeCosts;

    public int[] upgradeCards;

    public int Lv
    {
        // Common turrets start at level 1 with one card; other rarities start at 0 and stay
        // locked.
        get => PlayerPrefs.GetInt("TowerLv_" + id,
            rarity == TurretRarity.Common ? 1 : 0);
        // TurretProfile uses the same key, so a profile and a data asset with the same id share
        // one stored level.
        set => PlayerPrefs.SetInt("TowerLv_" + id, value);
    }

    public int CardAmount
    {
        get => PlayerPrefs.GetInt("TowerNum_" + id,
            rarity == TurretRarity.Common ? 1 : 0);
        set => PlayerPrefs.SetInt("TowerNum_" + id, value);
    }

    /// <summary>
    /// Needs both a level of at least 1 and at least one card.
    /// </summary>
    public bool Unlocked => Lv >= 1 && CardAmount >= 1;

    public int UpgradeCosts
    {
        get
        {
            // With upgradeCosts {0, 100, 200}, Lv 1 returns 100 and Lv 3 runs past the array and
            // returns 0.
            if (upgradeCosts != null && upgradeCosts.Length > Lv)
                return upgradeCosts[Lv];

            return 0;
        }
    }

    public int UpgradeCards
    {
        get
        {
            if (upgradeCards != null && upgradeCards.Length > Lv)
                return upgradeCards[Lv];

            return 0;
        }
    }

    /// <summary>
    /// Checks only lvMax and cards; coins are not checked here.
    /// </summary>
    public bool Upgrade => Lv < lvMax && CardAmount >= UpgradeCards;

    public Dictionary<TurretPropertyType, float> BaseProperties
    {
        get
        {
            var properties = new Dictionary<TurretPropertyType, float>();
            foreach (var property in baseProperties)
            {
                float value = 0;
                if (property.values != null && Lv >= 1)
                {
                    var count = property.values.Length;
                    // Level n reads values[n-1], and the last entry is repeated past the array's
                    // end; a locked level 0 reads nothing and stays 0.
                    if (count >= Lv)
                        value = property.values[Lv - 1];
                    else if (count > 0)
                        value = property.values[count - 1];
                }

                // Dictionary.Add throws if two base properties share a type.
                properties.Add(property.type, value);
            }

            return properties;
        }
    }

    public Dictionary<TurretPropertyType, float> NextBaseProperties
    {
        get
        {
            var properties = new Dictionary<TurretPropertyType, float>();
            foreach (var property in baseProperties)
            {
                float value = 0;
                if (property.values != null)
                {
                    var count = property.values.Length;
                    // Reads values[Lv]. With three values, Lv 1 reads values[1] and Lv 3 repeats
                    // values[2]. Unlike BaseProperties, Lv 0 reads values[0].
                    if (count >= Lv + 1)
                        value = property.values[Lv];
                    else if (count > 0)
                        value = property.values[count - 1];
                }

                properties.Add(property.type, value);
            }

            return properties;
        }
    }

    /// <summary>
    /// Named by OnValueChanged on lvMax, so the inspector calls it whenever lvMax changes.
    /// </summary>
    private void UpdateMaxLv()
    {
    }

    void CustomAddProperty()
    {
    }

    [OnInspectorGUI]
    void OnInspectorGUITest()
    {
    }
}
