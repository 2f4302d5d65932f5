/*
 * Sixteen public static strings, each holding "ACTIONPHASE." plus its own field name, so TAUNT
 * holds "ACTIONPHASE.TAUNT"; they are listed alphabetically and, unlike most entries elsewhere,
 * have no _DESC twins.
 */
namespace Game.Localization
{
    public class ACTIONPHASE
    {

        public static string ASSIST = "ACTIONPHASE.ASSIST";
        public static string BONUS_ATTACK = "ACTIONPHASE.BONUS_ATTACK";
        public static string COUNTER = "ACTIONPHASE.COUNTER";
        public static string CRITICAL_HIT = "ACTIONPHASE.CRITICAL_HIT";
        public static string DODGE = "ACTIONPHASE.DODGE";
        public static string HOLD = "ACTIONPHASE.HOLD";
        public static string IMMUNE = "ACTIONPHASE.IMMUNE";
        public static string MODIFIER_TURNS = "ACTIONPHASE.MODIFIER_TURNS";
        /// <summary>
        /// The RECAP_ names sit together because of alphabetical order, and RECAP_DEFEAT_HINT
        /// follows RECAP_DEFEAT because the shorter name sorts first.
        /// </summary>
        public static string RECAP_BATTLE_COMPLETED = "ACTIONPHASE.RECAP_BATTLE_COMPLETED";
        public static string RECAP_BATTLE_INCOMPLETE = "ACTIONPHASE.RECAP_BATTLE_INCOMPLETE";
        public static string RECAP_DEFEAT = "ACTIONPHASE.RECAP_DEFEAT";
        public static string RECAP_DEFEAT_HINT = "ACTIONPHASE.RECAP_DEFEAT_HINT";
        public static string RECAP_SUCCESS = "ACTIONPHASE.RECAP_SUCCESS";
        public static string STATUS_EFFECTS = "ACTIONPHASE.STATUS_EFFECTS";
        public static string TAP = "ACTIONPHASE.TAP";
        public static string TAUNT = "ACTIONPHASE.TAUNT";
    }
}
