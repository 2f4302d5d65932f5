/*
 * Gives the listed actions explicit tracking numbers that are not in sequence. A member's value
 * therefore cannot be derived from its neighbour's, and reordering members changes none of them.
 */
namespace Game
{
    /// <summary>
    /// Enumeration to track TLE Actions
    /// </summary>
    public enum TRACKING_TLE_ACTIONS
    {
        TRACKING_TLE_ACTIONS_DOWNLOAD_TLE_CONFIGURATION = 159049,
        TRACKING_TLE_ACTIONS_DO_A_TLE_ACTION_PER_DAY_PER_TLE = 159420,
        TRACKING_TLE_ACTIONS_JOIN_TLE_MANUALLY = 165995,
        TRACKING_TLE_ACTIONS_JOIN_TLE_AUTOMATICALLY = 166044,
        TRACKING_TLE_ACTIONS_REACHED = 165996,
        TRACKING_TLE_ACTIONS_CLAIMED = 165997
    }
}
