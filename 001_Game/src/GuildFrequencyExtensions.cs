/*
 * Maps the daily, frequent and occasional guild frequency values to localized labels; any other
 * value logs an error naming it and returns an empty string.
 */
using Game.Localization;
using Common;

namespace Game
{
	public static class GuildFrequencyExtensions
	{
		public static string GetLoc(this GuildFrequency rank)
		{
			switch (rank)
			{
				case GuildFrequency.Daily:
					return GUILDS.FREQ_DAILY;
				case GuildFrequency.Frequently:
					return GUILDS.FREQ_FREQUENTLY;
				case GuildFrequency.Occasionally:
					return GUILDS.FREQ_OCCASIONALLY;
				default:
					LogUtils.Error($"{nameof(GuildFrequency)} does not contain a valid localization string for this ID of {rank}");
					return string.Empty;
			}
		}
	}
}
