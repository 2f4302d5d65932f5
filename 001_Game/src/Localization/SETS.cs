/*
 * Holds localization keys for set names as static strings, each valued as the class name, a dot
 * and the field name.
 */
namespace Game.Localization
{
    public class SETS
    {
        #region Private Methods

        #endregion //Private Methods

        #region Properties

        /// <summary>
        /// The string value, not the field name, is the key, so renaming a field alone leaves the
        /// key text unchanged.
        /// </summary>
        public static string SET_AMBULANCE = "SETS.SET_AMBULANCE";

        public static string SET_ARMOR_SHOP = "SETS.SET_ARMOR_SHOP";

        public static string SET_BLACK_MONARCHS_GHOST = "SETS.SET_BLACK_MONARCHS_GHOST";

        public static string SET_CARIBBEAN_CLIPPER = "SETS.SET_CARIBBEAN_CLIPPER";

        public static string SET_ELDORADO_FORTRESS = "SETS.SET_ELDORADO_FORTRESS";

        public static string SET_GUARDED_INN = "SETS.SET_GUARDED_INN";

        public static string SET_KAI_FIGHTER = "SETS.SET_KAI_FIGHTER";

        public static string SET_KINGS_CARRIAGE = "SETS.SET_KINGS_CARRIAGE";

        public static string SET_KINGS_CASTLE = "SETS.SET_KINGS_CASTLE";

        public static string SET_MAJISTOS_TOWER = "SETS.SET_MAJISTOS_TOWER";

        public static string SET_PIZZA_TO_GO = "SETS.SET_PIZZA_TO_GO";

        public static string SET_POLARIS_I_SPACE_LAB = "SETS.SET_POLARIS_I_SPACE_LAB";

        public static string SET_POLICE_COMMAND_BASE = "SETS.SET_POLICE_COMMAND_BASE";

        public static string SET_SPACE_CRUISER_AND_MOONBASE = "SETS.SET_SPACE_CRUISER_AND_MOONBASE";

        /// <summary>
        /// These fields are public and not readonly, so any code can reassign a key at runtime;
        /// every reader then sees the new value.
        /// </summary>
        public static string SET_TEMPLE_OF_AIRJITZU = "SETS.SET_TEMPLE_OF_AIRJITZU";

        #endregion //Properties
    }
}
