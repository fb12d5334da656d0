using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>
/// One turret stat; maxValue is the scale some stats are read against, e.g. CritRate 25 of 100.
/// </summary>
[Serializable]
public class TurretPropertyValue
{
    [LabelText("属性")] public TurretPropertyType type;
    [LabelText("值")] public float value;
    [LabelText("最大值"), ShowIf("enableMax", true)] public float maxValue;
    [LabelText("启用最大值")] public bool enableMax;
}

/// <summary>
/// The stats of one turret level, at most one entry per type.
/// </summary>
[Serializable]
public class TurretPropertyList
{
    [TableList] public List<TurretPropertyValue> properties = new List<TurretPropertyValue>();

    public int Count => properties.Count;

    public TurretPropertyValue this[int index] => properties[index];

    /// <summary>
    /// An unlisted type reads as a zero entry; setting stores a copy of the given entry.
    /// </summary>
    public TurretPropertyValue this[TurretPropertyType t]
    {
        get => properties.Find(x => x.type == t) ?? new TurretPropertyValue {type = t};
        set
        {
            var copy = new TurretPropertyValue
                {type = t, value = value.value, maxValue = value.maxValue, enableMax = value.enableMax};
            var index = properties.FindIndex(x => x.type == t);
            if (index < 0)
                properties.Add(copy);
            else
                properties[index] = copy;
        }
    }

    public void Remove(int index)
    {
        properties.RemoveAt(index);
    }

    public bool ContainType(TurretPropertyType t)
    {
        return properties.Exists(x => x.type == t);
    }
}

/// <summary>
/// A bonus, as a fraction of the base value, counted from unlockLv on.
/// </summary>
[Serializable]
public class TurretExtraProperty
{
    public TurretPropertyType type;
    public float value;
    [MinValue(1)] public int unlockLv;
}

/// <summary>
/// One stat's values by level: values[0] is level 1.
/// </summary>
[Serializable]
public class TurretBaseProperty
{
    public TurretPropertyType type;
    public float[] values;
}

/// <summary>
/// A turret's stats at its current level, extras included; unlisted stats are 0.
/// </summary>
public class TurretProperty
{
    public TurretPropertyValue Damage, SustainedDamage, ShootSpeed, ShootDistance, CritDamage, CritRate,
        DamageRange, SusDamageDuration, SusDamageInterval, DamageRate, SlowDownRate, SlowDownDuration;

    public TurretProperty(TurretProfile profile)
    {
        Damage = Get(profile, TurretPropertyType.Damage);
        SustainedDamage = Get(profile, TurretPropertyType.SustainedDamage);
        ShootSpeed = Get(profile, TurretPropertyType.ShootSpeed);
        ShootDistance = Get(profile, TurretPropertyType.ShootDistance);
        CritDamage = Get(profile, TurretPropertyType.CritDamage);
        CritRate = Get(profile, TurretPropertyType.CritRate);
        DamageRange = Get(profile, TurretPropertyType.DamageRange);
        SusDamageDuration = Get(profile, TurretPropertyType.SustainedDamageDuration);
        SusDamageInterval = Get(profile, TurretPropertyType.SustainedDamageInterval);
        DamageRate = Get(profile, TurretPropertyType.DamageRate);
        SlowDownRate = Get(profile, TurretPropertyType.SlowDownRate);
        SlowDownDuration = Get(profile, TurretPropertyType.SlowDownDuration);
    }

    static TurretPropertyValue Get(TurretProfile profile, TurretPropertyType t)
    {
        return new TurretPropertyValue
            {type = t, value = profile.CalculatePropertyValue(t), maxValue = profile.BaseProperties[t].maxValue};
    }
}
