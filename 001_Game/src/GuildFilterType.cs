
/*
 * Declares five guild filter options, from NumMembers = 0 to Suggested = 4.
 */
namespace Game
{
    public enum GuildFilterType
    {
        NumMembers,
        Power,
        RaidPoints,
        RecentActivity,
        Suggested
    }
}
