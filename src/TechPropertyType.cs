/// <summary>
/// Names fourteen tech property kinds, numbered 0 to 13 in declaration order.
/// </summary>
public enum TechPropertyType
{
    Damage,
    CritRate,
    ShootSpeed,
    EnemyBlood,
    BossBlood,
    HeroSkill,
    AutoMergeTime,
    AutoBuyTime,
    TurretHigher,
    ConsumeUnits,
    BreakFrag,
    OfflineEarning,
    ShootRange,
    CritDamage,
}
