/*
 * Declares public static strings whose values are "DAILIES." followed by the field name. Since
 * every field name here itself starts with DAILIES_, each value carries the word twice, as in
 * "DAILIES.DAILIES_PVP". The fields are listed in alphabetical order, and the class does nothing
 * beyond its static initializers.
 */
namespace Game.Localization
{
    public class DAILIES
    {

        /// <summary>
        /// The value repeats this field name letter for letter, so any change to the spelling of
        /// the name must be made in the string too, or the two stop matching.
        /// </summary>
        public static string DAILIES_BRICK_SEPERATOR = "DAILIES.DAILIES_BRICK_SEPERATOR";
        public static string DAILIES_BUILDER_BATTLES = "DAILIES.DAILIES_BUILDER_BATTLES";
        /// <summary>
        /// Entries ending in _2, such as DAILIES_BUILDER_BATTLES_2 and DAILIES_LOOT_2, are separate
        /// fields with their own strings, and each sorts straight after its unsuffixed counterpart.
        /// </summary>
        public static string DAILIES_BUILDER_BATTLES_2 = "DAILIES.DAILIES_BUILDER_BATTLES_2";
        public static string DAILIES_CHALLENGES = "DAILIES.DAILIES_CHALLENGES";
        public static string DAILIES_COLLECT_ENREGY = "DAILIES.DAILIES_COLLECT_ENREGY";
        public static string DAILIES_COMPLETE_ALL = "DAILIES.DAILIES_COMPLETE_ALL";
        public static string DAILIES_COMPLETE_ALL_DESC = "DAILIES.DAILIES_COMPLETE_ALL_DESC";
        public static string DAILIES_ENERGY_EXPIRES = "DAILIES.DAILIES_ENERGY_EXPIRES";
        public static string DAILIES_EXPLORER_BATTLES = "DAILIES.DAILIES_EXPLORER_BATTLES";
        public static string DAILIES_EXPLORER_BATTLES_2 = "DAILIES.DAILIES_EXPLORER_BATTLES_2";
        public static string DAILIES_GACHA = "DAILIES.DAILIES_GACHA";
        public static string DAILIES_GEAR_MF = "DAILIES.DAILIES_GEAR_MF";
        public static string DAILIES_HARD_MISSIONS = "DAILIES.DAILIES_HARD_MISSIONS";
        public static string DAILIES_HARD_MISSIONS_2 = "DAILIES.DAILIES_HARD_MISSIONS_2";
        public static string DAILIES_LEGOBIN_BATTLES = "DAILIES.DAILIES_LEGOBIN_BATTLES";
        public static string DAILIES_LEGOBIN_BATTLES_2 = "DAILIES.DAILIES_LEGOBIN_BATTLES_2";
        public static string DAILIES_LEVELUP_MF = "DAILIES.DAILIES_LEVELUP_MF";
        public static string DAILIES_LOOT = "DAILIES.DAILIES_LOOT";
        public static string DAILIES_LOOT_2 = "DAILIES.DAILIES_LOOT_2";
        public static string DAILIES_NEXT_FREE_ENERGY = "DAILIES.DAILIES_NEXT_FREE_ENERGY";
        public static string DAILIES_PURCHASES = "DAILIES.DAILIES_PURCHASES";
        public static string DAILIES_PVP = "DAILIES.DAILIES_PVP";
        public static string DAILIES_TOTAL_BATTLES = "DAILIES.DAILIES_TOTAL_BATTLES";
    }
}
