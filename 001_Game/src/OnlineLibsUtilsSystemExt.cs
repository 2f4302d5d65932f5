/*
 * Country-code helpers on OnlineLibsUtilsSystem. One queries every CountryCodeSource value for its
 * code. The other returns "IT" if any source reports it, and otherwise returns the system's
 * default code.
 */
using lannelia;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public static class OnlineLibsUtilsSystemExt
    {
        public static IEnumerable<string> GetCountryCodesFromAllSources(this OnlineLibsUtilsSystem onlineLibsUtilsSystem)
        {
            return System.Enum.GetValues(typeof(OnlineLibsUtilsSystem.CountryCodeSource))
                              .Cast<OnlineLibsUtilsSystem.CountryCodeSource>()
                              .Select(s => onlineLibsUtilsSystem.GetCountryCodeBySource(s));
        }

        public static string GetCountryCodeWithCoppaOverride(this OnlineLibsUtilsSystem onlineLibsUtilsSystem)
        {
            string[] coppa_regions = new string[] { "IT" };
            string[] data = onlineLibsUtilsSystem.GetCountryCodesFromAllSources().ToArray();
            foreach (var c in coppa_regions)
            {
                // Each listed region is looked for in order across all sources, so one source
                // reporting it is enough to override the default.
                int index = data.FindIndex(k => k == c);
                if (index != -1)
                    return data[index];
            }
            return onlineLibsUtilsSystem.GetCountryCode();
        }
    }
}
