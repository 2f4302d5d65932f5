
/*
 * Names the PVP keys. Each is a public static string whose value is "PVP." followed by the field
 * name, so PVP.RANK_TITLE holds "PVP.RANK_TITLE". The type holds only these shared values and has
 * no behaviour of its own.
 */
namespace Game.Localization
{
	public class PVP
	{
		public PVP ()
		{
		}
		/// <summary>
		/// As in the other key classes, each field is a mutable static, so an assignment anywhere
		/// changes what every later reader gets.
		/// </summary>
		public static string ARENA_SUBTITLE = "PVP.ARENA_SUBTITLE";
		public static string ARENA_TITLE = "PVP.ARENA_TITLE";
		public static string BATTLE_AGAIN = "PVP.BATTLE_AGAIN";
		public static string BUTTON_SHOP = "PVP.BUTTON_SHOP";
		public static string DAILY_BATTLES_LEFT = "PVP.DAILY_BATTLES_LEFT";
		public static string FAILED_TO_LOCK_OPPONENT_GENERIC = "PVP.FAILED_TO_LOCK_OPPONENT_GENERIC";
		public static string FINDING_OPPONENT_DESC = "PVP.FINDING_OPPONENT_DESC";
		public static string FINDING_OPPONENT_TITLE = "PVP.FINDING_OPPONENT_TITLE";
		public static string LEADERBOARD_SUBTITLE = "PVP.LEADERBOARD_SUBTITLE";
		public static string LEADERBOARD_TITLE = "PVP.LEADERBOARD_TITLE";
		public static string OPP_REFRESH = "PVP.OPP_REFRESH";
		public static string OPPONENT_ALREADY_LOCKED = "PVP.OPPONENT_ALREADY_LOCKED";
		public static string RANK_TITLE = "PVP.RANK_TITLE";
		public static string REWARDS_INFO = "PVP.REWARDS_INFO";
		public static string SELECT_OPPONENT_FAILURE_TITLE = "PVP.SELECT_OPPONENT_FAILURE_TITLE";
		public static string TIER_FIRST = "PVP.TIER_FIRST";
		public static string TIER_REWARDS_TITLE = "PVP.TIER_REWARDS_TITLE";
		public static string TIER_SECOND = "PVP.TIER_SECOND";
		public static string TIER_THIRD = "PVP.TIER_THIRD";
		/// <summary>
		/// The TIER_TITLE_ fields cover four metals at three levels each, twelve keys in all. They
		/// are sorted alphabetically, so SILVER comes after PLATINUM, and this order carries no
		/// ranking.
		/// </summary>
		public static string TIER_TITLE_BRONZE_1 = "PVP.TIER_TITLE_BRONZE_1";
		public static string TIER_TITLE_BRONZE_2 = "PVP.TIER_TITLE_BRONZE_2";
		public static string TIER_TITLE_BRONZE_3 = "PVP.TIER_TITLE_BRONZE_3";
		public static string TIER_TITLE_GOLD_1 = "PVP.TIER_TITLE_GOLD_1";
		public static string TIER_TITLE_GOLD_2 = "PVP.TIER_TITLE_GOLD_2";
		public static string TIER_TITLE_GOLD_3 = "PVP.TIER_TITLE_GOLD_3";
		public static string TIER_TITLE_PLATINUM_1 = "PVP.TIER_TITLE_PLATINUM_1";
		public static string TIER_TITLE_PLATINUM_2 = "PVP.TIER_TITLE_PLATINUM_2";
		public static string TIER_TITLE_PLATINUM_3 = "PVP.TIER_TITLE_PLATINUM_3";
		public static string TIER_TITLE_SILVER_1 = "PVP.TIER_TITLE_SILVER_1";
		public static string TIER_TITLE_SILVER_2 = "PVP.TIER_TITLE_SILVER_2";
		public static string TIER_TITLE_SILVER_3 = "PVP.TIER_TITLE_SILVER_3";
		/// <summary>
		/// TIER_TOP_NUMBER and TIER_FIRST, TIER_SECOND and TIER_THIRD are fixed strings like the
		/// rest. Any number shown with them isn't stored in this class.
		/// </summary>
		public static string TIER_TOP_NUMBER = "PVP.TIER_TOP_NUMBER";
		public static string YOUR_TIER = "PVP.YOUR_TIER";
	}
}
