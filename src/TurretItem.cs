using Sirenix.OdinInspector;

/// <summary>
/// A turret in the catalogue; type, rarity, level and cards all come from its profile.
/// </summary>
public class TurretItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting"), HideLabel]
    public TurretProfile profile;

    public TurretType type => profile.type;

    public TurretRarity rarity => profile.rarity;

    public int Lv => profile.Lv;

    public bool Unlocked => profile.Unlocked;

    /// <summary>
    /// The turret's card count.
    /// </summary>
    public override int Amount
    {
        get => profile.CardAmount;
        set => profile.CardAmount = value;
    }

    public TurretProperty Property => new TurretProperty(profile);
}
