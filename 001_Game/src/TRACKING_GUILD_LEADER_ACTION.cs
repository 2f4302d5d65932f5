/*
 * Three guild leader actions with explicit consecutive values: PROMOTED lowest, then DEMOTED, then
 * KICKED.
 */
namespace Game
{
    public enum TRACKING_GUILD_LEADER_ACTION
    {
        TRACKING_GUILD_LEADER_ACTION_MEMBER_DEMOTED = 355220,
        TRACKING_GUILD_LEADER_ACTION_MEMBER_KICKED = 355221,
        TRACKING_GUILD_LEADER_ACTION_MEMBER_PROMOTED = 355219,

    }

}
