/*
 * Declares cooldown kinds; NONE = 0 is the default value.
 */
namespace Game
{
    public enum CooldownType
    {
        NONE,
        CurrentCooldown,
        MaxCooldown,
    }
}
