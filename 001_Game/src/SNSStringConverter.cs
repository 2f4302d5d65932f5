/*
 * Maps the supported social network types to the strings used as credential prefixes, in both
 * directions.
 */
using System;
using System.Linq;
using lannelia;
using SNS = lannelia.SocialSystem.SNS;

namespace Game
{
    public static class SNSStringConverter
    {
        private static ValueTuple<SNS, string>[] SNSToString = {
                (SNS.Facebook, "facebook"),
                (SNS.GameAPI, "googleplaygames"),
                (SNS.GameCenter, "gamecenter"),
        };

        public static string ToString(SNS sns)
        {
            // For a type not in the table the default tuple is returned, so the result is null.
            return SNSToString.FirstOrDefault(t => t.Item1 == sns).Item2;
        }
        
        public static SNS? FromString(string snsStr)
        {
            // Matching is exact and case-sensitive; unknown strings give null.
            if (SNSToString.Select(t => t.Item2).Contains(snsStr))
            {
                return SNSToString.First(t => t.Item2 == snsStr).Item1;
            }

            return null;
        }
    }
}
