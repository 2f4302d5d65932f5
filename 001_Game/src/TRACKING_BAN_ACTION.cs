/*
 * Ban actions with explicit values, so declaration order does not set them.
 */
namespace Game
{
    public enum TRACKING_BAN_ACTION
    {
        TRACKING_BAN_ACTION_BAN_LIFTED = 123832,
        TRACKING_BAN_ACTION_BAN_PLACED = 123831,

    }

}
