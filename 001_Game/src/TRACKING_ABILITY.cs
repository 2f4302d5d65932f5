/*
 * Declares two enums over the same six consecutive values, one named by ability and one by
 * internal id, so casting a value from one enum to the other maps ABILITY_1 to 10000, and so on
 * through ABILITY_6 and 10005.
 */
namespace Game
{
    public enum TRACKING_ABILITY
    {
        TRACKING_ABILITY_ABILITY_1 = 339776, /* 10000 */
        TRACKING_ABILITY_ABILITY_2 = 339777, /* 10001 */
        TRACKING_ABILITY_ABILITY_3 = 339778, /* 10002 */
        TRACKING_ABILITY_ABILITY_4 = 339779, /* 10003 */
        TRACKING_ABILITY_ABILITY_5 = 339780, /* 10004 */
        TRACKING_ABILITY_ABILITY_6 = 339781, /* 10005 */

    }

    public enum TRACKING_ABILITY_game_internal_id
    {
        TRACKING_ABILITY_10000 = 339776, /* ABILITY_1 */
        TRACKING_ABILITY_10001 = 339777, /* ABILITY_2 */
        TRACKING_ABILITY_10002 = 339778, /* ABILITY_3 */
        TRACKING_ABILITY_10003 = 339779, /* ABILITY_4 */
        TRACKING_ABILITY_10004 = 339780, /* ABILITY_5 */
        TRACKING_ABILITY_10005 = 339781, /* ABILITY_6 */

    }
}
