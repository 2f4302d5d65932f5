/*
 * Defines string key constants for SNS linking exchanges; kCredential has the same value,
 * "credential", as StandardProfileKeys.kCredential.
 */
namespace Game
{
    public static class SNSLinkingKeys
    {
        public const string kCredential         = "credential";
        public const string kSecret             = "secret";
        public const string kMySecret           = "mySecret";
        public const string kSuccess            = "success";
        public const string kLinkExisted        = "linkExisted";
        public const string kConflictDetails    = "conflictDetails";
        public const string kCanRelinkAll        = "canRelinkAll";
        public const string kHasThisTypeOfCredential = "hasThisTypeOfCredential";
        public const string kReversibleSwitch = "reversibleSwitch";

        /// <summary>
        /// A second group, set apart by the blank line, holds the keys for both sides' data, the
        /// chosen resolution and the relink-all target.
        /// </summary>
        public const string kMyData = "myData";
        public const string kTheirData = "theirData";
        public const string kConflictResolution = "conflictResolution";
        public const string kRelinkAllTarget = "relinkAllTarget";
    }
}
