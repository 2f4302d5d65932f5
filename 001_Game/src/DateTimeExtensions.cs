using System;

namespace Game
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The Kind is overwritten, not converted, so a local time is read as if it were already
        /// UTC.
        /// </summary>
        public static long ToUnixTimeSeconds(this DateTime time) => ((DateTimeOffset)DateTime.SpecifyKind(time, DateTimeKind.Utc)).ToUnixTimeSeconds();
    }
}
