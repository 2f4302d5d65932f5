/*
 * Maps the casual, pretty serious and super serious guild seriousness levels to localized labels;
 * any other value logs an error naming it and returns an empty string.
 */
using Game.Localization;
using Common;

namespace Game
{
	public static class GuildSeriousnessExtensions 
	{
		public static string GetLoc(this GuildSeriousness rank)
		{
			switch (rank)
			{
				case GuildSeriousness.Casual:
					return GUILDS.SRS_CASUAL;
				case GuildSeriousness.PrettySerious:
					return GUILDS.SRS_PRETTY_SERIOUS;
				case GuildSeriousness.SuperSerious:
					return GUILDS.SRS_SUPER_SERIOUS;
				default:
					LogUtils.Error($"{nameof(GuildSeriousness)} does not contain a valid localization string for this ID of {rank}");
					return string.Empty;
			}
		}
	}
}
