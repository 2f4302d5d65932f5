/*
 * Four guild member actions with explicit values rising JOINED, LEFT, KICKED, STARTED; declaration
 * order differs from value order.
 */
namespace Game
{
    public enum TRACKING_GUILD_MEMBER_ACTION
    {
        TRACKING_GUILD_MEMBER_ACTION_JOINED = 355214,
        TRACKING_GUILD_MEMBER_ACTION_KICKED = 355216,
        TRACKING_GUILD_MEMBER_ACTION_LEFT = 355215,
        TRACKING_GUILD_MEMBER_ACTION_STARTED = 355217,

    }

}
