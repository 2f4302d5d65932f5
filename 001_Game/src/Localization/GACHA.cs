
/*
 * Gives each GACHA key a name, and its value is the text "GACHA." followed by the field's own
 * name, so GACHA.STORE_PVP holds "GACHA.STORE_PVP". Every field is static and is set once when the
 * type is first used. No field reads another, so the order of the declarations changes nothing.
 */
namespace Game.Localization
{
	public class GACHA
	{
		/// <summary>
		/// The empty public constructor allows instances to be created, but an instance holds
		/// nothing because every key is static.
		/// </summary>
		public GACHA ()
		{
		}
		/// <summary>
		/// The fields are public static and neither readonly nor const. Any code may overwrite a
		/// key at runtime, and each reader gets the value the field holds at that moment, not a
		/// copy fixed at compile time.
		/// </summary>
		public static string BLINDBAG_BUILDERS = "GACHA.BLINDBAG_BUILDERS";
		public static string BLINDBAG_BUILDERS_DESC = "GACHA.BLINDBAG_BUILDERS_DESC";
		public static string BLINDBAG_EXPLORERS = "GACHA.BLINDBAG_EXPLORERS";
		public static string BLINDBAG_EXPLORERS_DESC = "GACHA.BLINDBAG_EXPLORERS_DESC";
		/// <summary>
		/// Several names come in pairs: a base key and the same name with _DESC appended. For
		/// example, BLINDBAG_FREE gives "GACHA.BLINDBAG_FREE" and BLINDBAG_FREE_DESC gives
		/// "GACHA.BLINDBAG_FREE_DESC". When you add or rename one half of a pair, keep the other
		/// half in step.
		/// </summary>
		public static string BLINDBAG_FREE = "GACHA.BLINDBAG_FREE";
		public static string BLINDBAG_FREE_DESC = "GACHA.BLINDBAG_FREE_DESC";
		public static string BLINDBAG_MULTIPLE_REWARDS = "GACHA.BLINDBAG_MULTIPLE_REWARDS";
		public static string BLINDBAG_ODDS_DROP_CHANCE = "GACHA.BLINDBAG_ODDS_DROP_CHANCE";
		public static string BLINDBAG_ODDS_SUBTITLE = "GACHA.BLINDBAG_ODDS_SUBTITLE";
		public static string BLINDBAG_ODDS_TITLE = "GACHA.BLINDBAG_ODDS_TITLE";
		public static string BLINDBAG_PREMIUM = "GACHA.BLINDBAG_PREMIUM";
		public static string BLINDBAG_PREMIUM_DESC = "GACHA.BLINDBAG_PREMIUM_DESC";
		public static string BLINDBAG_REWARDS_COL005_ZOMBIE = "GACHA.BLINDBAG_REWARDS_COL005_ZOMBIE";
		public static string BLINDBAG_REWARDS_COL005_ZOMBIE_DESC = "GACHA.BLINDBAG_REWARDS_COL005_ZOMBIE_DESC";
		public static string BLINDBAG_REWARDS_COL005_ZOMBIE_XL = "GACHA.BLINDBAG_REWARDS_COL005_ZOMBIE_XL";
		public static string BLINDBAG_REWARDS_COL005_ZOMBIE_XL_DESC = "GACHA.BLINDBAG_REWARDS_COL005_ZOMBIE_XL_DESC";
		public static string BLINDBAG_REWARDS_MFCHEF005_CHEF = "GACHA.BLINDBAG_REWARDS_MFCHEF005_CHEF";
		public static string BLINDBAG_REWARDS_MFCHEF005_CHEF_DESC = "GACHA.BLINDBAG_REWARDS_MFCHEF005_CHEF_DESC";
		public static string BLINDBAG_REWARDS_MFCHEF005_CHEF_XL = "GACHA.BLINDBAG_REWARDS_MFCHEF005_CHEF_XL";
		public static string BLINDBAG_REWARDS_MFCHEF005_CHEF_XL_DESC = "GACHA.BLINDBAG_REWARDS_MFCHEF005_CHEF_XL_DESC";
		public static string BLINDBAG_SINGLE_REWARD = "GACHA.BLINDBAG_SINGLE_REWARD";
		public static string BLINDBAG_TUTORIAL = "GACHA.BLINDBAG_TUTORIAL";
		public static string BUTTON_FREE = "GACHA.BUTTON_FREE";
		public static string CATEGORY_COINS = "GACHA.CATEGORY_COINS";
		public static string CATEGORY_DETAIL_COINS = "GACHA.CATEGORY_DETAIL_COINS";
		public static string CATEGORY_DETAIL_GEAR = "GACHA.CATEGORY_DETAIL_GEAR";
		public static string CATEGORY_DETAIL_TILES = "GACHA.CATEGORY_DETAIL_TILES";
		public static string CATEGORY_GEAR = "GACHA.CATEGORY_GEAR";
		public static string CATEGORY_MINIFIG_TILES = "GACHA.CATEGORY_MINIFIG_TILES";
		public static string CATEGORY_TILES = "GACHA.CATEGORY_TILES";
		public static string STORE_COMMON = "GACHA.STORE_COMMON";
		public static string STORE_GACHA = "GACHA.STORE_GACHA";
		public static string STORE_GEMS = "GACHA.STORE_GEMS";
		public static string STORE_GENERIC = "GACHA.STORE_GENERIC";
		public static string STORE_GUILD = "GACHA.STORE_GUILD";
		public static string STORE_PVP = "GACHA.STORE_PVP";
	}
}
