namespace Game.Localization
{
    /// <summary>
    /// Every field holds a lookup key, not display text, and each key is the prefix "ENTRY."
    /// followed by the field's own name. For example, BUTTON_OK holds "ENTRY.BUTTON_OK". The key
    /// string is what the translation tables are matched against. Renaming a field without changing
    /// its string keeps lookups working. Changing the string breaks every table row that uses the
    /// old key. The fields are static but not readonly or const, so any code can reassign one at
    /// runtime, and every later lookup then uses the new key.
    /// </summary>
    public class ENTRY
    {
        /// <summary>
        /// This text refers to the warning text that shows up before iOS
        /// users are taken to the age gate post-internal
        /// </summary>
        public static string BETA_AGE_GATE_INFO = "ENTRY.BETA_AGE_GATE_INFO";

        /// <summary>
        /// This text refers to the info text below the confirmation popup
        /// which is only visible when the user is below he age
        /// threshold.
        /// </summary>
        public static string BETA_AGE_GATE_INFO_2 = "ENTRY.BETA_AGE_GATE_INFO_2";

        /// <summary>
        /// This tex refers to the title of the Abilities tab
        /// </summary>
        public static string ABILITIES_TITLE = "ENTRY.ABILITIES_TITLE";

        /// <summary>
        /// This tex refers to the warning when an ability is at max level
        /// </summary>
        public static string ABILITY_MAX_LEVEL = "ENTRY.ABILITY_MAX_LEVEL";

        /// <summary>
        /// This text refers to the title that displays in the connect option popup when a user triggers an account conflict
        /// </summary>
        public static string ACCOUNT_CONFLICT_CONFIRMATION_POPUP_TITLE = "ENTRY.ACCOUNT_CONFLICT_CONFIRMATION_POPUP_TITLE";

        /// <summary>
        /// This text refers to the CTA button when new profile is chosen
        /// </summary>
        public static string ACCOUNT_CONFLICT_NEW_GAME = "ENTRY.ACCOUNT_CONFLICT_NEW_GAME";

        /// <summary>
        /// This text refers to the permanent switch description that displays after the user chooses "new profile", so they
        /// did not read the main description
        /// </summary>
        public static string ACCOUNT_CONFLICT_PERM_SWITCH_POPUP_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_PERM_SWITCH_POPUP_DESCRIPTION";

        /// <summary>
        /// This text refers to the main description shown in the permanent switch popup
        /// Please preserve the {0} tag as it will be replaced by the player's current platform name
        /// </summary>
        public static string ACCOUNT_CONFLICT_POPUP_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_POPUP_DESCRIPTION";

        /// <summary>
        /// This text refers to the title shown in the permanent switch popup
        /// </summary>
        public static string ACCOUNT_CONFLICT_POPUP_TITLE = "ENTRY.ACCOUNT_CONFLICT_POPUP_TITLE";

        /// <summary>
        /// This text refers to the description of the relink all option shown in the permanent switch popup
        /// </summary>
        public static string ACCOUNT_CONFLICT_RELINK_ALL_POPUP_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_RELINK_ALL_POPUP_DESCRIPTION";

        /// <summary>
        /// This text refers to the name of the button that will start a relink all process
        /// </summary>
        public static string ACCOUNT_CONFLICT_RELINK_BUTTON = "ENTRY.ACCOUNT_CONFLICT_RELINK_BUTTON";

        /// <summary>
        /// The key is "ENTRY.ACCOUNT_CONFLICT_RELINK_DESCRIPTION". It is separate from
        /// ACCOUNT_CONFLICT_RELINK_ALL_POPUP_DESCRIPTION and
        /// ACCOUNT_CONFLICT_SWITCH_OR_RELINK_DESCRIPTION, so each needs its own row in the
        /// translation tables.
        /// </summary>
        public static string ACCOUNT_CONFLICT_RELINK_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_RELINK_DESCRIPTION";

        /// <summary>
        /// Title for the intro screen for switch profile
        /// </summary>
        public static string ACCOUNT_CONFLICT_RELINK_TITLE = "ENTRY.ACCOUNT_CONFLICT_RELINK_TITLE";

        /// <summary>
        /// This text refers to the reversable switch description that displays after the user chooses "new profile", so they
        /// did not read the main description
        /// </summary>
        public static string ACCOUNT_CONFLICT_REV_SWITCH_POPUP_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_REV_SWITCH_POPUP_DESCRIPTION";

        /// <summary>
        /// This text refers to the second CTA button when an account has other links
        /// </summary>
        public static string ACCOUNT_CONFLICT_STAY = "ENTRY.ACCOUNT_CONFLICT_STAY";

        /// <summary>
        /// This text refers to the CTA button that will progress to the switch profile pathway
        /// </summary>
        public static string ACCOUNT_CONFLICT_SWITCH = "ENTRY.ACCOUNT_CONFLICT_SWITCH";

        /// <summary>
        /// This text refers to the button that opens the acocunt conflict screen
        /// </summary>
        public static string ACCOUNT_CONFLICT_SWITCH_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_SWITCH_DESCRIPTION";

        /// <summary>
        /// This text refers to the description shown in the new intro screen for account conflict
        /// </summary>
        public static string ACCOUNT_CONFLICT_SWITCH_OR_RELINK_DESCRIPTION = "ENTRY.ACCOUNT_CONFLICT_SWITCH_OR_RELINK_DESCRIPTION";

        /// <summary>
        /// This text refers to the CTA button when account has other links
        /// </summary>
        public static string ACCOUNT_CONFLICT_USE_THIS_PROFILE = "ENTRY.ACCOUNT_CONFLICT_USE_THIS_PROFILE";

        /// <summary>
        /// The key is "ENTRY.ACHIEVEMENTS_TITLE". It is separate from ACTIVITY_LOCKED_ACHIEVEMENTS
        /// and BUTTON_GO_TO_ACHIEVEMENTS.
        /// </summary>
        public static string ACHIEVEMENTS_TITLE = "ENTRY.ACHIEVEMENTS_TITLE";

        /// <summary>
        /// Displayed when a user tries to interact with the AchievementsActivity while it is locked
        /// </summary>
        public static string ACTIVITY_LOCKED_ACHIEVEMENTS = "ENTRY.ACTIVITY_LOCKED_ACHIEVEMENTS";

        /// <summary>
        /// Displayed when a user tries to interact with the Calendar Activity while it is locked
        /// </summary>
        public static string ACTIVITY_LOCKED_CALENDAR = "ENTRY.ACTIVITY_LOCKED_CALENDAR";

        /// <summary>
        /// Displayed when a user tries to interact with the Dailies Activity while it is locked
        /// </summary>
        public static string ACTIVITY_LOCKED_DAILIES = "ENTRY.ACTIVITY_LOCKED_DAILIES";

        /// <summary>
        /// Displayed when a user tries to interact with Guilds while it is locked
        /// </summary>
        public static string ACTIVITY_LOCKED_GUILDS = "ENTRY.ACTIVITY_LOCKED_GUILDS";

        /// <summary>
        /// This name displayed in confirm purchase popup when user buying more attempts for community 2019
        /// Message example: "Do you want to add 1 refresh?
        /// </summary>
        public static string ADD_AMOUNT = "ENTRY.ADD_AMOUNT";

        /// <summary>
        /// This text refers to the age gate info text without parental consent
        /// This text is a disclaimer regarding the age gate
        /// it is required that this does not change by platform or international branches
        /// that is why this line is in English and cannot be localized
        /// </summary>
        public static string AGE_GATE_INFO = "ENTRY.AGE_GATE_INFO";

        /// <summary>
        /// The key is "ENTRY.AGE_GATE_INFO_ANDROID". It is separate from AGE_GATE_INFO, so the two
        /// can hold different text even though they share a prefix.
        /// </summary>
        public static string AGE_GATE_INFO_ANDROID = "ENTRY.AGE_GATE_INFO_ANDROID";

        /// <summary>
        /// This text refers to the title of the "what is your age" page
        /// </summary>
        public static string AGE_GATE_TITLE = "ENTRY.AGE_GATE_TITLE";

        /// <summary>
        /// This is actually a descriptive text paragraph, but since it's rendered as a title, it's classified as
        /// such.
        /// This line is half of the info rendered as:[TITLE_ALSO_USED_BY] [<icon>]
        /// </summary>
        public static string ALSO_USED_BY = "ENTRY.ALSO_USED_BY";

        /// <summary>
        /// Name for the Arena battles that cost energy
        /// </summary>
        public static string ARENA_BATTLE = "ENTRY.ARENA_BATTLE";

        /// <summary>
        /// This tex refers to the caption in the localized sound settings
        /// </summary>
        public static string AUDIO = "ENTRY.AUDIO";

        /// <summary>
        /// This is actually a descriptive text paragraph, but since it's rendered as a title, it's classified as
        /// such.
        /// "Available Again In"
        /// Displayed under the "Win/Fail" confirmation after CB is completed or fails
        /// </summary>
        public static string AVAILABLE_AGAIN_IN = "ENTRY.AVAILABLE_AGAIN_IN";

        /// <summary>
        /// The key is "ENTRY.BAN_TITLE". It follows the same prefix-plus-name rule as every other
        /// field here.
        /// </summary>
        public static string BAN_TITLE = "ENTRY.BAN_TITLE";

        /// <summary>
        /// This tex refers to the banner match time limit
        /// </summary>
        public static string BANNER_MATCH = "ENTRY.BANNER_MATCH";

        /// <summary>
        /// Displayed under the refresh energy button when clearing the area, which contains
        /// info on the remaining times that this action can be performed
        /// </summary>
        public static string BATTLE_REFRESHES_LEFT = "ENTRY.BATTLE_REFRESHES_LEFT";

        /// <summary>
        /// Used in the ProfileActivity as the title of the field that contains the number of battles the player has won
        /// </summary>
        public static string BATTLE_TITLE = "ENTRY.BATTLE_TITLE";

        /// <summary>
        /// Displayed when a battle is over but not cleared
        /// </summary>
        public static string BATTLE_VICTORY_TITLE = "ENTRY.BATTLE_VICTORY_TITLE";

        /// <summary>
        /// The key is "ENTRY.BRICK_LOCATIONS". It is separate from BRICK_TITLE and
        /// TITLE_BRICK_FINDER.
        /// </summary>
        public static string BRICK_LOCATIONS = "ENTRY.BRICK_LOCATIONS";

        /// <summary>
        /// The key is "ENTRY.BRICK_TITLE".
        /// </summary>
        public static string BRICK_TITLE = "ENTRY.BRICK_TITLE";

        /// <summary>
        /// The key is "ENTRY.BRONZE". It is separate from BRONZE_MISSION_GOAL, so the short label
        /// and the mission-goal wording are translated independently. SILVER and GOLD follow the
        /// same pattern.
        /// </summary>
        public static string BRONZE = "ENTRY.BRONZE";

        /// <summary>
        /// Referrers to the bronze, silver and gold goals that are part of missions
        /// there's a tooltip describing it
        /// </summary>
        public static string BRONZE_MISSION_GOAL = "ENTRY.BRONZE_MISSION_GOAL";

        /// <summary>
        /// This text is used in the home and event hubs to switch to the build event main screen
        /// </summary>
        public static string BTN_BUILD = "ENTRY.BTN_BUILD";

        /// <summary>
        /// The key is "ENTRY.BTN_BUILD_ME". It uses the BTN_ prefix rather than BUTTON_, and the
        /// prefix is part of the key, so the two families never match each other.
        /// </summary>
        public static string BTN_BUILD_ME = "ENTRY.BTN_BUILD_ME";

        /// <summary>
        /// This text refers to the main screen localization for Community Build
        /// </summary>
        public static string BTN_EQUIP = "ENTRY.BTN_EQUIP";

        /// <summary>
        /// The key is "ENTRY.BTN_EQUIPPED". It is separate from BTN_EQUIP, so the action label and
        /// the state label are translated independently.
        /// </summary>
        public static string BTN_EQUIPPED = "ENTRY.BTN_EQUIPPED";

        /// <summary>
        /// This text refers to the main screen localization for Community Build
        /// </summary>
        public static string BTN_FIND_GEAR = "ENTRY.BTN_FIND_GEAR";

        /// <summary>
        /// The key is "ENTRY.BTN_GEAR_UP".
        /// </summary>
        public static string BTN_GEAR_UP = "ENTRY.BTN_GEAR_UP";

        /// <summary>
        /// The key is "ENTRY.BTN_REQUEST_GEAR".
        /// </summary>
        public static string BTN_REQUEST_GEAR = "ENTRY.BTN_REQUEST_GEAR";

        /// <summary>
        /// This text refers to the name of the main hud gameplay mode when building
        /// </summary>
        public static string BUILD_EVENT = "ENTRY.BUILD_EVENT";

        /// <summary>
        /// The key is "ENTRY.BUILD_SETS_TO_UNLOCK_EXPLORATION".
        /// </summary>
        public static string BUILD_SETS_TO_UNLOCK_EXPLORATION = "ENTRY.BUILD_SETS_TO_UNLOCK_EXPLORATION";

        /// <summary>
        /// The key is "ENTRY.BUTTON_ABILITY". The BUTTON_ fields that follow each carry their own
        /// name after the prefix, so a table row must repeat the exact field name.
        /// </summary>
        public static string BUTTON_ABILITY = "ENTRY.BUTTON_ABILITY";

        /// <summary>
        /// The key is "ENTRY.BUTTON_ACCEPT". It is separate from BUTTON_CONFIRM and BUTTON_OK.
        /// </summary>
        public static string BUTTON_ACCEPT = "ENTRY.BUTTON_ACCEPT";

        public static string BUTTON_ACTIVATE = "ENTRY.BUTTON_ACTIVATE";

        /// <summary>
        /// This text refers to the button on the main screen that takes the player to the Activities screen
        /// </summary>
        public static string BUTTON_ACTIVITIES = "ENTRY.BUTTON_ACTIVITIES";

        /// <summary>
        /// The key is "ENTRY.BUTTON_AUTO".
        /// </summary>
        public static string BUTTON_AUTO = "ENTRY.BUTTON_AUTO";

        /// <summary>
        /// The key is "ENTRY.BUTTON_BATTLE". It is separate from BUTTON_BATTLE_PLAYS, which sits
        /// under the same button.
        /// </summary>
        public static string BUTTON_BATTLE = "ENTRY.BUTTON_BATTLE";

        /// <summary>
        /// Displayed under the battle button on mode select
        /// </summary>
        public static string BUTTON_BATTLE_PLAYS = "ENTRY.BUTTON_BATTLE_PLAYS";

        /// <summary>
        /// The key is "ENTRY.BUTTON_BUILD". It is separate from BTN_BUILD, even though the two
        /// names differ only by prefix.
        /// </summary>
        public static string BUTTON_BUILD = "ENTRY.BUTTON_BUILD";

        public static string BUTTON_BUILD_SET = "ENTRY.BUTTON_BUILD_SET";

        public static string BUTTON_BUILDERS_SECRET = "ENTRY.BUTTON_BUILDERS_SECRET";

        /// <summary>
        /// The key is "ENTRY.BUTTON_BUY".
        /// </summary>
        public static string BUTTON_BUY = "ENTRY.BUTTON_BUY";

        /// <summary>
        /// The key is "ENTRY.BUTTON_CANCEL".
        /// </summary>
        public static string BUTTON_CANCEL = "ENTRY.BUTTON_CANCEL";

        public static string BUTTON_CLAIM = "ENTRY.BUTTON_CLAIM";

        public static string BUTTON_CLEAR_SELECTION = "ENTRY.BUTTON_CLEAR_SELECTION";

        public static string BUTTON_COMPLETE = "ENTRY.BUTTON_COMPLETE";

        public static string BUTTON_CONFIRM = "ENTRY.BUTTON_CONFIRM";

        public static string BUTTON_CONTACT = "ENTRY.BUTTON_CONTACT";

        public static string BUTTON_CONTINUE = "ENTRY.BUTTON_CONTINUE";

        public static string BUTTON_CRAFT = "ENTRY.BUTTON_CRAFT";

        /// <summary>
        /// The key is "ENTRY.BUTTON_CRAFT_ALL". It is separate from BUTTON_CRAFT.
        /// </summary>
        public static string BUTTON_CRAFT_ALL = "ENTRY.BUTTON_CRAFT_ALL";

        public static string BUTTON_CUSTOMER_CARE = "ENTRY.BUTTON_CUSTOMER_CARE";

        public static string BUTTON_DONE = "ENTRY.BUTTON_DONE";

        /// <summary>
        /// button label when choosing to exit an ongoing campaign
        /// </summary>
        public static string BUTTON_EXIT_MISSION = "ENTRY.BUTTON_EXIT_MISSION";

        /// <summary>
        /// This text refers to the button on the main screen to start explring
        /// </summary>
        public static string BUTTON_EXPLORE = "ENTRY.BUTTON_EXPLORE";

        public static string BUTTON_FIGHT = "ENTRY.BUTTON_FIGHT";

        public static string BUTTON_FILTER = "ENTRY.BUTTON_FILTER";

        public static string BUTTON_FIND = "ENTRY.BUTTON_FIND";

        public static string BUTTON_FIND_MATERIAL = "ENTRY.BUTTON_FIND_MATERIAL";

        public static string BUTTON_FORUM = "ENTRY.BUTTON_FORUM";

        public static string BUTTON_GET_ALL_REWARDS = "ENTRY.BUTTON_GET_ALL_REWARDS";

        /// <summary>
        /// This text refers to the button on the small-screen main_header to take you to the Campaign hub
        /// </summary>
        public static string BUTTON_GO = "ENTRY.BUTTON_GO";

        /// <summary>
        /// The key is "ENTRY.BUTTON_GO_NOW". It is separate from BUTTON_GO.
        /// </summary>
        public static string BUTTON_GO_NOW = "ENTRY.BUTTON_GO_NOW";

        public static string BUTTON_GO_TO_ACHIEVEMENTS = "ENTRY.BUTTON_GO_TO_ACHIEVEMENTS";

        /// <summary>
        /// This text refers to the button on the dailies activity to jump to calendar
        /// </summary>
        public static string BUTTON_GO_TO_CALENDAR = "ENTRY.BUTTON_GO_TO_CALENDAR";

        /// <summary>
        /// a label for jumping to the CB challenges hub
        /// </summary>
        public static string BUTTON_GO_TO_CHALLENGES = "ENTRY.BUTTON_GO_TO_CHALLENGES";

        /// <summary>
        /// This text refers to the button on the main screen that takes the player to the Dailies screen
        /// </summary>
        public static string BUTTON_GO_TO_DAILIES = "ENTRY.BUTTON_GO_TO_DAILIES";

        public static string BUTTON_GO_TO_SET = "ENTRY.BUTTON_GO_TO_SET";

        public static string BUTTON_GO_TO_STORE = "ENTRY.BUTTON_GO_TO_STORE";

        public static string BUTTON_INBOX = "ENTRY.BUTTON_INBOX";

        public static string BUTTON_JOIN_GUILD = "ENTRY.BUTTON_JOIN_GUILD";

        public static string BUTTON_LEVEL_UP = "ENTRY.BUTTON_LEVEL_UP";

        public static string BUTTON_LOG_IN = "ENTRY.BUTTON_LOG_IN";

        /// <summary>
        /// This text refers to the CTA button for logging out of the add-on game center account
        /// </summary>
        public static string BUTTON_LOG_OUT = "ENTRY.BUTTON_LOG_OUT";

        public static string BUTTON_MARK_ALL_READ = "ENTRY.BUTTON_MARK_ALL_READ";

        /// <summary>
        /// This text refers to a button that take the player to the mini figure activity
        /// </summary>
        public static string BUTTON_MINIFIGS = "ENTRY.BUTTON_MINIFIGS";

        public static string BUTTON_NEWS = "ENTRY.BUTTON_NEWS";

        public static string BUTTON_NEXT_BAG = "ENTRY.BUTTON_NEXT_BAG";

        /// <summary>
        /// This text refers to the button to turn off the setting
        /// </summary>
        public static string BUTTON_OFF = "ENTRY.BUTTON_OFF";

        /// <summary>
        /// The key is "ENTRY.BUTTON_OK". It is separate from YES and BUTTON_CONFIRM.
        /// </summary>
        public static string BUTTON_OK = "ENTRY.BUTTON_OK";

        /// <summary>
        /// This text refers to the button to turn on the setting
        /// </summary>
        public static string BUTTON_ON = "ENTRY.BUTTON_ON";

        /// <summary>
        /// This text refers to the link to parental consent
        /// </summary>
        public static string BUTTON_PARENTAL_INFO = "ENTRY.BUTTON_PARENTAL_INFO";

        public static string BUTTON_PLAY = "ENTRY.BUTTON_PLAY";

        public static string BUTTON_PREVIEW = "ENTRY.BUTTON_PREVIEW";

        public static string BUTTON_QUEST = "ENTRY.BUTTON_QUEST";

        public static string BUTTON_QUESTS = "ENTRY.BUTTON_QUESTS";

        public static string BUTTON_READ = "ENTRY.BUTTON_READ";

        public static string BUTTON_REFRESH = "ENTRY.BUTTON_REFRESH";

        public static string BUTTON_REFRESH_ENERGY = "ENTRY.BUTTON_REFRESH_ENERGY";

        public static string BUTTON_RETRY = "ENTRY.BUTTON_RETRY";

        public static string BUTTON_SAVE = "ENTRY.BUTTON_SAVE";

        public static string BUTTON_SAVED_TEAMS = "ENTRY.BUTTON_SAVED_TEAMS";

        public static string BUTTON_SEE_ABILITY = "ENTRY.BUTTON_SEE_ABILITY";

        /// <summary>
        /// The key is "ENTRY.BUTTON_SEE_LESS". It pairs with BUTTON_SEE_MORE, but each has its own
        /// key.
        /// </summary>
        public static string BUTTON_SEE_LESS = "ENTRY.BUTTON_SEE_LESS";

        public static string BUTTON_SEE_MORE = "ENTRY.BUTTON_SEE_MORE";

        /// <summary>
        /// The key is "ENTRY.BUTTON_SEE_MORE_DETAILS". It is separate from BUTTON_SEE_MORE.
        /// </summary>
        public static string BUTTON_SEE_MORE_DETAILS = "ENTRY.BUTTON_SEE_MORE_DETAILS";

        public static string BUTTON_SEE_REWARDS = "ENTRY.BUTTON_SEE_REWARDS";

        public static string BUTTON_SELECT_SET = "ENTRY.BUTTON_SELECT_SET";

        /// <summary>
        /// The key is "ENTRY.BUTTON_SELECTED_SET". It is separate from BUTTON_SELECT_SET, so the
        /// action and state labels can differ in each language.
        /// </summary>
        public static string BUTTON_SELECTED_SET = "ENTRY.BUTTON_SELECTED_SET";

        /// <summary>
        /// This TEXT refers to the button in rank up popup to display the sets details
        /// </summary>
        public static string BUTTON_SETS = "ENTRY.BUTTON_SETS";

        public static string BUTTON_SHELF = "ENTRY.BUTTON_SHELF";

        public static string BUTTON_SIM = "ENTRY.BUTTON_SIM";

        /// <summary>
        /// Displayed under the sim button on mode select
        /// </summary>
        public static string BUTTON_SIM_PLAYS = "ENTRY.BUTTON_SIM_PLAYS";

        public static string BUTTON_SKIP = "ENTRY.BUTTON_SKIP";

        /// <summary>
        /// The Social button displayed of the home hub
        /// </summary>
        public static string BUTTON_SOCIAL = "ENTRY.BUTTON_SOCIAL";

        public static string BUTTON_SORT = "ENTRY.BUTTON_SORT";

        public static string BUTTON_START_BUILD = "ENTRY.BUTTON_START_BUILD";

        public static string BUTTON_TRIVIA = "ENTRY.BUTTON_TRIVIA";

        /// <summary>
        /// The key is "ENTRY.BUTTON_UNREAD".
        /// </summary>
        public static string BUTTON_UNREAD = "ENTRY.BUTTON_UNREAD";

        public static string BUTTON_VIEW_SET = "ENTRY.BUTTON_VIEW_SET";

        public static string BUTTON_WAIT = "ENTRY.BUTTON_WAIT";

        /// <summary>
        /// The key is "ENTRY.CALENDAR_TITLE". It is separate from ACTIVITY_LOCKED_CALENDAR and
        /// BUTTON_GO_TO_CALENDAR.
        /// </summary>
        public static string CALENDAR_TITLE = "ENTRY.CALENDAR_TITLE";

        /// <summary>
        /// The key is "ENTRY.CAMPAIGN_COMPLETE_DESC". It pairs with CAMPAIGN_COMPLETE_TITLE.
        /// </summary>
        public static string CAMPAIGN_COMPLETE_DESC = "ENTRY.CAMPAIGN_COMPLETE_DESC";

        public static string CAMPAIGN_COMPLETE_TITLE = "ENTRY.CAMPAIGN_COMPLETE_TITLE";

        public static string CAMPAIGNS_TITLE = "ENTRY.CAMPAIGNS_TITLE";

        /// <summary>
        /// The Creator Building challenges button displayed of the home hub
        /// </summary>
        public static string CHALLENGES_TITLE = "ENTRY.CHALLENGES_TITLE";

        public static string CLAIM_REWARDS = "ENTRY.CLAIM_REWARDS";

        public static string CLEAR_SETS = "ENTRY.CLEAR_SETS";

        /// <summary>
        /// The key is "ENTRY.CONNECTION_LOST_BODY". It pairs with CONNECTION_LOST_HEADER below.
        /// </summary>
        public static string CONNECTION_LOST_BODY = "ENTRY.CONNECTION_LOST_BODY";

        /// <summary>
        /// Network strings
        /// Used in the WiFi re-connect popup
        /// </summary>
        public static string CONNECTION_LOST_HEADER = "ENTRY.CONNECTION_LOST_HEADER";

        /// <summary>
        /// The key is "ENTRY.CONNECTIVITY_RESTRICTED_BODY". It pairs with
        /// CONNECTIVITY_RESTRICTED_HEADER.
        /// </summary>
        public static string CONNECTIVITY_RESTRICTED_BODY = "ENTRY.CONNECTIVITY_RESTRICTED_BODY";

        public static string CONNECTIVITY_RESTRICTED_HEADER = "ENTRY.CONNECTIVITY_RESTRICTED_HEADER";

        public static string CONSUMABLE_TITLE = "ENTRY.CONSUMABLE_TITLE";

        /// <summary>
        /// The key is "ENTRY.COOLDOWN_LABEL". It is separate from COOLDOWN_REDUCED and
        /// INITIAL_COOLDOWN_REDUCED.
        /// </summary>
        public static string COOLDOWN_LABEL = "ENTRY.COOLDOWN_LABEL";

        /// <summary>
        /// This text is displayed in the pop up given after defeating the first boss
        /// </summary>
        public static string COOLDOWN_REDUCED = "ENTRY.COOLDOWN_REDUCED";

        public static string CURRENT_RANK = "ENTRY.CURRENT_RANK";

        public static string DAILIES_TITLE = "ENTRY.DAILIES_TITLE";

        public static string DAY = "ENTRY.DAY";

        /// <summary>
        /// This text refers to the title displayed for the mini figure description
        /// </summary>
        public static string DESCRIPTION_LOCKED = "ENTRY.DESCRIPTION_LOCKED";

        /// <summary>
        /// This text refers to the title displayed for the mini figure description
        /// </summary>
        public static string DESCRIPTION_TITLE = "ENTRY.DESCRIPTION_TITLE";

        /// <summary>
        /// Message displayed on dialog popup while downloading DLC
        /// </summary>
        public static string DLC_DOWNLOADING = "ENTRY.DLC_DOWNLOADING";

        /// <summary>
        /// a caption for the generic text element with the "draggable this/that here" instruction
        /// </summary>
        public static string DRAG_INSTRUCTION = "ENTRY.DRAG_INSTRUCTION";

        /// <summary>
        /// The key is "ENTRY.END_USER_LICENSE_AGREEMENT". It is separate from PRIVACY_POLICY and
        /// TERMS_OF_USE.
        /// </summary>
        public static string END_USER_LICENSE_AGREEMENT = "ENTRY.END_USER_LICENSE_AGREEMENT";

        /// <summary>
        /// The key is "ENTRY.ENERGY_PAY_TO_ADD".
        /// </summary>
        public static string ENERGY_PAY_TO_ADD = "ENTRY.ENERGY_PAY_TO_ADD";

        public static string ENERGY_PURCHASE_TITLE = "ENTRY.ENERGY_PURCHASE_TITLE";

        /// <summary>
        /// The key is "ENTRY.ENERGY_RECEIVE_IN".
        /// </summary>
        public static string ENERGY_RECEIVE_IN = "ENTRY.ENERGY_RECEIVE_IN";

        /// <summary>
        /// Title displayed above the minig figures when using the "refresh energy" functionalit
        /// </summary>
        public static string ENERGY_REFRESHES_LEFT = "ENTRY.ENERGY_REFRESHES_LEFT";

        /// <summary>
        /// The key is "ENTRY.ENTER_VALID_AGE". It belongs with the other age-gate keys but follows
        /// the same naming rule as every other field.
        /// </summary>
        public static string ENTER_VALID_AGE = "ENTRY.ENTER_VALID_AGE";

        /// <summary>
        /// This text refers to the title of the community build events hub
        /// </summary>
        public static string EVENT_CAMPAIGNS_TITLE = "ENTRY.EVENT_CAMPAIGNS_TITLE";

        public static string EXPIRES = "ENTRY.EXPIRES";

        /// <summary>
        /// This text refers to the title displayed for the mini figure locked state when the campaign hasnt been unlocked
        /// </summary>
        public static string FEATURE_LOCKED = "ENTRY.FEATURE_LOCKED";

        /// <summary>
        /// The key is "ENTRY.FEATURE_LOCKED_LEVEL_NEEDED". It is separate from FEATURE_LOCKED.
        /// </summary>
        public static string FEATURE_LOCKED_LEVEL_NEEDED = "ENTRY.FEATURE_LOCKED_LEVEL_NEEDED";

        /// <summary>
        /// The key is "ENTRY.FEATURE_LOCKED_UNDERAGED". It is separate from FEATURE_LOCKED.
        /// </summary>
        public static string FEATURE_LOCKED_UNDERAGED = "ENTRY.FEATURE_LOCKED_UNDERAGED";

        public static string FEMALE = "ENTRY.FEMALE";

        public static string FILTER_ALL = "ENTRY.FILTER_ALL";

        public static string FILTER_AVAILABLE = "ENTRY.FILTER_AVAILABLE";

        /// <summary>
        /// Community Build gear finder text
        /// </summary>
        public static string FILTER_BY_LOCATION = "ENTRY.FILTER_BY_LOCATION";

        /// <summary>
        /// A label for displaying gear filtered by defense type
        /// </summary>
        public static string FILTER_DEFENSE = "ENTRY.FILTER_DEFENSE";

        /// <summary>
        /// A label for displaying gear filtered by healing type
        /// </summary>
        public static string FILTER_HEALING = "ENTRY.FILTER_HEALING";

        /// <summary>
        /// The key is "ENTRY.FILTER_LOCKED".
        /// </summary>
        public static string FILTER_LOCKED = "ENTRY.FILTER_LOCKED";

        /// <summary>
        /// A label for displaying gear filtered by offense type
        /// </summary>
        public static string FILTER_OFFENSE = "ENTRY.FILTER_OFFENSE";

        /// <summary>
        /// A label for displaying gear filtered by utility type
        /// </summary>
        public static string FILTER_UTILITY = "ENTRY.FILTER_UTILITY";

        /// <summary>
        /// This text refers to gears that can only be upgraded by find a specific page of instructions for that gear
        /// </summary>
        public static string FIND_PAGES = "ENTRY.FIND_PAGES";

        /// <summary>
        /// This text refers to gears that can only be upgraded by find a specific gear shard that can be crafted up using shards from all sets
        /// </summary>
        public static string FIND_SHARDS = "ENTRY.FIND_SHARDS";

        /// <summary>
        /// This text refers to the mire figures when they are unlocked but not won
        /// </summary>
        public static string FINISH_TO_EARN_REWARD = "ENTRY.FINISH_TO_EARN_REWARD";

        /// <summary>
        /// The key is "ENTRY.FULLSCREEN_SETTINGS".
        /// </summary>
        public static string FULLSCREEN_SETTINGS = "ENTRY.FULLSCREEN_SETTINGS";

        /// <summary>
        /// The key is "ENTRY.IXTAREX_CONNECT_TITLE".
        /// </summary>
        public static string IXTAREX_CONNECT_TITLE = "ENTRY.IXTAREX_CONNECT_TITLE";

        /// <summary>
        /// A full sentence displayed above a gated button when it has been unlocked
        /// </summary>
        public static string GATED_CONTENT_AUTOPLAY = "ENTRY.GATED_CONTENT_AUTOPLAY";

        /// <summary>
        /// A full sentence displayed above the Build Mode button when locked
        /// </summary>
        public static string GATED_CONTENT_BUILD_TO_UNLOCK = "ENTRY.GATED_CONTENT_BUILD_TO_UNLOCK";

        /// <summary>
        /// A full sentence displayed above a gated button when it has been unlocked
        /// </summary>
        public static string GATED_CONTENT_CAMPAIGNS = "ENTRY.GATED_CONTENT_CAMPAIGNS";

        /// <summary>
        /// the UI label for the Creator Building challenges gate
        /// </summary>
        public static string GATED_CONTENT_CHALLENGES = "ENTRY.GATED_CONTENT_CHALLENGES";

        /// <summary>
        /// The key is "ENTRY.GATED_CONTENT_EVENTS". Each GATED_CONTENT_ field has its own key, so
        /// adding a new gate needs both a new field and a new table row.
        /// </summary>
        public static string GATED_CONTENT_EVENTS = "ENTRY.GATED_CONTENT_EVENTS";

        public static string GATED_CONTENT_GUILDS = "ENTRY.GATED_CONTENT_GUILDS";

        /// <summary>
        /// The key is "ENTRY.GATED_CONTENT_NOW_UNLOCKED".
        /// </summary>
        public static string GATED_CONTENT_NOW_UNLOCKED = "ENTRY.GATED_CONTENT_NOW_UNLOCKED";

        public static string GATED_CONTENT_PVP = "ENTRY.GATED_CONTENT_PVP";

        /// <summary>
        /// for community 2019 localization
        /// Message example: "Unlock {The Awesome Person} at Set Rank 2"
        /// </summary>
        public static string GATED_CONTENT_SETS = "ENTRY.GATED_CONTENT_SETS";

        /// <summary>
        /// The key is "ENTRY.GATED_CONTENT_STORE".
        /// </summary>
        public static string GATED_CONTENT_STORE = "ENTRY.GATED_CONTENT_STORE";

        /// <summary>
        /// Message example: "Unlocked in \n 03 days 13:12:01"
        /// </summary>
        public static string GATED_CONTENT_UNLOCKED_IN = "ENTRY.GATED_CONTENT_UNLOCKED_IN";

        /// <summary>
        /// Message example: "Unlocked in \n 1 day 13:12:01"
        /// </summary>
        public static string GATED_CONTENT_UNLOCKED_IN_SINGULAR = "ENTRY.GATED_CONTENT_UNLOCKED_IN_SINGULAR";

        /// <summary>
        /// The key is "ENTRY.GEAR_TIER".
        /// </summary>
        public static string GEAR_TIER = "ENTRY.GEAR_TIER";

        /// <summary>
        /// This text refers to the caption in the localized front-end settings menu
        /// </summary>
        public static string GENERAL_SETTINGS = "ENTRY.GENERAL_SETTINGS";

        /// <summary>
        /// The key is "ENTRY.GFX_CONFIRMATION".
        /// </summary>
        public static string GFX_CONFIRMATION = "ENTRY.GFX_CONFIRMATION";

        public static string GFX_HIGHEST = "ENTRY.GFX_HIGHEST";

        public static string GFX_LOWEST = "ENTRY.GFX_LOWEST";

        /// <summary>
        /// the popup is shown if the the graphic option is not supported
        /// </summary>
        public static string GFX_NOTSUPPORT_TITLE = "ENTRY.GFX_NOTSUPPORT_TITLE";

        /// <summary>
        /// The key is "ENTRY.GFX_RESTART_TITLE". It is separate from GFX_NOTSUPPORT_TITLE.
        /// </summary>
        public static string GFX_RESTART_TITLE = "ENTRY.GFX_RESTART_TITLE";

        /// <summary>
        /// The key is "ENTRY.GIFT_BODY". It pairs with GIFT_TITLE.
        /// </summary>
        public static string GIFT_BODY = "ENTRY.GIFT_BODY";

        public static string GIFT_TITLE = "ENTRY.GIFT_TITLE";

        public static string GOLD = "ENTRY.GOLD";

        public static string GOLD_MISSION_GOAL = "ENTRY.GOLD_MISSION_GOAL";

        /// <summary>
        /// This text refers to the caption in the localized front-end settings menu
        /// </summary>
        public static string GRAPHIC_SETTINGS = "ENTRY.GRAPHIC_SETTINGS";

        /// <summary>
        /// The key is "ENTRY.GUILD_ALLY". It is separate from TEAM_SELECTION_GUILD_ALLY.
        /// </summary>
        public static string GUILD_ALLY = "ENTRY.GUILD_ALLY";

        public static string HOW_TO_UNLOCK = "ENTRY.HOW_TO_UNLOCK";

        public static string HOW_TO_WIN = "ENTRY.HOW_TO_WIN";

        /// <summary>
        /// Message sent to the player describing an IAP the was blocked due to energy being refunded
        /// </summary>
        public static string INBOX_DELAYED_IAP_DESC = "ENTRY.INBOX_DELAYED_IAP_DESC";

        /// <summary>
        /// Subject line for Inbox IAP message
        /// </summary>
        public static string INBOX_DELAYED_IAP_TITLE = "ENTRY.INBOX_DELAYED_IAP_TITLE";

        /// <summary>
        /// Message sent to the player when IAP is successful
        /// </summary>
        public static string INBOX_IAP_TRANSACTION_DESC = "ENTRY.INBOX_IAP_TRANSACTION_DESC";

        /// <summary>
        /// Subject line for Inbox IAP message
        /// </summary>
        public static string INBOX_IAP_TRANSACTION_TITLE = "ENTRY.INBOX_IAP_TRANSACTION_TITLE";

        /// <summary>
        /// The key is "ENTRY.INBOX_NO_READ_MESSAGES". It is separate from INBOX_NO_UNREAD_MESSAGES,
        /// so the two empty-list texts are translated independently.
        /// </summary>
        public static string INBOX_NO_READ_MESSAGES = "ENTRY.INBOX_NO_READ_MESSAGES";

        /// <summary>
        /// This text is displayed when the inbox history is empty
        /// </summary>
        public static string INBOX_NO_UNREAD_MESSAGES = "ENTRY.INBOX_NO_UNREAD_MESSAGES";

        /// <summary>
        /// This text is displayed in the pop up given after defeating with the first boss of act 2
        /// </summary>
        public static string INITIAL_COOLDOWN_REDUCED = "ENTRY.INITIAL_COOLDOWN_REDUCED";

        /// <summary>
        /// The key is "ENTRY.INVENTORY_TITLE".
        /// </summary>
        public static string INVENTORY_TITLE = "ENTRY.INVENTORY_TITLE";

        /// <summary>
        /// This text refers to the caption in the localized front-end settings menu
        /// </summary>
        public static string KEYBOARD_SETTINGS = "ENTRY.KEYBOARD_SETTINGS";

        /// <summary>
        /// For language options, we'll use the native language description, so "English" will show up as "English"
        /// </summary>
        public static string LANGUAGE_EN = "ENTRY.LANGUAGE_EN";

        /// <summary>
        /// The key is "ENTRY.LANGUAGE_TITLE". It is separate from SETTINGS_LANGUAGE.
        /// </summary>
        public static string LANGUAGE_TITLE = "ENTRY.LANGUAGE_TITLE";

        /// <summary>
        /// This is a legal statement about trademarks
        /// </summary>
        public static string LEGO_LEGAL = "ENTRY.LEGO_LEGAL";

        /// <summary>
        /// The key is "ENTRY.LEVEL". It is separate from LEVELS, LEVEL_ABBR and LEVEL_TITLE, so
        /// singular, plural and abbreviated forms each need a row.
        /// </summary>
        public static string LEVEL = "ENTRY.LEVEL";

        /// <summary>
        /// the level display of the top left mini figure portait in the campaign hub
        /// Message example: "Lv. 100"
        /// </summary>
        public static string LEVEL_ABBR = "ENTRY.LEVEL_ABBR";

        /// <summary>
        /// This text refers to the title shown in the info popup for mini figures and sets related to LEVEL
        /// </summary>
        public static string LEVEL_TITLE = "ENTRY.LEVEL_TITLE";

        /// <summary>
        /// Message example: "Level UP!"
        /// </summary>
        public static string LEVEL_UP = "ENTRY.LEVEL_UP";

        /// <summary>
        /// The key is "ENTRY.LEVELS".
        /// </summary>
        public static string LEVELS = "ENTRY.LEVELS";

        public static string LOCKED = "ENTRY.LOCKED";

        public static string MALE = "ENTRY.MALE";

        /// <summary>
        /// This is slightly weird, but it's the only version that makes sense
        /// </summary>
        public static string MANDATORY_UPDATE = "ENTRY.MANDATORY_UPDATE";

        /// <summary>
        /// mini figures max level increase reward is displayed in mini figures commonn info popup
        /// Message example: "Max Energy increased by {xxx}"
        /// </summary>
        public static string MAX_ENERGY_INCREASED_BY = "ENTRY.MAX_ENERGY_INCREASED_BY";

        /// <summary>
        /// The key is "ENTRY.MAX_LEVEL". It is separate from ABILITY_MAX_LEVEL, MAX_LEVEL_OBTAINED
        /// and MAX_LEVEL_TIP.
        /// </summary>
        public static string MAX_LEVEL = "ENTRY.MAX_LEVEL";

        /// <summary>
        /// This text is displayed when a mini figure/thing reached max level
        /// </summary>
        public static string MAX_LEVEL_OBTAINED = "ENTRY.MAX_LEVEL_OBTAINED";

        /// <summary>
        /// This tex is used to generate a rank/max rank string
        /// </summary>
        public static string MAX_LEVEL_TIP = "ENTRY.MAX_LEVEL_TIP";

        /// <summary>
        /// This text refers to the body copy of the award letter from PVP
        /// </summary>
        public static string MESSAGE_BODY_MERCURY_AWARD = "ENTRY.MESSAGE_BODY_MERCURY_AWARD";

        /// <summary>
        /// This text refers to the body copy of the award letter from mini figure sharing (mostly just getting a notm on your ticket right?)
        /// </summary>
        public static string MESSAGE_BODY_MINIFIG_SHARING_AWARD = "ENTRY.MESSAGE_BODY_MINIFIG_SHARING_AWARD";

        /// <summary>
        /// The key is "ENTRY.MESSAGE_BODY_PVP_AWARD". It is separate from
        /// MESSAGE_BODY_MERCURY_AWARD, even though the comment on that field also mentions PVP.
        /// </summary>
        public static string MESSAGE_BODY_PVP_AWARD = "ENTRY.MESSAGE_BODY_PVP_AWARD";

        /// <summary>
        /// This text refers to the content of an inbox message that is sent when something goes wrong with the calendar
        /// </summary>
        public static string MESSAGE_CALENDAR_ERROR = "ENTRY.MESSAGE_CALENDAR_ERROR";

        /// <summary>
        /// This text refers to the title of the award letter from PVP
        /// </summary>
        public static string MESSAGE_TITLE_MERCURY_AWARD = "ENTRY.MESSAGE_TITLE_MERCURY_AWARD";

        /// <summary>
        /// This text refers to the title of the award letter from mini figure sharing (mostly just for a notm on your ticket right?)
        /// </summary>
        public static string MESSAGE_TITLE_MINIFIG_SHARING_AWARD = "ENTRY.MESSAGE_TITLE_MINIFIG_SHARING_AWARD";

        /// <summary>
        /// The key is "ENTRY.MESSAGE_TITLE_PVP_AWARD". It is separate from
        /// MESSAGE_TITLE_MERCURY_AWARD.
        /// </summary>
        public static string MESSAGE_TITLE_PVP_AWARD = "ENTRY.MESSAGE_TITLE_PVP_AWARD";

        /// <summary>
        /// This text refers to the title of an inbox message that is sent to the player after they receive a gift
        /// </summary>
        public static string MESSAGE_TITLE_TUNA_GIFT = "ENTRY.MESSAGE_TITLE_TUNA_GIFT";

        /// <summary>
        /// This text refers to the tab button on the main hud to open up the team hub
        /// </summary>
        public static string MINIFIG = "ENTRY.MINIFIG";

        /// <summary>
        /// This texts refers to the paragraph in an info popup explaining the function of the level up feature
        /// </summary>
        public static string MINIFIG_LEVEL_INFO = "ENTRY.MINIFIG_LEVEL_INFO";

        /// <summary>
        /// This texts refers to level up dialog opened by clicking on level rank in mini figure details screen
        /// </summary>
        public static string MINIFIG_LEVEL_TITLE = "ENTRY.MINIFIG_LEVEL_TITLE";

        /// <summary>
        /// This text refers to the footer that appears when a mini figure leveled up
        /// </summary>
        public static string MINIFIG_LEVEL_UP = "ENTRY.MINIFIG_LEVEL_UP";

        /// <summary>
        /// The key is "ENTRY.MINIFIG_SELECTION_TITLE".
        /// </summary>
        public static string MINIFIG_SELECTION_TITLE = "ENTRY.MINIFIG_SELECTION_TITLE";

        /// <summary>
        /// mini figures max level increase reward is displayed in mini figures commonn info popup
        /// Message example: "Mini Figures Max Level Increased by {x}!"
        /// </summary>
        public static string MINIFIGS_MAX_LEVEL_INCREASED = "ENTRY.MINIFIGS_MAX_LEVEL_INCREASED";

        /// <summary>
        /// A title for the page that covers the details of the team selection of team gear
        /// </summary>
        public static string MINIFIGS_TITLE = "ENTRY.MINIFIGS_TITLE";

        /// <summary>
        /// The key is "ENTRY.MISSION_GOALS".
        /// </summary>
        public static string MISSION_GOALS = "ENTRY.MISSION_GOALS";

        /// <summary>
        /// The key is "ENTRY.MONTHLY_REWARD_DESC".
        /// </summary>
        public static string MONTHLY_REWARD_DESC = "ENTRY.MONTHLY_REWARD_DESC";

        /// <summary>
        /// These half -  HALF! - of all currency, are a nightmare to translate. Just a brainstorm name for
        /// the concept.
        /// This line is half of the info rendered as:[GEM_MULTIPLIER_AMOUNT] [<icon>]
        /// </summary>
        public static string MULTIPLIER_AMOUNT = "ENTRY.MULTIPLIER_AMOUNT";

        /// <summary>
        /// The key is "ENTRY.NAME_TITLE".
        /// </summary>
        public static string NAME_TITLE = "ENTRY.NAME_TITLE";

        /// <summary>
        /// It is difficult to translate this message because its a message connected to frequency not content, and apps using plurality might need additional strings to translate this
        /// There are 3 variants, with insignificant translational changes to i've included them all
        /// </summary>
        public static string NEC_MESSAGE = "ENTRY.NEC_MESSAGE";

        /// <summary>
        /// This message is displayed if there is not enough energy to complete a requested action - NEED Energy Message
        /// </summary>
        public static string NEC_MESSAGE_BINCAMPAIGN = "ENTRY.NEC_MESSAGE_BINCAMPAIGN";

        /// <summary>
        /// This message is displayed if there is not enough energy to complete a requested action - NEED Energy Message
        /// </summary>
        public static string NEC_MESSAGE_GUILD = "ENTRY.NEC_MESSAGE_GUILD";

        /// <summary>
        /// This message is displayed if there is not enough energy to complete a requested action - NEED Energy Message
        /// </summary>
        public static string NEC_MESSAGE_PVP = "ENTRY.NEC_MESSAGE_PVP";

        /// <summary>
        /// This message is displayed if there is not enough energy to complete a requested action - NEED Energy Message
        /// </summary>
        public static string NEC_MESSAGE_RESOURCE = "ENTRY.NEC_MESSAGE_RESOURCE";

        /// <summary>
        /// The key is "ENTRY.NEC_MESSAGE_SHOP". It is one of several NEC_MESSAGE_ variants, and
        /// each variant needs its own table row.
        /// </summary>
        public static string NEC_MESSAGE_SHOP = "ENTRY.NEC_MESSAGE_SHOP";

        /// <summary>
        /// This message is displayed if there is not enough energy to complete a requested action - NEED Energy Message
        /// </summary>
        public static string NEC_TITLE = "ENTRY.NEC_TITLE";

        /// <summary>
        /// This text appears when the player idles out
        /// </summary>
        public static string NET_DISCONNECTED = "ENTRY.NET_DISCONNECTED";

        /// <summary>
        /// This text appears when the player idles out
        /// </summary>
        public static string NET_DISCONNECTED_DESC = "ENTRY.NET_DISCONNECTED_DESC";

        /// <summary>
        /// This text appears when the player loses connection but auto reconnect is valid
        /// by standard for message boxes without negative buttons we would hide switch profile button too and just show Auto reconnect
        /// </summary>
        public static string NET_RECONNECTING = "ENTRY.NET_RECONNECTING";

        /// <summary>
        /// This text appears when the player loses connection but auto reconnect is valid
        /// by standard for message boxes without negative buttons we would hide switch profile button too and just show Auto reconnect
        /// </summary>
        public static string NET_RECONNECTING_DESC = "ENTRY.NET_RECONNECTING_DESC";

        /// <summary>
        /// This text refers to the title shown in the info popup for mini figures and sets related to a level/rank up
        /// </summary>
        public static string NEXT_LEVEL_TITLE = "ENTRY.NEXT_LEVEL_TITLE";

        /// <summary>
        /// This text refers to the title shown in the info popup for sets related to a rank up
        /// </summary>
        public static string NEXT_RANK_TITLE = "ENTRY.NEXT_RANK_TITLE";

        /// <summary>
        /// The key is "ENTRY.NEXT_STEP".
        /// </summary>
        public static string NEXT_STEP = "ENTRY.NEXT_STEP";

        /// <summary>
        /// The key is "ENTRY.NO". It pairs with YES.
        /// </summary>
        public static string NO = "ENTRY.NO";

        /// <summary>
        /// Used in most of the different event hubs and the home hub when the event hub is not available
        /// </summary>
        public static string NO_EVENT_MESSAGE = "ENTRY.NO_EVENT_MESSAGE";

        /// <summary>
        /// The text that appears when the player has no more minigs to unlock and tries to open the mini figure (energy refresh) popup
        /// </summary>
        public static string NO_MORE_MF_BODY = "ENTRY.NO_MORE_MF_BODY";

        /// <summary>
        /// The text that appears when the player has no more minigs to unlock and tries to open the mini figure (energy refresh) popup
        /// </summary>
        public static string NO_MORE_MF_HEADER = "ENTRY.NO_MORE_MF_HEADER";

        /// <summary>
        /// The text that appears when the player has no more sets to unlock and tries to select a set
        /// </summary>
        public static string NO_MORE_SETS_BODY = "ENTRY.NO_MORE_SETS_BODY";

        /// <summary>
        /// The text that appears when the player has no more sets to unlock and tries to select a set
        /// </summary>
        public static string NO_MORE_SETS_HEADER = "ENTRY.NO_MORE_SETS_HEADER";

        /// <summary>
        /// The text that appears when the player admits no valid guild ally is available, must join guild instead
        /// </summary>
        public static string NO_VALID_GUILD_ALLIES_AVAILABLE = "ENTRY.NO_VALID_GUILD_ALLIES_AVAILABLE";

        /// <summary>
        /// This line is displayed when a campaign is not active
        /// This also replaces the timer text when the timer has a single year digit, due to localization limitations
        /// </summary>
        public static string NOT_ACTIVE = "ENTRY.NOT_ACTIVE";

        /// <summary>
        /// The key is "ENTRY.NOT_ENOUGH_XP".
        /// </summary>
        public static string NOT_ENOUGH_XP = "ENTRY.NOT_ENOUGH_XP";

        /// <summary>
        /// The key is "ENTRY.NOTIFICATION_NEW". It is separate from NOTIFICATION_NEW2.
        /// </summary>
        public static string NOTIFICATION_NEW = "ENTRY.NOTIFICATION_NEW";

        /// <summary>
        /// The key is "ENTRY.NOTIFICATION_NEW2". The trailing 2 is part of the key, so it cannot
        /// fall back to NOTIFICATION_NEW.
        /// </summary>
        public static string NOTIFICATION_NEW2 = "ENTRY.NOTIFICATION_NEW2";

        /// <summary>
        /// The key is "ENTRY.OR".
        /// </summary>
        public static string OR = "ENTRY.OR";

        /// <summary>
        /// The key is "ENTRY.OTHER". It sits with MALE and FEMALE.
        /// </summary>
        public static string OTHER = "ENTRY.OTHER";

        /// <summary>
        /// It's still deliberated if we will use this message after all - the grammar may be too hard to multipurpose
        /// </summary>
        public static string OWN = "ENTRY.OWN";

        /// <summary>
        /// Displayed under RANK in the animated rank up popup
        /// </summary>
        public static string PAYOUT_TITLE = "ENTRY.PAYOUT_TITLE";

        /// <summary>
        /// This text is displayed in front of a campaign button requiring the Act 1 boss to be beaten to unlock
        /// </summary>
        public static string PLAY_TUTORIAL_UNLOCK = "ENTRY.PLAY_TUTORIAL_UNLOCK";

        /// <summary>
        /// The key is "ENTRY.POSSIBLE_LOOT_TITLE".
        /// </summary>
        public static string POSSIBLE_LOOT_TITLE = "ENTRY.POSSIBLE_LOOT_TITLE";

        /// <summary>
        /// The key is "ENTRY.POWER_VALUE". It is separate from STAT_POWER and TEAM_POWER.
        /// </summary>
        public static string POWER_VALUE = "ENTRY.POWER_VALUE";

        public static string PRIVACY_POLICY = "ENTRY.PRIVACY_POLICY";

        /// <summary>
        /// The key is "ENTRY.PROFILE_XP". It pairs with PROFILE_XP_DESC.
        /// </summary>
        public static string PROFILE_XP = "ENTRY.PROFILE_XP";

        /// <summary>
        /// Description of the profile xp
        /// </summary>
        public static string PROFILE_XP_DESC = "ENTRY.PROFILE_XP_DESC";

        /// <summary>
        /// Used in the ProfileActivity as the title of the field that contains the players rank
        /// </summary>
        public static string RANK_TITLE = "ENTRY.RANK_TITLE";

        /// <summary>
        /// This text is displayed in front or underneath the mini figure rank when it increases after the player has performed an action increases the rank
        /// </summary>
        public static string RANK_UP = "ENTRY.RANK_UP";

        /// <summary>
        /// The key is "ENTRY.RANK_VALUE". It is separate from RANK_VALUE_DIFF.
        /// </summary>
        public static string RANK_VALUE = "ENTRY.RANK_VALUE";

        /// <summary>
        /// This tex is used to describe the change of one mini figures rank, how much power difference there is
        /// </summary>
        public static string RANK_VALUE_DIFF = "ENTRY.RANK_VALUE_DIFF";

        /// <summary>
        /// refers to the rarity reward tier of gear
        /// </summary>
        public static string RARITY_COMMON = "ENTRY.RARITY_COMMON";

        /// <summary>
        /// refers to the rarity reward tier of gear
        /// </summary>
        public static string RARITY_EPIC = "ENTRY.RARITY_EPIC";

        /// <summary>
        /// refers to the rarity reward tier of gear, used in get more and replace gear popups
        /// </summary>
        public static string RARITY_LEGENDARY = "ENTRY.RARITY_LEGENDARY";

        /// <summary>
        /// refers to the rarity reward tier of gear
        /// </summary>
        public static string RARITY_RARE = "ENTRY.RARITY_RARE";

        /// <summary>
        /// A title for the page that covers all the localized labels of a rarity reward tier
        /// </summary>
        public static string RARITY_TITLE = "ENTRY.RARITY_TITLE";

        /// <summary>
        /// refers to the rarity reward tier of gear
        /// </summary>
        public static string RARITY_UNCOMMON = "ENTRY.RARITY_UNCOMMON";

        /// <summary>
        /// The key is "ENTRY.REFRESH_TITLE".
        /// </summary>
        public static string REFRESH_TITLE = "ENTRY.REFRESH_TITLE";

        /// <summary>
        /// The key is "ENTRY.REMOVE_MINIFIG_FROM_SET".
        /// </summary>
        public static string REMOVE_MINIFIG_FROM_SET = "ENTRY.REMOVE_MINIFIG_FROM_SET";

        /// <summary>
        /// The key is "ENTRY.RESOURCE_UNAVAILABLE".
        /// </summary>
        public static string RESOURCE_UNAVAILABLE = "ENTRY.RESOURCE_UNAVAILABLE";

        /// <summary>
        /// The key is "ENTRY.REWARDS_TITLE". REWARDS_TITLE_2 is a different key and never falls
        /// back to this one.
        /// </summary>
        public static string REWARDS_TITLE = "ENTRY.REWARDS_TITLE";

        /// <summary>
        /// A local for a reward title in e.g. quest detail view
        /// Kind of a hack to name it _2 (cause it's already wrong)
        /// </summary>
        public static string REWARDS_TITLE_2 = "ENTRY.REWARDS_TITLE_2";

        /// <summary>
        /// The key is "ENTRY.ROLE_TITLE".
        /// </summary>
        public static string ROLE_TITLE = "ENTRY.ROLE_TITLE";

        /// <summary>
        /// The key is "ENTRY.SET".
        /// </summary>
        public static string SET = "ENTRY.SET";

        /// <summary>
        /// a tutorial popup message
        /// </summary>
        public static string SET_BUILD_SWIPE_LEFT = "ENTRY.SET_BUILD_SWIPE_LEFT";

        /// <summary>
        /// a tutorial popup message
        /// </summary>
        public static string SET_BUILD_SWIPE_MESSAGE = "ENTRY.SET_BUILD_SWIPE_MESSAGE";

        /// <summary>
        /// a tutorial popup message
        /// </summary>
        public static string SET_BUILD_SWIPE_RIGHT = "ENTRY.SET_BUILD_SWIPE_RIGHT";

        /// <summary>
        /// A title for the page that covers the details of the set gear
        /// </summary>
        public static string SET_DETAILS_TITLE = "ENTRY.SET_DETAILS_TITLE";

        /// <summary>
        /// A title for the page that covers the details of the team effect of team gear
        /// </summary>
        public static string SET_MODS_TITLE = "ENTRY.SET_MODS_TITLE";

        /// <summary>
        /// a tutorial popup message
        /// Fill in details of popup [x] [y] are filled in with localized strings
        /// </summary>
        public static string SET_RANK = "ENTRY.SET_RANK";

        /// <summary>
        /// A title for the team/set screens
        /// The title of the campaign selection (for sets) page
        /// </summary>
        public static string SET_SELECTION_TITLE = "ENTRY.SET_SELECTION_TITLE";

        /// <summary>
        /// This texts refers to the tag shown on sets a mini figure is unlocked in that are only for doing special upgrades in
        /// </summary>
        public static string SET_UNLOCKS_AT = "ENTRY.SET_UNLOCKS_AT";

        /// <summary>
        /// The key is "ENTRY.SETS_TITLE". It is separate from SET_SELECTION_TITLE and
        /// SET_DETAILS_TITLE.
        /// </summary>
        public static string SETS_TITLE = "ENTRY.SETS_TITLE";

        /// <summary>
        /// This text refers to the caption in the localized sound settings menu
        /// </summary>
        public static string SETTINGS_CHAT = "ENTRY.SETTINGS_CHAT";

        /// <summary>
        /// the button when gamecenter is connected
        /// </summary>
        public static string SETTINGS_CONNECTED = "ENTRY.SETTINGS_CONNECTED";

        /// <summary>
        /// This text refers to the caption in the localized details menu
        /// </summary>
        public static string SETTINGS_DOWNLOAD_DATA = "ENTRY.SETTINGS_DOWNLOAD_DATA";

        /// <summary>
        /// The key is "ENTRY.SETTINGS_GC_LOG_IN". It is separate from BUTTON_LOG_IN.
        /// </summary>
        public static string SETTINGS_GC_LOG_IN = "ENTRY.SETTINGS_GC_LOG_IN";

        /// <summary>
        /// This text refers to the caption in the localized front-end settings menu
        /// </summary>
        public static string SETTINGS_GRAPHICS = "ENTRY.SETTINGS_GRAPHICS";

        /// <summary>
        /// The key is "ENTRY.SETTINGS_HIGH". It pairs with SETTINGS_LOW and is separate from
        /// GFX_HIGHEST.
        /// </summary>
        public static string SETTINGS_HIGH = "ENTRY.SETTINGS_HIGH";

        /// <summary>
        /// The key is "ENTRY.SETTINGS_LANGUAGE".
        /// </summary>
        public static string SETTINGS_LANGUAGE = "ENTRY.SETTINGS_LANGUAGE";

        /// <summary>
        /// The key is "ENTRY.SETTINGS_LOW". It is separate from GFX_LOWEST.
        /// </summary>
        public static string SETTINGS_LOW = "ENTRY.SETTINGS_LOW";

        /// <summary>
        /// This text refers to the caption in the localized sound settings
        /// </summary>
        public static string SETTINGS_MASTER = "ENTRY.SETTINGS_MASTER";

        /// <summary>
        /// The key is "ENTRY.SETTINGS_MUSIC".
        /// </summary>
        public static string SETTINGS_MUSIC = "ENTRY.SETTINGS_MUSIC";

        /// <summary>
        /// the button when gamecenter is not connected
        /// </summary>
        public static string SETTINGS_NOT_CONNECTED = "ENTRY.SETTINGS_NOT_CONNECTED";

        /// <summary>
        /// This text refers to the caption in the localized details menu
        /// </summary>
        public static string SETTINGS_NOTIFICATIONS = "ENTRY.SETTINGS_NOTIFICATIONS";

        /// <summary>
        /// This text refers to the caption in the localized frontend preferences menu
        /// </summary>
        public static string SETTINGS_PERFORMANCE = "ENTRY.SETTINGS_PERFORMANCE";

        /// <summary>
        /// This text refers to the caption in the localized sound settings
        /// </summary>
        public static string SETTINGS_QUALITY = "ENTRY.SETTINGS_QUALITY";

        /// <summary>
        /// The key is "ENTRY.SETTINGS_SFX".
        /// </summary>
        public static string SETTINGS_SFX = "ENTRY.SETTINGS_SFX";

        /// <summary>
        /// This text refers to the caption in the localized sound settings menu
        /// </summary>
        public static string SETTINGS_SOUND_TITLE = "ENTRY.SETTINGS_SOUND_TITLE";

        /// <summary>
        /// The key is "ENTRY.SHOP_BONUS". It is separate from STORE_N_BONUS.
        /// </summary>
        public static string SHOP_BONUS = "ENTRY.SHOP_BONUS";

        /// <summary>
        /// This is a line of text explaining a button action
        /// </summary>
        public static string SHOP_JOIN_GUILD = "ENTRY.SHOP_JOIN_GUILD";

        /// <summary>
        /// This is a line of text explaining a button action
        /// </summary>
        public static string SHOP_REFRESHES_IN = "ENTRY.SHOP_REFRESHES_IN";

        /// <summary>
        /// The text under the shop items inidcating the number of remaining attempts for every shop
        /// </summary>
        public static string SHOP_REFRESHES_LEFT = "ENTRY.SHOP_REFRESHES_LEFT";

        /// <summary>
        /// The key is "ENTRY.SHOP_SALE".
        /// </summary>
        public static string SHOP_SALE = "ENTRY.SHOP_SALE";

        /// <summary>
        /// The key is "ENTRY.SILVER". It is separate from SILVER_MISSION_GOAL.
        /// </summary>
        public static string SILVER = "ENTRY.SILVER";

        /// <summary>
        /// The key is "ENTRY.SILVER_MISSION_GOAL".
        /// </summary>
        public static string SILVER_MISSION_GOAL = "ENTRY.SILVER_MISSION_GOAL";

        /// <summary>
        /// Used as title in social tab
        /// </summary>
        public static string SOCIAL_TITLE = "ENTRY.SOCIAL_TITLE";

        /// <summary>
        /// Message displayed above CTA buttons to galem centers or to any other website that will take the player outside the game
        /// </summary>
        public static string SPEND_CONFIRMATION_MESSAGE = "ENTRY.SPEND_CONFIRMATION_MESSAGE";

        /// <summary>
        /// Different message for Apple COPPA products
        /// </summary>
        public static string SPEND_CONFIRMATION_MESSAGE_COPPA = "ENTRY.SPEND_CONFIRMATION_MESSAGE_COPPA";

        /// <summary>
        /// This text refers to the popups explaining what store item you are buying with a spend confirmation
        /// </summary>
        public static string SPEND_CONFIRMATION_PURCHASE_ITEM = "ENTRY.SPEND_CONFIRMATION_PURCHASE_ITEM";

        /// <summary>
        /// This text refers to the popups explaining what attempts you are buying with a spend confirmation
        /// </summary>
        public static string SPEND_CONFIRMATION_REFRESH_ATTEMPTS = "ENTRY.SPEND_CONFIRMATION_REFRESH_ATTEMPTS";

        /// <summary>
        /// This text refers to the popups explaining what energy you are buying with a spend confirmation
        /// </summary>
        public static string SPEND_CONFIRMATION_REFRESH_ITEM = "ENTRY.SPEND_CONFIRMATION_REFRESH_ITEM";

        /// <summary>
        /// This text refers to the popups explaining what timer you are buying with a spend confirmation
        /// </summary>
        public static string SPEND_CONFIRMATION_SKIP_TIMER = "ENTRY.SPEND_CONFIRMATION_SKIP_TIMER";

        /// <summary>
        /// This text refers to the spend confirmation popups
        /// </summary>
        public static string SPEND_CONFIRMATION_TITLE = "ENTRY.SPEND_CONFIRMATION_TITLE";

        /// <summary>
        /// The key is "ENTRY.STAGE_NUM".
        /// </summary>
        public static string STAGE_NUM = "ENTRY.STAGE_NUM";

        /// <summary>
        /// The key is "ENTRY.STAT_ACCURACY". Each STAT_ name has a matching _DESC key, and both
        /// need rows for the stat to show fully.
        /// </summary>
        public static string STAT_ACCURACY = "ENTRY.STAT_ACCURACY";

        /// <summary>
        /// The key is "ENTRY.STAT_ACCURACY_DESC".
        /// </summary>
        public static string STAT_ACCURACY_DESC = "ENTRY.STAT_ACCURACY_DESC";

        /// <summary>
        /// The key is "ENTRY.STAT_ATTACK".
        /// </summary>
        public static string STAT_ATTACK = "ENTRY.STAT_ATTACK";

        /// <summary>
        /// The key is "ENTRY.STAT_ATTACK_DESC".
        /// </summary>
        public static string STAT_ATTACK_DESC = "ENTRY.STAT_ATTACK_DESC";

        /// <summary>
        /// This text refers to the title of the details behind stats
        /// ___
        /// This text refers to the stat critical damage
        /// </summary>
        public static string STAT_CRITICALDAMAGE = "ENTRY.STAT_CRITICALDAMAGE";

        /// <summary>
        /// The key is "ENTRY.STAT_CRITICALDAMAGE_DESC".
        /// </summary>
        public static string STAT_CRITICALDAMAGE_DESC = "ENTRY.STAT_CRITICALDAMAGE_DESC";

        /// <summary>
        /// This text refers to the stat defense
        /// </summary>
        public static string STAT_DEFENCE = "ENTRY.STAT_DEFENCE";

        /// <summary>
        /// The key is "ENTRY.STAT_DEFENCE_DESC". It uses the spelling DEFENCE, while FILTER_DEFENSE
        /// uses DEFENSE, so the two keys never match each other.
        /// </summary>
        public static string STAT_DEFENCE_DESC = "ENTRY.STAT_DEFENCE_DESC";

        /// <summary>
        /// This text refers to the stat deflection
        /// </summary>
        public static string STAT_DEFLECTIONCHANCE = "ENTRY.STAT_DEFLECTIONCHANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_DEFLECTIONCHANCE_DESC".
        /// </summary>
        public static string STAT_DEFLECTIONCHANCE_DESC = "ENTRY.STAT_DEFLECTIONCHANCE_DESC";

        /// <summary>
        /// This text refers to the stat dodge
        /// </summary>
        public static string STAT_DODGECHANCE = "ENTRY.STAT_DODGECHANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_DODGECHANCE_DESC".
        /// </summary>
        public static string STAT_DODGECHANCE_DESC = "ENTRY.STAT_DODGECHANCE_DESC";

        /// <summary>
        /// The key is "ENTRY.STAT_GEAR". It has no _DESC partner among these fields.
        /// </summary>
        public static string STAT_GEAR = "ENTRY.STAT_GEAR";

        /// <summary>
        /// This text refers to the stat grit
        /// </summary>
        public static string STAT_GRIT = "ENTRY.STAT_GRIT";

        /// <summary>
        /// The key is "ENTRY.STAT_GRIT_DESC".
        /// </summary>
        public static string STAT_GRIT_DESC = "ENTRY.STAT_GRIT_DESC";

        /// <summary>
        /// The key is "ENTRY.STAT_MAXHP".
        /// </summary>
        public static string STAT_MAXHP = "ENTRY.STAT_MAXHP";

        /// <summary>
        /// The key is "ENTRY.STAT_MAXHP_DESC".
        /// </summary>
        public static string STAT_MAXHP_DESC = "ENTRY.STAT_MAXHP_DESC";

        /// <summary>
        /// This text refers to the stat physical accuracy
        /// </summary>
        public static string STAT_PHYSICALACCURACY = "ENTRY.STAT_PHYSICALACCURACY";

        /// <summary>
        /// The key is "ENTRY.STAT_PHYSICALACCURACY_DESC".
        /// </summary>
        public static string STAT_PHYSICALACCURACY_DESC = "ENTRY.STAT_PHYSICALACCURACY_DESC";

        /// <summary>
        /// This text refers to the stat physical dodge
        /// </summary>
        public static string STAT_PHYSICALCRITICALAVOIDANCE = "ENTRY.STAT_PHYSICALCRITICALAVOIDANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_PHYSICALCRITICALAVOIDANCE_DESC".
        /// </summary>
        public static string STAT_PHYSICALCRITICALAVOIDANCE_DESC = "ENTRY.STAT_PHYSICALCRITICALAVOIDANCE_DESC";

        /// <summary>
        /// This text refers to the stat physical critical
        /// </summary>
        public static string STAT_PHYSICALCRITICALCHANCE = "ENTRY.STAT_PHYSICALCRITICALCHANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_PHYSICALCRITICALCHANCE_DESC".
        /// </summary>
        public static string STAT_PHYSICALCRITICALCHANCE_DESC = "ENTRY.STAT_PHYSICALCRITICALCHANCE_DESC";

        /// <summary>
        /// The key is "ENTRY.STAT_POWER". It has no _DESC partner among these fields.
        /// </summary>
        public static string STAT_POWER = "ENTRY.STAT_POWER";

        /// <summary>
        /// This text refers to the stat resistance
        /// </summary>
        public static string STAT_RESISTANCE = "ENTRY.STAT_RESISTANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_RESISTANCE_DESC".
        /// </summary>
        public static string STAT_RESISTANCE_DESC = "ENTRY.STAT_RESISTANCE_DESC";

        /// <summary>
        /// This text refers to the stat skill
        /// </summary>
        public static string STAT_SKILL = "ENTRY.STAT_SKILL";

        /// <summary>
        /// The key is "ENTRY.STAT_SKILL_DESC".
        /// </summary>
        public static string STAT_SKILL_DESC = "ENTRY.STAT_SKILL_DESC";

        /// <summary>
        /// This text refers to the stat special accuracy
        /// </summary>
        public static string STAT_SPECIALACCURACY = "ENTRY.STAT_SPECIALACCURACY";

        /// <summary>
        /// The key is "ENTRY.STAT_SPECIALACCURACY_DESC".
        /// </summary>
        public static string STAT_SPECIALACCURACY_DESC = "ENTRY.STAT_SPECIALACCURACY_DESC";

        /// <summary>
        /// This text refers to the stat special dodge
        /// </summary>
        public static string STAT_SPECIALCRITICALAVOIDANCE = "ENTRY.STAT_SPECIALCRITICALAVOIDANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_SPECIALCRITICALAVOIDANCE_DESC".
        /// </summary>
        public static string STAT_SPECIALCRITICALAVOIDANCE_DESC = "ENTRY.STAT_SPECIALCRITICALAVOIDANCE_DESC";

        /// <summary>
        /// This text refers to the stat special critical
        /// </summary>
        public static string STAT_SPECIALCRITICALCHANCE = "ENTRY.STAT_SPECIALCRITICALCHANCE";

        /// <summary>
        /// The key is "ENTRY.STAT_SPECIALCRITICALCHANCE_DESC".
        /// </summary>
        public static string STAT_SPECIALCRITICALCHANCE_DESC = "ENTRY.STAT_SPECIALCRITICALCHANCE_DESC";

        /// <summary>
        /// This text refers to the stat speed
        /// </summary>
        public static string STAT_SPEED = "ENTRY.STAT_SPEED";

        /// <summary>
        /// The key is "ENTRY.STAT_SPEED_DESC".
        /// </summary>
        public static string STAT_SPEED_DESC = "ENTRY.STAT_SPEED_DESC";

        /// <summary>
        /// This text refers to the stat
        /// </summary>
        public static string STATS_TITLE = "ENTRY.STATS_TITLE";

        /// <summary>
        /// This text refers to the mini figures that can exist when the secondary inventory is full
        /// </summary>
        public static string STORAGE_TEXT = "ENTRY.STORAGE_TEXT";

        /// <summary>
        /// The key is "ENTRY.STORAGE_TITLE". It pairs with STORAGE_TEXT.
        /// </summary>
        public static string STORAGE_TITLE = "ENTRY.STORAGE_TITLE";

        /// <summary>
        /// The key is "ENTRY.STORE_BEST_VALUE".
        /// </summary>
        public static string STORE_BEST_VALUE = "ENTRY.STORE_BEST_VALUE";

        /// <summary>
        /// This is playful messages appearing on cards which contain daily/weekly bonuses in the first time player store experience
        /// </summary>
        public static string STORE_GEMS = "ENTRY.STORE_GEMS";

        /// <summary>
        /// The key is "ENTRY.STORE_MOST_POPULAR".
        /// </summary>
        public static string STORE_MOST_POPULAR = "ENTRY.STORE_MOST_POPULAR";

        /// <summary>
        /// A piece of text for detail views of rewards that are rewarded for absurdly long periods of time
        /// This line is half of the info rendered as:[<icon>] [GEM_BONUS_SUFFIX]
        /// We can have single and plural forms, and it's not used on any other cards
        /// We either have 3 or none (if both double).
        /// </summary>
        public static string STORE_N_BONUS = "ENTRY.STORE_N_BONUS";

        /// <summary>
        /// This text refers to the title of the store screens
        /// </summary>
        public static string STORE_TITLE = "ENTRY.STORE_TITLE";

        /// <summary>
        /// The key is "ENTRY.STREAK_DESC". It pairs with STREAK_REWARDS.
        /// </summary>
        public static string STREAK_DESC = "ENTRY.STREAK_DESC";

        /// <summary>
        /// The key is "ENTRY.STREAK_REWARDS".
        /// </summary>
        public static string STREAK_REWARDS = "ENTRY.STREAK_REWARDS";

        /// <summary>
        /// The key is "ENTRY.SUBTITLE_GEAR".
        /// </summary>
        public static string SUBTITLE_GEAR = "ENTRY.SUBTITLE_GEAR";

        /// <summary>
        /// The key is "ENTRY.TAB_SETTINGS". It is separate from TITLE_SETTINGS.
        /// </summary>
        public static string TAB_SETTINGS = "ENTRY.TAB_SETTINGS";

        /// <summary>
        /// An archetype strings
        /// </summary>
        public static string TAG_CROSS_CHILL = "ENTRY.TAG_CROSS_CHILL";

        /// <summary>
        /// An archetype strings
        /// </summary>
        public static string TAG_CROSS_JUSTICE = "ENTRY.TAG_CROSS_JUSTICE";

        /// <summary>
        /// An archetype strings
        /// </summary>
        public static string TAG_CROSS_MAGICAL = "ENTRY.TAG_CROSS_MAGICAL";

        /// <summary>
        /// An archetype strings
        /// </summary>
        public static string TAG_CROSS_SPOOKY = "ENTRY.TAG_CROSS_SPOOKY";

        /// <summary>
        /// An archetype strings
        /// </summary>
        public static string TAG_CROSS_TECHIE = "ENTRY.TAG_CROSS_TECHIE";

        /// <summary>
        /// An archetype strings
        /// </summary>
        public static string TAG_CROSS_WANTED = "ENTRY.TAG_CROSS_WANTED";

        /// <summary>
        /// This text refers in texts where Versions of gear are described, such as List popups
        /// </summary>
        public static string TAG_CURRENT = "ENTRY.TAG_CURRENT";

        /// <summary>
        /// This text refers to the narrative tag of gears expanding features of builders
        /// </summary>
        public static string TAG_NARRATIVE_BUILDER = "ENTRY.TAG_NARRATIVE_BUILDER";

        /// <summary>
        /// This text refers to the narrative tag of gear expanding features of explorers
        /// </summary>
        public static string TAG_NARRATIVE_EXPLORER = "ENTRY.TAG_NARRATIVE_EXPLORER";

        /// <summary>
        /// The key is "ENTRY.TAG_ROLE_ATTACKER". The TAG_ROLE_, TAG_SUB_ and TAG_THEME_ groups are
        /// separate key families.
        /// </summary>
        public static string TAG_ROLE_ATTACKER = "ENTRY.TAG_ROLE_ATTACKER";

        public static string TAG_ROLE_HEALER = "ENTRY.TAG_ROLE_HEALER";

        public static string TAG_ROLE_SUPPORT = "ENTRY.TAG_ROLE_SUPPORT";

        /// <summary>
        /// The key is "ENTRY.TAG_ROLE_TANK".
        /// </summary>
        public static string TAG_ROLE_TANK = "ENTRY.TAG_ROLE_TANK";

        /// <summary>
        /// The key is "ENTRY.TAG_SUB_ALIEN". Each TAG_SUB_ name needs its own table row.
        /// </summary>
        public static string TAG_SUB_ALIEN = "ENTRY.TAG_SUB_ALIEN";

        public static string TAG_SUB_BLACKTRON = "ENTRY.TAG_SUB_BLACKTRON";

        public static string TAG_SUB_BUCCANEER = "ENTRY.TAG_SUB_BUCCANEER";

        public static string TAG_SUB_CLASSICSPACE = "ENTRY.TAG_SUB_CLASSICSPACE";

        public static string TAG_SUB_COSTUMED = "ENTRY.TAG_SUB_COSTUMED";

        public static string TAG_SUB_EVERYDAYHERO = "ENTRY.TAG_SUB_EVERYDAYHERO";

        public static string TAG_SUB_FRIGHTKNIGHT = "ENTRY.TAG_SUB_FRIGHTKNIGHT";

        public static string TAG_SUB_GARMADONARMY = "ENTRY.TAG_SUB_GARMADONARMY";

        public static string TAG_SUB_ICEPLANET = "ENTRY.TAG_SUB_ICEPLANET";

        public static string TAG_SUB_IMPERIAL = "ENTRY.TAG_SUB_IMPERIAL";

        public static string TAG_SUB_KINGSCOURT = "ENTRY.TAG_SUB_KINGSCOURT";

        public static string TAG_SUB_SPINJITZU = "ENTRY.TAG_SUB_SPINJITZU";

        /// <summary>
        /// The key is "ENTRY.TAG_THEME_CASTLE". It is separate from THEME_CASTLE, so the tag label
        /// and the theme label can differ.
        /// </summary>
        public static string TAG_THEME_CASTLE = "ENTRY.TAG_THEME_CASTLE";

        public static string TAG_THEME_CITY = "ENTRY.TAG_THEME_CITY";

        /// <summary>
        /// The key is "ENTRY.TAG_THEME_COLLECTIBLE". It has no plain THEME_ counterpart among these
        /// fields.
        /// </summary>
        public static string TAG_THEME_COLLECTIBLE = "ENTRY.TAG_THEME_COLLECTIBLE";

        public static string TAG_THEME_NINJAGO = "ENTRY.TAG_THEME_NINJAGO";

        public static string TAG_THEME_PIRATE = "ENTRY.TAG_THEME_PIRATE";

        public static string TAG_THEME_SPACE = "ENTRY.TAG_THEME_SPACE";

        /// <summary>
        /// This text refers in texts where there are groups of categories, such as a ListPopup for Team Gear lists multiple elements (that all appear active) together
        /// </summary>
        public static string TAG_TITLE = "ENTRY.TAG_TITLE";

        /// <summary>
        /// This text refers to the title of the info popup that contains the player skills and narrative tags and themes
        /// </summary>
        public static string TAGS_TITLE = "ENTRY.TAGS_TITLE";

        /// <summary>
        /// This text refers to the combat power of team gear
        /// </summary>
        public static string TEAM_POWER = "ENTRY.TEAM_POWER";

        /// <summary>
        /// This text refers in texts where Team Gear are described
        /// </summary>
        public static string TEAM_SELECTION_GUILD_ALLY = "ENTRY.TEAM_SELECTION_GUILD_ALLY";

        /// <summary>
        /// Instructions at the bottom of the set selection page on how to select a teamset if a team is already created
        /// </summary>
        public static string TEAM_SELECTION_N_LEFT = "ENTRY.TEAM_SELECTION_N_LEFT";

        /// <summary>
        /// Instructions at the bottom of the set selection page on how to select your first set with empty mini figure slots
        /// </summary>
        public static string TEAM_SELECTION_NO_MINIFIG = "ENTRY.TEAM_SELECTION_NO_MINIFIG";

        /// <summary>
        /// Instructions at the bottom of the set selection page on how to select your first team, with empty mini figure slots and set slots
        /// </summary>
        public static string TEAM_SELECTION_NO_SET = "ENTRY.TEAM_SELECTION_NO_SET";

        /// <summary>
        /// The key is "ENTRY.TERMS_OF_USE".
        /// </summary>
        public static string TERMS_OF_USE = "ENTRY.TERMS_OF_USE";

        /// <summary>
        /// The key is "ENTRY.THEME_CASTLE".
        /// </summary>
        public static string THEME_CASTLE = "ENTRY.THEME_CASTLE";

        public static string THEME_CITY = "ENTRY.THEME_CITY";

        /// <summary>
        /// refers to the tab button on the main hud to open up the inventory
        /// </summary>
        public static string THEME_CURRENCY_TITLE = "ENTRY.THEME_CURRENCY_TITLE";

        /// <summary>
        /// The key is "ENTRY.THEME_NEIGHBOURHOOD". It has no TAG_THEME_ counterpart among these
        /// fields.
        /// </summary>
        public static string THEME_NEIGHBOURHOOD = "ENTRY.THEME_NEIGHBOURHOOD";

        public static string THEME_NINJAGO = "ENTRY.THEME_NINJAGO";

        public static string THEME_PIRATE = "ENTRY.THEME_PIRATE";

        public static string THEME_SPACE = "ENTRY.THEME_SPACE";

        /// <summary>
        /// This text refers in texts where there are groups of categories, such as a ListPopup for Team Gear lists multiple elements (that all appear active) together
        /// </summary>
        public static string THEME_TITLE = "ENTRY.THEME_TITLE";

        /// <summary>
        /// This is a line of text explaining the timer logic below (necessary to have the timer appear at RTL language)
        /// </summary>
        public static string TIMER_CLOSES_IN = "ENTRY.TIMER_CLOSES_IN";

        /// <summary>
        /// This is a line of text explaining the timer logic below (necessary to have the timer appear at RTL language)
        /// </summary>
        public static string TIMER_ENDS_IN = "ENTRY.TIMER_ENDS_IN";

        /// <summary>
        /// This is a line of text explaining the timer logic below (necessary to have the timer appear at RTL language)
        /// Message example: "The event begins in" this line requires an additional line in the same popup displaying the timer remaining
        /// </summary>
        public static string TIMER_STARTS_IN = "ENTRY.TIMER_STARTS_IN";

        /// <summary>
        /// Title dispalyed in the battle screen (in action phase)
        /// </summary>
        public static string TITLE_ACTION_PHASE = "ENTRY.TITLE_ACTION_PHASE";

        /// <summary>
        /// Displayed when a palyer tries to intreaact with an activity tied to an act while the campaign is locked
        /// </summary>
        public static string TITLE_ACTIVITY_LOCKED = "ENTRY.TITLE_ACTIVITY_LOCKED";

        /// <summary>
        /// This line is displayed before the box to input the age
        /// </summary>
        public static string TITLE_AGE_GATE_AGE = "ENTRY.TITLE_AGE_GATE_AGE";

        /// <summary>
        /// This line is displayed first
        /// </summary>
        public static string TITLE_AGE_GATE_GENDER = "ENTRY.TITLE_AGE_GATE_GENDER";

        /// <summary>
        /// `an autoplay feature is defeating a level, this is the title of the victory popup for it
        /// </summary>
        public static string TITLE_AP_REWARDS = "ENTRY.TITLE_AP_REWARDS";

        /// <summary>
        /// refers to the tab button on the main hud to open up the brick finder
        /// </summary>
        public static string TITLE_ASSEMBLE = "ENTRY.TITLE_ASSEMBLE";

        /// <summary>
        /// refers to the tab button on the main hud to open up the brick finder
        /// </summary>
        public static string TITLE_AVAILABLE_MATERIALS = "ENTRY.TITLE_AVAILABLE_MATERIALS";

        /// <summary>
        /// The key is "ENTRY.TITLE_BRICK_FINDER".
        /// </summary>
        public static string TITLE_BRICK_FINDER = "ENTRY.TITLE_BRICK_FINDER";

        /// <summary>
        /// The key is "ENTRY.TITLE_COLLECTION_WALL".
        /// </summary>
        public static string TITLE_COLLECTION_WALL = "ENTRY.TITLE_COLLECTION_WALL";

        /// <summary>
        /// The key is "ENTRY.TITLE_CREDITS".
        /// </summary>
        public static string TITLE_CREDITS = "ENTRY.TITLE_CREDITS";

        /// <summary>
        /// Displayes in defeat dialog
        /// </summary>
        public static string TITLE_ENEMIES_LEFT = "ENTRY.TITLE_ENEMIES_LEFT";

        /// <summary>
        /// a generic error popup title
        /// </summary>
        public static string TITLE_ERROR = "ENTRY.TITLE_ERROR";

        /// <summary>
        /// Leave current battle dialog title
        /// </summary>
        public static string TITLE_ESCAPE = "ENTRY.TITLE_ESCAPE";

        /// <summary>
        /// title of actions mode confirmation popup when there are more than one action is selected on the slot and current skill is first tier
        /// </summary>
        public static string TITLE_FIRST_SKILL = "ENTRY.TITLE_FIRST_SKILL";

        /// <summary>
        /// The key is "ENTRY.TITLE_GEAR_CRAFTING".
        /// </summary>
        public static string TITLE_GEAR_CRAFTING = "ENTRY.TITLE_GEAR_CRAFTING";

        /// <summary>
        /// The key is "ENTRY.TITLE_GEAR_DETAILS".
        /// </summary>
        public static string TITLE_GEAR_DETAILS = "ENTRY.TITLE_GEAR_DETAILS";

        /// <summary>
        /// The key is "ENTRY.TITLE_INBOX". It is separate from BUTTON_INBOX.
        /// </summary>
        public static string TITLE_INBOX = "ENTRY.TITLE_INBOX";

        /// <summary>
        /// The key is "ENTRY.TITLE_ITEM_LIST_POPUP".
        /// </summary>
        public static string TITLE_ITEM_LIST_POPUP = "ENTRY.TITLE_ITEM_LIST_POPUP";

        /// <summary>
        /// refers to the lock style of title, used for unlocking other things
        /// </summary>
        public static string TITLE_LOCKED = "ENTRY.TITLE_LOCKED";

        /// <summary>
        /// refers to the main menus and hubs, including completde campaigns and event hubs, etc
        /// </summary>
        public static string TITLE_MAIN_MENU = "ENTRY.TITLE_MAIN_MENU";

        /// <summary>
        /// The key is "ENTRY.TITLE_MF_DETAILS". It is separate from TITLE_MINIFIG_INFO.
        /// </summary>
        public static string TITLE_MF_DETAILS = "ENTRY.TITLE_MF_DETAILS";

        /// <summary>
        /// The key is "ENTRY.TITLE_MINIFIG_INFO".
        /// </summary>
        public static string TITLE_MINIFIG_INFO = "ENTRY.TITLE_MINIFIG_INFO";

        /// <summary>
        /// Displayes in defeat dialog
        /// </summary>
        public static string TITLE_POSSIBLE_ENEMIES = "ENTRY.TITLE_POSSIBLE_ENEMIES";

        /// <summary>
        /// Displayes in victory dialog
        /// </summary>
        public static string TITLE_POSSIBLE_REWARDS = "ENTRY.TITLE_POSSIBLE_REWARDS";

        /// <summary>
        /// Gets splayed as title on the set rank popup
        /// </summary>
        public static string TITLE_RANK_UP_SET = "ENTRY.TITLE_RANK_UP_SET";

        /// <summary>
        /// title of actions mode confirmation popup when there are more than one action is selected on the slot and current skill is second tier
        /// </summary>
        public static string TITLE_SECOND_SKILL = "ENTRY.TITLE_SECOND_SKILL";

        /// <summary>
        /// The key is "ENTRY.TITLE_SETTINGS".
        /// </summary>
        public static string TITLE_SETTINGS = "ENTRY.TITLE_SETTINGS";

        /// <summary>
        /// title of actions mode confirmation popup when ult is selected, because ults are special.
        /// </summary>
        public static string TITLE_SPEICAL_SKILL = "ENTRY.TITLE_SPEICAL_SKILL";

        /// <summary>
        /// A heading for what increased power is triggered by the upgrade
        /// </summary>
        public static string TITLE_STAT_UPGRADES = "ENTRY.TITLE_STAT_UPGRADES";

        /// <summary>
        /// title of actions mode confirmation popup when there are more than one action is selected on the slot and current skill is third tier
        /// </summary>
        public static string TITLE_THIRD_SKILL = "ENTRY.TITLE_THIRD_SKILL";

        /// <summary>
        /// refers to the universal title of something not locked, which can include older levels (inactive) or older campaigns (completed)
        /// </summary>
        public static string TITLE_TO_DO = "ENTRY.TITLE_TO_DO";

        /// <summary>
        /// refers to the Pan Port Daily boards
        /// </summary>
        public static string TITLE_TO_DOS = "ENTRY.TITLE_TO_DOS";

        /// <summary>
        /// Message example: "Unlock mini figure by defeating Act 2 boss"
        /// </summary>
        public static string TITLE_UNLOCK_REQUIRES = "ENTRY.TITLE_UNLOCK_REQUIRES";

        /// <summary>
        /// refers to the popup for a newly unlocked campaign
        /// </summary>
        public static string TITLE_UNLOCKED = "ENTRY.TITLE_UNLOCKED";

        /// <summary>
        /// Reward Purchasing page
        /// Message example: "mini figure unlocks at level 5!"
        /// </summary>
        public static string TITLE_UNLOCKS_AT = "ENTRY.TITLE_UNLOCKS_AT";

        /// <summary>
        /// Split in half for practicality (real estate) reasons - half of message example: "mini figure unlocks in"
        /// </summary>
        public static string TITLE_UNLOCKS_IN = "ENTRY.TITLE_UNLOCKS_IN";

        /// <summary>
        /// Message example: "Upgrade requires level 3!"
        /// </summary>
        public static string TITLE_UPGRADE_REQUIRES = "ENTRY.TITLE_UPGRADE_REQUIRES";

        /// <summary>
        /// This text refers to the big button used to train for more xp, because the mini figure is locked and not available for battle right now
        /// </summary>
        public static string TRAIN_UP = "ENTRY.TRAIN_UP";

        /// <summary>
        /// This text refers to the ult state
        /// </summary>
        public static string ULTIMATE_READY = "ENTRY.ULTIMATE_READY";

        /// <summary>
        /// The key is "ENTRY.UNLOCK_SETS".
        /// </summary>
        public static string UNLOCK_SETS = "ENTRY.UNLOCK_SETS";

        /// <summary>
        /// The key is "ENTRY.UNLOCKS_AT_MINIFIG_LEVEL". It is separate from TITLE_UNLOCKS_AT and
        /// SET_UNLOCKS_AT.
        /// </summary>
        public static string UNLOCKS_AT_MINIFIG_LEVEL = "ENTRY.UNLOCKS_AT_MINIFIG_LEVEL";

        /// <summary>
        /// The key is "ENTRY.UPDATE_MANDATORY_MESSAGE". It is separate from MANDATORY_UPDATE, even
        /// though the names share the same words in a different order.
        /// </summary>
        public static string UPDATE_MANDATORY_MESSAGE = "ENTRY.UPDATE_MANDATORY_MESSAGE";

        /// <summary>
        /// The key is "ENTRY.UPDATE_MANDATORY_TITLE".
        /// </summary>
        public static string UPDATE_MANDATORY_TITLE = "ENTRY.UPDATE_MANDATORY_TITLE";

        /// <summary>
        /// This text is when you do not beat all the enenies
        /// </summary>
        public static string VICTORY_CONDITION_FAIL_DEFEATALL = "ENTRY.VICTORY_CONDITION_FAIL_DEFEATALL";

        /// <summary>
        /// This text is when you have not protected all the enenies
        /// </summary>
        public static string VICTORY_CONDITION_FAIL_PROTECT = "ENTRY.VICTORY_CONDITION_FAIL_PROTECT";

        /// <summary>
        /// This text is when you do not survive throug the turn (or wave for CB challenges)
        /// </summary>
        public static string VICTORY_CONDITION_FAIL_TIMER = "ENTRY.VICTORY_CONDITION_FAIL_TIMER";

        /// <summary>
        /// This text refers in texts where an action is once selected
        /// Ctb_willp[irew] will produce [rewardname]
        /// Please assume double brackets for [irew] and [rewardname] fields
        /// </summary>
        public static string WILL_PRODUCE = "ENTRY.WILL_PRODUCE";

        /// <summary>
        /// The key is "ENTRY.XP_USED".
        /// </summary>
        public static string XP_USED = "ENTRY.XP_USED";

        /// <summary>
        /// The key is "ENTRY.YES".
        /// </summary>
        public static string YES = "ENTRY.YES";

        /// <summary>
        /// The key is "ENTRY.YOU_MUST_JOIN_GUILD". It is separate from SHOP_JOIN_GUILD and
        /// BUTTON_JOIN_GUILD.
        /// </summary>
        public static string YOU_MUST_JOIN_GUILD = "ENTRY.YOU_MUST_JOIN_GUILD";

        /// <summary>
        /// This line is displayed on store cards when the player already owns the item and cannot purchase it again
        /// </summary>
        public static string YOU_OWN = "ENTRY.YOU_OWN";

        /// <summary>
        /// Message example: "You will get free bag in 10 mins"
        /// </summary>
        public static string FREE_BAG_PN = "ENTRY.FREE_BAG_PN";

        /// <summary>
        /// Title example: "Free Bag is Ready"
        /// </summary>
        public static string FREE_BAG_PN_TITLE = "ENTRY.FREE_BAG_PN_TITLE";

        /// <summary>
        /// Bin Campaign Notification message
        /// </summary>
        public static string PN_BIN_CAMPAIGN_ENERGY = "ENTRY.PN_BIN_CAMPAIGN_ENERGY";

        /// <summary>
        /// Bin Campaign Notification message
        /// </summary>
        public static string PN_BIN_CAMPAIGN_ENERGY_END = "ENTRY.PN_BIN_CAMPAIGN_ENERGY_END";

        /// <summary>
        /// Bin Campaign Notification title
        /// </summary>
        public static string PN_BIN_CAMPAIGN_ENERGY_END_TITLE = "ENTRY.PN_BIN_CAMPAIGN_ENERGY_END_TITLE";

        /// <summary>
        /// Bin Campaign Notification message
        /// </summary>
        public static string PN_BIN_CAMPAIGN_ENERGY_FULL = "ENTRY.PN_BIN_CAMPAIGN_ENERGY_FULL";

        /// <summary>
        /// Bin Campaign Notification title
        /// </summary>
        public static string PN_BIN_CAMPAIGN_ENERGY_FULL_TITLE = "ENTRY.PN_BIN_CAMPAIGN_ENERGY_FULL_TITLE";

        /// <summary>
        /// Bin Campaign Notification title
        /// </summary>
        public static string PN_BIN_CAMPAIGN_ENERGY_TITLE = "ENTRY.PN_BIN_CAMPAIGN_ENERGY_TITLE";

        /// <summary>
        /// Campaign Notification message
        /// </summary>
        public static string PN_CAMPAIGN_ENERGY = "ENTRY.PN_CAMPAIGN_ENERGY";

        /// <summary>
        /// Campaign Notification message
        /// </summary>
        public static string PN_CAMPAIGN_ENERGY_END = "ENTRY.PN_CAMPAIGN_ENERGY_END";

        /// <summary>
        /// Campaign Notification title
        /// </summary>
        public static string PN_CAMPAIGN_ENERGY_END_TITLE = "ENTRY.PN_CAMPAIGN_ENERGY_END_TITLE";

        /// <summary>
        /// Campaign Notification message
        /// </summary>
        public static string PN_CAMPAIGN_ENERGY_FULL = "ENTRY.PN_CAMPAIGN_ENERGY_FULL";

        /// <summary>
        /// Campaign Notification title
        /// </summary>
        public static string PN_CAMPAIGN_ENERGY_FULL_TITLE = "ENTRY.PN_CAMPAIGN_ENERGY_FULL_TITLE";

        /// <summary>
        /// campaign Notification title
        /// </summary>
        public static string PN_CAMPAIGN_ENERGY_TITLE = "ENTRY.PN_CAMPAIGN_ENERGY_TITLE";

        /// <summary>
        /// Long Running PN
        /// Message example: "We miss you...{0} Welcome back!"
        /// </summary>
        public static string PN_GONE_1_MONTH = "ENTRY.PN_GONE_1_MONTH";

        /// <summary>
        /// Long Running PN title
        /// Title example: "We miss you"
        /// </summary>
        public static string PN_GONE_1_MONTH_TITLE = "ENTRY.PN_GONE_1_MONTH_TITLE";

        /// <summary>
        /// Long Running PN
        /// Message example: "We miss you...{0} Welcome back!"
        /// </summary>
        public static string PN_GONE_1_WEEK = "ENTRY.PN_GONE_1_WEEK";

        /// <summary>
        /// Long Running PN title
        /// Title example: "We miss you"
        /// </summary>
        public static string PN_GONE_1_WEEK_TITLE = "ENTRY.PN_GONE_1_WEEK_TITLE";

        /// <summary>
        /// Long Running PN
        /// Message example: "We miss you...{0} Welcome back!"
        /// </summary>
        public static string PN_GONE_2_WEEKS = "ENTRY.PN_GONE_2_WEEKS";

        /// <summary>
        /// Long Running PN title
        /// Title example: "We miss you"
        /// </summary>
        public static string PN_GONE_2_WEEKS_TITLE = "ENTRY.PN_GONE_2_WEEKS_TITLE";

        /// <summary>
        /// Long Running PN
        /// Message example: "We miss you...{0} Welcome back!"
        /// </summary>
        public static string PN_GONE_3_DAYS = "ENTRY.PN_GONE_3_DAYS";

        /// <summary>
        /// Long Running PN title
        /// Title example: "We miss you"
        /// </summary>
        public static string PN_GONE_3_DAYS_TITLE = "ENTRY.PN_GONE_3_DAYS_TITLE";
    }
}
