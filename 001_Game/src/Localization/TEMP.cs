/*
 * Holds localization keys as static strings, each valued as TEMP, a dot and the field name,
 * grouped under LEVEL, POWER and RANK prefixes.
 */
namespace Game.Localization
{
    public class TEMP
    {
        #region Private Methods

        #endregion //Private Methods

        #region Properties

        /// <summary>
        /// LEVEL keys cover five characters, the same five that the RANK keys cover.
        /// </summary>
        public static string LEVEL_ICEPLANETCHIEF = "TEMP.LEVEL_ICEPLANETCHIEF";

        public static string LEVEL_IMPERIALSOLDIER = "TEMP.LEVEL_IMPERIALSOLDIER";

        public static string LEVEL_MAIDENNECKLACE = "TEMP.LEVEL_MAIDENNECKLACE";

        public static string LEVEL_POLICECOP = "TEMP.LEVEL_POLICECOP";

        public static string LEVEL_SENSEIWU = "TEMP.LEVEL_SENSEIWU";

        /// <summary>
        /// POWER keys cover ten characters, which include all five of the LEVEL ones plus five
        /// more.
        /// </summary>
        public static string POWER_5THPERSON = "TEMP.POWER_5THPERSON";

        public static string POWER_AXEMAN = "TEMP.POWER_AXEMAN";

        public static string POWER_CHICKENGUY = "TEMP.POWER_CHICKENGUY";

        public static string POWER_ICEPLANETCHIEF = "TEMP.POWER_ICEPLANETCHIEF";

        public static string POWER_IMPERIALSOLDIER = "TEMP.POWER_IMPERIALSOLDIER";

        public static string POWER_INTERGALACTICGIRL = "TEMP.POWER_INTERGALACTICGIRL";

        public static string POWER_KAI = "TEMP.POWER_KAI";

        public static string POWER_MAIDENNECKLACE = "TEMP.POWER_MAIDENNECKLACE";

        public static string POWER_POLICECOP = "TEMP.POWER_POLICECOP";

        public static string POWER_SENSEIWU = "TEMP.POWER_SENSEIWU";

        /// <summary>
        /// RANK keys match the LEVEL set one for one, so a character added to one group should be
        /// added to the other.
        /// </summary>
        public static string RANK_ICEPLANETCHIEF = "TEMP.RANK_ICEPLANETCHIEF";

        public static string RANK_IMPERIALSOLDIER = "TEMP.RANK_IMPERIALSOLDIER";

        public static string RANK_MAIDENNECKLACE = "TEMP.RANK_MAIDENNECKLACE";

        public static string RANK_POLICECOP = "TEMP.RANK_POLICECOP";

        public static string RANK_SENSEIWU = "TEMP.RANK_SENSEIWU";

        #endregion //Properties
    }
}
