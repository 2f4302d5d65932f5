/*
 * Maps the leader, co-leader, officer and member guild ranks to localized labels; any other value
 * logs an error naming it and returns an empty string.
 */
using Game.Localization;
using Common;

namespace Game
{
	public static class GuildRankExtensions
	{
		public static string GetLoc(this GuildRank rank)
		{
			switch (rank)
			{
				case GuildRank.Leader:
					return GUILDS.RANK_LEADER;
				case GuildRank.Coleader:
					return GUILDS.RANK_COLEADER;
				case GuildRank.Officer:
					return GUILDS.RANK_OFFICER;
				case GuildRank.Member:
					return GUILDS.RANK_MEMBER;
				default:
					LogUtils.Error($"{nameof(GuildRank)} does not contain a valid localization string for this ID of {rank}");
					return string.Empty;
			}
		}
	}
}
