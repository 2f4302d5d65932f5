/*
 * Gives match kinds explicit tracking numbers. Because the numbers are explicit, reordering
 * members leaves each value unchanged.
 */
namespace Game
{
    /// <summary>
    /// Tracking variable for Matches
    /// </summary>
    public enum TRACKING_MATCH_TYPE
    {
        TRACKING_MATCH_TYPE_CAMPAIGN = 360812,
        TRACKING_MATCH_TYPE_DAILY_CHALLENGE = 360813,
        TRACKING_MATCH_TYPE_TLE = 360814,
        TRACKING_MATCH_TYPE_RAID = 360815,
        TRACKING_MATCH_TYPE_PVP = 360816
    }
}
