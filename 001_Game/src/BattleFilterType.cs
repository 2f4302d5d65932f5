/*
 * Declares five battle list filters, with All = 0 as the default.
 */
namespace Game
{
    public enum BattleFilterType
    {
        All,
        Theme,
        Available,
        Locked,
        Role
    }
}
