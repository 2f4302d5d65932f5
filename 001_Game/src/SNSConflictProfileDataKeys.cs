/*
 * Defines string key constants for profile fields in an SNS conflict: three name-part ids,
 * experience, five counts and a credentials entry.
 */
namespace Game
{
    public static class SNSConflictProfileDataKeys
    {
        /// <summary>
        /// These name-part keys use values distinct from the "prefix", "root" and "suffix" keys in
        /// StandardProfileKeys.
        /// </summary>
        public const string kNamePrefixId       = "namePrefixId";
        public const string kNameRootId         = "nameRootId";
        public const string kNameSuffixId       = "nameSuffixId";
        public const string kExperience         = "experience";
        public const string kUnlockedMinifigsCount         = "unlockedMinifigsCount";
        public const string kAwesomenessCount         = "awesomenessCount";
        public const string kUnlockedSetsCount         = "unlockedSetsCount";
        public const string kSoftCurrencyCount         = "softCurrencyCount";
        public const string kHardCurrencyCount = "hardCurrencyCount";
        public const string kCredentials = "credentials";
    }
}
