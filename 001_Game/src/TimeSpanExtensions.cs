/*
 * Formats a TimeSpan as a short string, either with unit letters for its two largest units or as
 * two colon-separated fields.
 */
using System;

namespace Game
{
    public static class TimeSpanExtensions
    {
        public static string ToHumanReadableString(this TimeSpan timespan, bool includeLetters = false)
        {
            if (includeLetters)
            {
                if ((int)timespan.TotalDays > 0)
                {
                    // Example: 1 day 2 hours 30 minutes gives "1d 2h"; 45 seconds alone gives "0m
                    // 45s".
                    return timespan.ToString("%d") + "d " + timespan.ToString("%h") + "h";
                }
                else if((int)timespan.TotalHours > 0)
                {
                    return timespan.ToString("%h") + "h " + timespan.ToString("%m") + "m";
                }
                else if(timespan.TotalSeconds > 0)
                {
                    return timespan.ToString("%m") + "m " + timespan.ToString("%s") + "s";
                }
            }
            else
            {
                // Hours are shown as total hours, so 1 day 2 hours prints as "26:00".
                if((int)timespan.TotalHours > 0)
                {
                    // Example: 26 hours 30 minutes gives "26:30".
                    return ((int)timespan.TotalHours).ToString("00") + ":" + timespan.ToString("mm");
                }
                else if(timespan.TotalSeconds > 0)
                {
                    return timespan.ToString("mm\\:ss");
                }
            }

            // Zero and negative spans fall through to here in both modes.
            return "00:00";
        }
    }
}
