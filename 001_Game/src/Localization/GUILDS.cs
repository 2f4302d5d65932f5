
/*
 * Supplies the GUILDS group of keys in the same shape as the other key classes. Each public static
 * string holds "GUILDS." followed by exactly its own field name. The class-name prefix keeps keys
 * distinct even where two classes use the same field name. The type has no methods and no instance
 * data, only one shared value per key that any code can read or replace.
 */
namespace Game.Localization
{
	public class GUILDS
	{
		/// <summary>
		/// This constructor does no work, and an instance reaches no data that the static fields
		/// don't already expose.
		/// </summary>
		public GUILDS ()
		{
		}
		/// <summary>
		/// Callers get the string, not the field name. Renaming a field without editing its literal
		/// keeps the old key text. Editing only the literal changes the key for every caller while
		/// the field name stays the same.
		/// </summary>
		public static string ADD_BUILDER = "GUILDS.ADD_BUILDER";
		public static string ADD_EXPLORER = "GUILDS.ADD_EXPLORER";
		public static string ADVANCED_SEARCH_TITLE = "GUILDS.ADVANCED_SEARCH_TITLE";
		public static string AWESOMENESS_TITLE = "GUILDS.AWESOMENESS_TITLE";
		public static string BRICK_COLOR_TITLE = "GUILDS.BRICK_COLOR_TITLE";
		/// <summary>
		/// The BUTTON_ keys carry the class prefix like the rest. So BUTTON_SHOP here yields
		/// "GUILDS.BUTTON_SHOP", while the field of the same name in PVP yields "PVP.BUTTON_SHOP",
		/// and the two never clash.
		/// </summary>
		public static string BUTTON_CHAT = "GUILDS.BUTTON_CHAT";
		public static string BUTTON_CREATE = "GUILDS.BUTTON_CREATE";
		public static string BUTTON_CREATE_GUILD = "GUILDS.BUTTON_CREATE_GUILD";
		public static string BUTTON_DEMOTE = "GUILDS.BUTTON_DEMOTE";
		public static string BUTTON_EVENTS = "GUILDS.BUTTON_EVENTS";
		public static string BUTTON_EXCHANGE = "GUILDS.BUTTON_EXCHANGE";
		public static string BUTTON_JOIN = "GUILDS.BUTTON_JOIN";
		public static string BUTTON_JOIN_GUILD = "GUILDS.BUTTON_JOIN_GUILD";
		public static string BUTTON_LEADERBOARDS = "GUILDS.BUTTON_LEADERBOARDS";
		public static string BUTTON_LEAVE_GUILD = "GUILDS.BUTTON_LEAVE_GUILD";
		public static string BUTTON_MANAGE = "GUILDS.BUTTON_MANAGE";
		public static string BUTTON_PROMOTE = "GUILDS.BUTTON_PROMOTE";
		public static string BUTTON_RAIDS = "GUILDS.BUTTON_RAIDS";
		public static string BUTTON_REMOVE = "GUILDS.BUTTON_REMOVE";
		public static string BUTTON_REQUEST = "GUILDS.BUTTON_REQUEST";
		public static string BUTTON_SEARCH = "GUILDS.BUTTON_SEARCH";
		public static string BUTTON_SHOP = "GUILDS.BUTTON_SHOP";
		public static string COUNTRY_TITLE = "GUILDS.COUNTRY_TITLE";
		public static string CREATE_TITLE = "GUILDS.CREATE_TITLE";
		public static string DAILY_RAID_TICKETS = "GUILDS.DAILY_RAID_TICKETS";
		public static string DEAD_GUILD_MESSAGE = "GUILDS.DEAD_GUILD_MESSAGE";
		public static string DECAL_TITLE = "GUILDS.DECAL_TITLE";
		public static string FILTER_NUM_MEMBERS = "GUILDS.FILTER_NUM_MEMBERS";
		public static string FILTER_POWER_LEVEL = "GUILDS.FILTER_POWER_LEVEL";
		public static string FILTER_RAID_POINTS = "GUILDS.FILTER_RAID_POINTS";
		public static string FILTER_RAID_TICKETS = "GUILDS.FILTER_RAID_TICKETS";
		public static string FILTER_RECENT_ACTIVITY = "GUILDS.FILTER_RECENT_ACTIVITY";
		public static string FILTER_SUGGESTED = "GUILDS.FILTER_SUGGESTED";
		/// <summary>
		/// The FREQ_, SRS_ and PRIVACY_ groups each set option keys beside a _TITLE key, for
		/// example FREQ_TITLE beside FREQ_DAILY, FREQ_FREQUENTLY and FREQ_OCCASIONALLY. Only the
		/// shared name prefix links the members of a group.
		/// </summary>
		public static string FREQ_DAILY = "GUILDS.FREQ_DAILY";
		public static string FREQ_FREQUENTLY = "GUILDS.FREQ_FREQUENTLY";
		public static string FREQ_OCCASIONALLY = "GUILDS.FREQ_OCCASIONALLY";
		public static string FREQ_TITLE = "GUILDS.FREQ_TITLE";
		public static string FULL_GUILD_MESSAGE = "GUILDS.FULL_GUILD_MESSAGE";
		public static string GUILD_DESC = "GUILDS.GUILD_DESC";
		public static string GUILD_POWER = "GUILDS.GUILD_POWER";
		public static string GUILDS_TITLE = "GUILDS.GUILDS_TITLE";
		public static string JOIN_FAILED_TITLE = "GUILDS.JOIN_FAILED_TITLE";
		public static string LEAVE_CURRENT_GUILD_MESSAGE = "GUILDS.LEAVE_CURRENT_GUILD_MESSAGE";
		public static string LEAVE_GUILD_MESSAGE = "GUILDS.LEAVE_GUILD_MESSAGE";
		public static string LEAVE_GUILD_TITLE = "GUILDS.LEAVE_GUILD_TITLE";
		public static string MEMBERS_TITLE = "GUILDS.MEMBERS_TITLE";
		public static string POWER_TITLE = "GUILDS.POWER_TITLE";
		public static string PRIVACY_INVITE_ONLY = "GUILDS.PRIVACY_INVITE_ONLY";
		public static string PRIVACY_PRIVATE = "GUILDS.PRIVACY_PRIVATE";
		public static string PRIVACY_PUBLIC = "GUILDS.PRIVACY_PUBLIC";
		public static string PRIVACY_TYPE_TITLE = "GUILDS.PRIVACY_TYPE_TITLE";
		public static string RAID_RANK_TITLE = "GUILDS.RAID_RANK_TITLE";
		/// <summary>
		/// The four RANK_ keys are plain strings listed alphabetically: COLEADER, LEADER, MEMBER,
		/// OFFICER. Their position here says nothing about seniority.
		/// </summary>
		public static string RANK_COLEADER = "GUILDS.RANK_COLEADER";
		public static string RANK_LEADER = "GUILDS.RANK_LEADER";
		public static string RANK_MEMBER = "GUILDS.RANK_MEMBER";
		public static string RANK_OFFICER = "GUILDS.RANK_OFFICER";
		public static string SEARCH_EMPTY = "GUILDS.SEARCH_EMPTY";
		public static string SEARCH_ID_PLACEHOLDER = "GUILDS.SEARCH_ID_PLACEHOLDER";
		public static string SEARCH_INVITE_ONLY = "GUILDS.SEARCH_INVITE_ONLY";
		public static string SEARCH_NAME_PLACEHOLDER = "GUILDS.SEARCH_NAME_PLACEHOLDER";
		public static string SEARCH_TITLE = "GUILDS.SEARCH_TITLE";
		public static string SHARED_MINIFIGS_TITLE = "GUILDS.SHARED_MINIFIGS_TITLE";
		public static string SHARING_POOL_RESET = "GUILDS.SHARING_POOL_RESET";
		public static string SRS_CASUAL = "GUILDS.SRS_CASUAL";
		public static string SRS_PRETTY_SERIOUS = "GUILDS.SRS_PRETTY_SERIOUS";
		public static string SRS_SUPER_SERIOUS = "GUILDS.SRS_SUPER_SERIOUS";
		public static string SRS_TITLE = "GUILDS.SRS_TITLE";
		public static string STICKER_TITLE = "GUILDS.STICKER_TITLE";
		public static string YOUR_RANK_TITLE = "GUILDS.YOUR_RANK_TITLE";
	}
}
