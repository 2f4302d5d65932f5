/*
 * Two string key constants, one for end times and one for an offset.
 */
namespace Game
{
    public static class TimerProfileDataKeys
    {
        public const string kRefreshTimersEndTimes = "EndTimes";
        public const string kTimeZoneOffset = "Offset";
    }
}
