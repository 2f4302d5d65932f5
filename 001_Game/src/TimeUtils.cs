using Ixtarex.Util;
using System;

namespace Game
{
    public static class TimeUtils
    {
        /// <summary>
        /// Returns a local DateTime instance that represents the time provided unixTimeStamp.
        /// </summary>
        /// <param name="unixTimeStamp">The unix timestamp.</param>
        /// <returns></returns>
        public static DateTime UnixTimeStampToDateTime(uint unixTimeStamp)
        {
            DateTime dateTime = DateTimeUtil.FromEpoch(unixTimeStamp);
            return dateTime;
        }

        /// <summary>
        /// This compares against server time, not the device clock, so a changed local clock does
        /// not move the result.
        /// </summary>
        public static bool HasUnixTimePassed(uint unixTimeStamp)
        {
            var time = DateTimeUtil.FromEpoch(unixTimeStamp);
            return ServerTimeManager.GetInstance().GetCurrentTime() > time;
        }

        /// <summary>
        /// Gets the start of today.
        /// </summary>
        /// <param name="timeZone">UTC or Local.</param>
        /// <returns></returns>
        public static DateTime GetStartOfToday(DateTimeKind timeZone)
        {
            var currentTime = timeZone == DateTimeKind.Local ? ServerTimeManager.GetInstance().GetCurrentLocalTime() : ServerTimeManager.GetInstance().GetCurrentTime();
            // Subtracting the time of day keeps the Kind of the source value, so a Local request
            // gives local midnight and a UTC request gives UTC midnight.
            return currentTime - currentTime.TimeOfDay;
        }

        /// <summary>
        /// Gets the start of the next day.
        /// </summary>
        /// <param name="timeZone">UTC or Local.</param>
        /// <returns></returns>
        public static DateTime GetStartOfTomorrow(DateTimeKind timeZone)
        {
            // This adds a fixed 24 hours, so on a local daylight-saving change day the result is
            // off from the real next midnight by the shift.
            return GetStartOfToday(timeZone) + new TimeSpan(24, 0, 0);
        }

        /// <summary>
        /// The number of days until the next day of the week.
        /// </summary>
        /// <param name="today">The current day of the week.</param>
        /// <param name="compare">The target day of the week.</param>
        /// <returns></returns>
        public static int DaysUntilNext(DayOfWeek today, DayOfWeek compare)
        {
            // The result runs from 0 to 6 and is never 7, so the same day gives 0. For example,
            // Friday(5) to Monday(1) gives 1 - 5 + 7 = 3.
            return (int)today <= (int)compare ? (int)compare - (int)today : (int)compare - (int)today + 7;
        }

        /// <summary>
        /// Gets the day of week today.
        /// </summary>
        /// <param name="timeZone">UTC or Local.</param>
        /// <returns></returns>
        public static DayOfWeek GetDayOfWeekToday(DateTimeKind timeZone)
        {
            var currentTime = timeZone == DateTimeKind.Local ? ServerTimeManager.GetInstance().GetCurrentLocalTime() : ServerTimeManager.GetInstance().GetCurrentTime();
            return currentTime.DayOfWeek;
        }

        public static DateTime GetCurrentLocalTime()
        {
            var time = ServerTimeManager.GetInstance().GetCurrentLocalTime();
            return time;
        }
    }
}
