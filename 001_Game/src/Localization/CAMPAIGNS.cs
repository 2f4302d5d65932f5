/*
 * Supplies a flat list of public static strings, each set to "CAMPAIGNS." followed by the field's
 * own name, so CAMPAIGNS.LIST_TITLE reads back as "CAMPAIGNS.LIST_TITLE". Nothing is computed; the
 * values exist once the class's static initializers have run on first access. The names are in
 * alphabetical order, with an underscore and any digit sorting ahead of letters. A name and its
 * string must be changed together to stay equal.
 */
namespace Game.Localization
{
    /// <summary>
    /// Like the other classes here, it is not static and has no instance members, and its fields
    /// are assignable, so a write to any of them replaces the string for all later readers.
    /// </summary>
    public class CAMPAIGNS
    {


        public static string ACTIVE_EVENT_REWARD_INFO = "CAMPAIGNS.ACTIVE_EVENT_REWARD_INFO";
        public static string BATTLE_ELIGIBILITY = "CAMPAIGNS.BATTLE_ELIGIBILITY";
        public static string BATTLE_PLAYABLE_IN = "CAMPAIGNS.BATTLE_PLAYABLE_IN";
        public static string BOARD_INSTRUCTION = "CAMPAIGNS.BOARD_INSTRUCTION";
        public static string BUILD_TEAM = "CAMPAIGNS.BUILD_TEAM";
        public static string BUILDER_CAMPAIGN = "CAMPAIGNS.BUILDER_CAMPAIGN";
        public static string BUTTON_BATTLE = "CAMPAIGNS.BUTTON_BATTLE";
        public static string BUTTON_GO_TO_EVENT = "CAMPAIGNS.BUTTON_GO_TO_EVENT";
        public static string BUTTON_PREVIEW_EVENT = "CAMPAIGNS.BUTTON_PREVIEW_EVENT";
        /// <summary>
        /// The number sits in the name without an underscore, and the string keeps the plural class
        /// prefix, so CAMPAIGN2_DESC holds "CAMPAIGNS.CAMPAIGN2_DESC".
        /// </summary>
        public static string CAMPAIGN1_DESC = "CAMPAIGNS.CAMPAIGN1_DESC";
        public static string CAMPAIGN2_DESC = "CAMPAIGNS.CAMPAIGN2_DESC";
        public static string CAMPAIGN3_DESC = "CAMPAIGNS.CAMPAIGN3_DESC";
        public static string CHALLENGE_EXPIRED_INFO = "CAMPAIGNS.CHALLENGE_EXPIRED_INFO";
        public static string CHALLENGE_EXPIRED_TITLE = "CAMPAIGNS.CHALLENGE_EXPIRED_TITLE";
        public static string CHALLENGE_OPEN = "CAMPAIGNS.CHALLENGE_OPEN";
        public static string CHAPTER_LOCKED = "CAMPAIGNS.CHAPTER_LOCKED";
        public static string CHAPTER_MISSION_TITLE = "CAMPAIGNS.CHAPTER_MISSION_TITLE";
        public static string CHAPTER_UNLOCK_LEVEL = "CAMPAIGNS.CHAPTER_UNLOCK_LEVEL";
        public static string CHAPTER_UNLOCK_PROGRESSION = "CAMPAIGNS.CHAPTER_UNLOCK_PROGRESSION";
        /// <summary>
        /// The seven DAY_ names run alphabetically (FRI, MON, SAT, SUN, THU, TUE, WED), not in week
        /// order, so code that needs a weekday sequence cannot take it from the order they are
        /// listed in.
        /// </summary>
        public static string DAY_FRI = "CAMPAIGNS.DAY_FRI";
        public static string DAY_MON = "CAMPAIGNS.DAY_MON";
        public static string DAY_SAT = "CAMPAIGNS.DAY_SAT";
        public static string DAY_SUN = "CAMPAIGNS.DAY_SUN";
        public static string DAY_THU = "CAMPAIGNS.DAY_THU";
        public static string DAY_TUE = "CAMPAIGNS.DAY_TUE";
        public static string DAY_WED = "CAMPAIGNS.DAY_WED";
        public static string DETAILS_TITLE = "CAMPAIGNS.DETAILS_TITLE";
        public static string ELIGIBLE_TITLE = "CAMPAIGNS.ELIGIBLE_TITLE";
        public static string EMPTY_NOTIFICATION = "CAMPAIGNS.EMPTY_NOTIFICATION";
        public static string EVENT_COMPLETED_INFO = "CAMPAIGNS.EVENT_COMPLETED_INFO";
        public static string EVENT_COMPLETED_TITLE = "CAMPAIGNS.EVENT_COMPLETED_TITLE";
        public static string EVENT_EXPIRED_INFO = "CAMPAIGNS.EVENT_EXPIRED_INFO";
        public static string EVENT_EXPIRED_TITLE = "CAMPAIGNS.EVENT_EXPIRED_TITLE";
        public static string EVENT_TYPE_BASIC = "CAMPAIGNS.EVENT_TYPE_BASIC";
        public static string EVENT_TYPE_COLLECTOR = "CAMPAIGNS.EVENT_TYPE_COLLECTOR";
        public static string EVENT_TYPE_GOODIE = "CAMPAIGNS.EVENT_TYPE_GOODIE";
        public static string EVENT_TYPE_MASTER = "CAMPAIGNS.EVENT_TYPE_MASTER";
        public static string EVENT_TYPE_SPECIAL = "CAMPAIGNS.EVENT_TYPE_SPECIAL";
        public static string EVENT_TYPE_UNBOXED = "CAMPAIGNS.EVENT_TYPE_UNBOXED";
        /// <summary>
        /// The EXPLORER_ entries come in _DESC and _NAME pairs keyed by two numbers, 1_1 through
        /// 1_5; since _DESC sorts before _NAME, each pair lists its _DESC member first.
        /// </summary>
        public static string EXPLORER_1_1_DESC = "CAMPAIGNS.EXPLORER_1_1_DESC";
        public static string EXPLORER_1_1_NAME = "CAMPAIGNS.EXPLORER_1_1_NAME";
        public static string EXPLORER_1_2_DESC = "CAMPAIGNS.EXPLORER_1_2_DESC";
        public static string EXPLORER_1_2_NAME = "CAMPAIGNS.EXPLORER_1_2_NAME";
        public static string EXPLORER_1_3_DESC = "CAMPAIGNS.EXPLORER_1_3_DESC";
        public static string EXPLORER_1_3_NAME = "CAMPAIGNS.EXPLORER_1_3_NAME";
        public static string EXPLORER_1_4_DESC = "CAMPAIGNS.EXPLORER_1_4_DESC";
        public static string EXPLORER_1_4_NAME = "CAMPAIGNS.EXPLORER_1_4_NAME";
        public static string EXPLORER_1_5_DESC = "CAMPAIGNS.EXPLORER_1_5_DESC";
        public static string EXPLORER_1_5_NAME = "CAMPAIGNS.EXPLORER_1_5_NAME";
        /// <summary>
        /// EXPLORER_1_H_1 sorts after EXPLORER_1_5 because the digit 5 precedes the letter H, and
        /// before EXPLORER_CAMPAIGN because the digit 1 precedes C.
        /// </summary>
        public static string EXPLORER_1_H_1_DESC = "CAMPAIGNS.EXPLORER_1_H_1_DESC";
        public static string EXPLORER_1_H_1_NAME = "CAMPAIGNS.EXPLORER_1_H_1_NAME";
        public static string EXPLORER_CAMPAIGN = "CAMPAIGNS.EXPLORER_CAMPAIGN";
        public static string INACTIVE_EVENT = "CAMPAIGNS.INACTIVE_EVENT";
        public static string INACTIVE_EVENT_REWARD_INFO = "CAMPAIGNS.INACTIVE_EVENT_REWARD_INFO";
        public static string INACTIVE_EVENT_REWARD_INSTRUCTION = "CAMPAIGNS.INACTIVE_EVENT_REWARD_INSTRUCTION";
        public static string LEGO_BIN_CAMPAIGN = "CAMPAIGNS.LEGO_BIN_CAMPAIGN";
        public static string LIST_TITLE = "CAMPAIGNS.LIST_TITLE";
        /// <summary>
        /// LOCK_CAMPAIGN_BATTLE and LOCK_CAMPAIGN_BATTLE_GENERIC share a prefix but are separate
        /// fields with separate strings; the shorter name sorts first.
        /// </summary>
        public static string LOCK_CAMPAIGN_BATTLE = "CAMPAIGNS.LOCK_CAMPAIGN_BATTLE";
        public static string LOCK_CAMPAIGN_BATTLE_GENERIC = "CAMPAIGNS.LOCK_CAMPAIGN_BATTLE_GENERIC";
        public static string LOCK_CAMPAIGN_CHAPTER = "CAMPAIGNS.LOCK_CAMPAIGN_CHAPTER";
        public static string LOCK_CAMPAIGN_FULL = "CAMPAIGNS.LOCK_CAMPAIGN_FULL";
        public static string LOCK_FPP = "CAMPAIGNS.LOCK_FPP";
        public static string LOCK_PLAYER_LEVEL = "CAMPAIGNS.LOCK_PLAYER_LEVEL";
        public static string LOCK_TAGS = "CAMPAIGNS.LOCK_TAGS";
        public static string MAP_INSTRUCTION = "CAMPAIGNS.MAP_INSTRUCTION";
        public static string MINIFIG_ELIGIBILITY = "CAMPAIGNS.MINIFIG_ELIGIBILITY";
        public static string MINIFIG_SELECTION_SUBTITLE = "CAMPAIGNS.MINIFIG_SELECTION_SUBTITLE";
        public static string PLAYS_REMAINING = "CAMPAIGNS.PLAYS_REMAINING";
        public static string RECOMMENDED_TITLE = "CAMPAIGNS.RECOMMENDED_TITLE";
        public static string REQUIRED_TITLE = "CAMPAIGNS.REQUIRED_TITLE";
        public static string REQUIREMENTS_MFS = "CAMPAIGNS.REQUIREMENTS_MFS";
        public static string REQUIREMENTS_NEED_ELIGIBLE = "CAMPAIGNS.REQUIREMENTS_NEED_ELIGIBLE";
        public static string REQUIREMENTS_NOT_MET = "CAMPAIGNS.REQUIREMENTS_NOT_MET";
        public static string REQUIREMENTS_SET_MFS = "CAMPAIGNS.REQUIREMENTS_SET_MFS";
        public static string SET_ELIGIBILITY = "CAMPAIGNS.SET_ELIGIBILITY";
        public static string STRATEGY_TITLE = "CAMPAIGNS.STRATEGY_TITLE";
        public static string TEAM_REQUIREMENTS_MINIFIGS = "CAMPAIGNS.TEAM_REQUIREMENTS_MINIFIGS";
        public static string TEAM_REQUIREMENTS_SET = "CAMPAIGNS.TEAM_REQUIREMENTS_SET";
        public static string TEAM_REQUIREMENTS_SET_MINIFIGS = "CAMPAIGNS.TEAM_REQUIREMENTS_SET_MINIFIGS";
        public static string TIER_REQUIRED = "CAMPAIGNS.TIER_REQUIRED";
        public static string UNLOCK_TIERS_FOR_REWARD = "CAMPAIGNS.UNLOCK_TIERS_FOR_REWARD";
        public static string UPCOMING_EVENT = "CAMPAIGNS.UPCOMING_EVENT";
        /// <summary>
        /// ACTIVE_EVENT_REWARD_INFO, INACTIVE_EVENT_REWARD_INFO and this one share a suffix but are
        /// spread through the list by their first word, so related names are found by searching the
        /// suffix, not by position.
        /// </summary>
        public static string UPCOMING_EVENT_REWARD_INFO = "CAMPAIGNS.UPCOMING_EVENT_REWARD_INFO";
    }
}
