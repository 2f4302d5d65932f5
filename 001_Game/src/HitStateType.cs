/*
 * Uncalculated is 0, so a default value reads as Uncalculated, not None.
 */
namespace Game
{
    public enum HitStateType
    {
        Uncalculated,
        None,
        Miss,
        Blocked,
        Dodged,
        Critical
    }
}
