
/*
 * Holds the ITEMS keys. Each is a public static string equal to "ITEMS." plus the field name, and
 * every name sits beside a matching _DESC key. There are no methods and no instance state, only
 * named string values shared by all readers.
 */
namespace Game.Localization
{
	public class ITEMS
	{
		/// <summary>
		/// The empty constructor does nothing, and all keys are read through the type, not an
		/// instance.
		/// </summary>
		public ITEMS ()
		{
		}
		/// <summary>
		/// ABILITY_TIER and XP_TIER each run from 1 to 5, and each entry has a _DESC twin, which
		/// gives 20 fields in all. The tier number exists only in the name and the literal; for
		/// example, XP_TIER3 is "ITEMS.XP_TIER3". Nothing here builds a key from a tier number, so
		/// adding a sixth tier means writing both fields by hand.
		/// </summary>
		public static string ABILITY_TIER1 = "ITEMS.ABILITY_TIER1";
		public static string ABILITY_TIER1_DESC = "ITEMS.ABILITY_TIER1_DESC";
		public static string ABILITY_TIER2 = "ITEMS.ABILITY_TIER2";
		public static string ABILITY_TIER2_DESC = "ITEMS.ABILITY_TIER2_DESC";
		public static string ABILITY_TIER3 = "ITEMS.ABILITY_TIER3";
		public static string ABILITY_TIER3_DESC = "ITEMS.ABILITY_TIER3_DESC";
		public static string ABILITY_TIER4 = "ITEMS.ABILITY_TIER4";
		public static string ABILITY_TIER4_DESC = "ITEMS.ABILITY_TIER4_DESC";
		public static string ABILITY_TIER5 = "ITEMS.ABILITY_TIER5";
		public static string ABILITY_TIER5_DESC = "ITEMS.ABILITY_TIER5_DESC";
		public static string BRICK_SEPARATOR = "ITEMS.BRICK_SEPARATOR";
		public static string BRICK_SEPARATOR_DESC = "ITEMS.BRICK_SEPARATOR_DESC";
		public static string ENERGY = "ITEMS.ENERGY";
		public static string ENERGY_DESC = "ITEMS.ENERGY_DESC";
		public static string ENERGY_MASHUP = "ITEMS.ENERGY_MASHUP";
		public static string ENERGY_MASHUP_DESC = "ITEMS.ENERGY_MASHUP_DESC";
		public static string GUILD_CURRENCY = "ITEMS.GUILD_CURRENCY";
		public static string GUILD_CURRENCY_DESC = "ITEMS.GUILD_CURRENCY_DESC";
		public static string HARD_CURRENCY = "ITEMS.HARD_CURRENCY";
		public static string HARD_CURRENCY_DESC = "ITEMS.HARD_CURRENCY_DESC";
		public static string MASHUP_CURRENCY = "ITEMS.MASHUP_CURRENCY";
		public static string MASHUP_CURRENCY_DESC = "ITEMS.MASHUP_CURRENCY_DESC";
		public static string MINIFIG_XP = "ITEMS.MINIFIG_XP";
		public static string MINIFIG_XP_DESC = "ITEMS.MINIFIG_XP_DESC";
		public static string PROFILE_XP = "ITEMS.PROFILE_XP";
		public static string PROFILE_XP_DESC = "ITEMS.PROFILE_XP_DESC";
		public static string PVP_CURRENCY = "ITEMS.PVP_CURRENCY";
		public static string PVP_CURRENCY_DESC = "ITEMS.PVP_CURRENCY_DESC";
		/// <summary>
		/// Five _CURRENCY names appear (GUILD, HARD, MASHUP, PVP and SOFT), each with its own _DESC
		/// key, all in alphabetical order.
		/// </summary>
		public static string SOFT_CURRENCY = "ITEMS.SOFT_CURRENCY";
		public static string SOFT_CURRENCY_DESC = "ITEMS.SOFT_CURRENCY_DESC";
		public static string XP_TIER1 = "ITEMS.XP_TIER1";
		public static string XP_TIER1_DESC = "ITEMS.XP_TIER1_DESC";
		public static string XP_TIER2 = "ITEMS.XP_TIER2";
		public static string XP_TIER2_DESC = "ITEMS.XP_TIER2_DESC";
		public static string XP_TIER3 = "ITEMS.XP_TIER3";
		public static string XP_TIER3_DESC = "ITEMS.XP_TIER3_DESC";
		public static string XP_TIER4 = "ITEMS.XP_TIER4";
		public static string XP_TIER4_DESC = "ITEMS.XP_TIER4_DESC";
		public static string XP_TIER5 = "ITEMS.XP_TIER5";
		public static string XP_TIER5_DESC = "ITEMS.XP_TIER5_DESC";
	}
}
