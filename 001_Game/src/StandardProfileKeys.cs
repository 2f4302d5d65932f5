/*
 * Defines string key constants for standard profile fields; most values begin with an underscore,
 * while kCredential, kLevel, kLastSession and the three name-part keys do not.
 */
namespace Game
{
    public static class StandardProfileKeys
    {
        public const string kCredential    = "credential";
        public const string kLevel         = "level";
        /// <summary>
        /// This is the only snake_case value among these keys.
        /// </summary>
        public const string kLastSession   = "last_session";
        public const string kClanData      = "_clan"; 
        public const string kTimeZoneOffset= "_tzoff";
        public const string kName          = "_name";
        public const string kKeyNamePrefix = "prefix";
        public const string kKeyNameRoot   = "root";
        public const string kKeyNameSuffix = "suffix";
        public const string kDlcTocVersion = "_dlcTocVersion";
        public const string kAccessRestriction = "_accessRestriction";
    }
}
