/// <summary>
/// Item kinds; the order is kept so stored numbers stay valid.
/// </summary>
public enum ItemType
{
    Consumable,
    Tool,
    Technology,
    Chest,
    Turret,
    Hero,
}

public enum ChestType
{
    Free,
    King,
    Gold,
    Diamond,
    Boss1,
    Boss2,
}

public enum ConsumableItemType
{
    Coin,
    Gem,
    Unit,
    TechFragment,
}

public enum StoreItemType
{
    Gem,
    Unit,
    TechFragment,
}

public enum CurrencyType
{
    CO,
}

public enum HeroType
{
    Type_1,
}

/// <summary>
/// Tech groups, named like TurretGroup's; each has its own bag and slots.
/// </summary>
public enum TechGroup
{
    Group_1,
    Group_2,
}

public enum HeroSkillClipsEnemyScope
{
    All,
}

public enum HeroSkillClipsType
{
    Damage,
}

public enum HeroSkillBuffScope
{
    All,
    Random,
}
