/*
 * Maps each of the five guild filter types, such as number of members or recent activity, to its
 * localized label. Any other value logs an error naming the value and returns an empty string
 * instead.
 */
using Game.Localization;
using Common;

namespace Game
{
	public static class GuildFilterTypeExtensions
	{
		public static string GetLoc(this GuildFilterType filter)
		{
			switch (filter)
			{
				case GuildFilterType.NumMembers:
					return GUILDS.FILTER_NUM_MEMBERS;
				case GuildFilterType.Power:
					return GUILDS.FILTER_POWER_LEVEL;
				case GuildFilterType.RaidPoints:
					return GUILDS.FILTER_RAID_POINTS;
				case GuildFilterType.RecentActivity:
					return GUILDS.FILTER_RECENT_ACTIVITY;
				case GuildFilterType.Suggested:
					return GUILDS.FILTER_SUGGESTED;
				default:
					LogUtils.Error($"{nameof(GuildFilterType)} does not contain a valid localization string for this ID of {filter}");
					return string.Empty;
			}
		}
	}
}
