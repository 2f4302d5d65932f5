/*
 * Field names that code reads out of the minifig level-up JSON data.
 */
namespace Common {
    public static class MinifigLevelUpKeys{
        // JSON Keys used in levelUp.json
        public const string kMFCost = "minifigs";
        /// <summary>
        /// The values under this key hold the stat requirements listed below.
        /// </summary>
        public const string kRequirement = "requirements";
        public const string kHealth = "health";
        public const string kFight = "fight";
        public const string kConstruct = "construct";
        public const string kDeconstruct = "deconstruct";
        public const string kOpen = "open";
    }
}
