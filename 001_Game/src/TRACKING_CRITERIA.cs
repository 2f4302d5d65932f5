/*
 * Two criteria with explicit values; LEADERBOARD's value is one below INDIVIDUAL's.
 */
namespace Game
{
    public enum TRACKING_CRITERIA
    {
        TRACKING_CRITERIA_INDIVIDUAL = 166001,
        TRACKING_CRITERIA_LEADERBOARD = 166000,

    }

}
