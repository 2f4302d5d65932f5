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

        /// <summary>
        /// The time as written, in the sortable layout "yyyy-MM-dd HH:mm:ssZ"; the Kind is not
        /// converted.
        /// </summary>
        public static string ToISO8601(this DateTime time) => time.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss'Z'", System.Globalization.CultureInfo.InvariantCulture);
    }
}
