/*
 * Defines turret group, type, rarity and property enums, where Odin Inspector LabelText attributes
 * give each member a Chinese display name in the editor.
 */
using Sirenix.OdinInspector;

/// <summary>
/// 组合炮筒
/// </summary>
public enum TurretGroup
{
    /// <summary>
    /// None is -1, so Group_1 is 0 and a zero-initialised TurretGroup reads as Group_1, not None.
    /// </summary>
    [LabelText("空")]
    None = -1,
    [LabelText("组合_1")]
    Group_1,
    [LabelText("组合_2")]
    Group_2,
    [LabelText("组合_3")]
    Group_3,
    [LabelText("组合_4")]
    Group_4,
}

/// <summary>
/// 炮台类型
/// </summary>
public enum TurretType
{
    /// <summary>
    /// Same layout as TurretGroup: None is -1 and Type_1 is the default 0.
    /// </summary>
    [LabelText("空")]
    None = -1,
    [LabelText("类型1")]
    Type_1,
    [LabelText("类型2")]
    Type_2,
    [LabelText("类型3")]
    Type_3,
    [LabelText("类型4")]
    Type_4,
}

/// <summary>
/// 炮台稀有度
/// </summary>
public enum TurretRarity
{
    /// <summary>
    /// With no None member, Common is both 0 and the default value.
    /// </summary>
    [LabelText("普通")]
    Common,
    [LabelText("稀有")]
    Rare,
    [LabelText("史诗")]
    Epic,
    [LabelText("传奇")]
    Legendary,
}

/// <summary>
/// 炮塔属性
/// </summary>
public enum TurretPropertyType
{
    [LabelText("伤害")]
    Damage,
    [LabelText("持续伤害")]
    SustainedDamage,
    [LabelText("射击速度")]
    ShootSpeed,
    [LabelText("射击距离")]
    ShootDistance,
    [LabelText("暴击伤害")]
    CritDamage,
    [LabelText("暴击概率")]
    CritRate,
    [LabelText("伤害范围")]
    DamageRange,
    [LabelText("持续伤害时间")]
    SustainedDamageDuration,
    [LabelText("持续伤害间隔")]
    SustainedDamageInterval,
    [LabelText("降低目标伤害倍率")]
    DamageRate,
    [LabelText("降低目标速度倍率")]
    SlowDownRate,
    [LabelText("减速倍数持续时间")]
    SlowDownDuration,
    /// <summary>
    /// Per their labels, these are separate damage multipliers for ground and flying targets.
    /// </summary>
    [LabelText("对地面目标伤害倍率")]
    DamageForGround,
    [LabelText("对飞行目标伤害倍率")]
    DamageForFlight,
}
