/// <summary>
/// Box effect tiers stored as uint; Count is 6, one past Legendary.
/// </summary>
public enum GachaBoxVFX : uint
{
    None            = 0,
    Common          = 1,
    Uncommon        = 2,
    Rare            = 3,
    Epic            = 4,
    Legendary       = 5,
    Count,
}
