/*
 * Maps the public, invite-only and private guild privacy settings to localized labels; any other
 * value logs an error naming it and returns an empty string.
 */
using Game.Localization;
using Common;

namespace Game
{
	public static class GuildPrivacyExtensions
	{
		public static string GetLoc(this GuildPrivacy privacy)
		{
			switch (privacy)
			{
				case GuildPrivacy.Public:
					return GUILDS.PRIVACY_PUBLIC;
				case GuildPrivacy.InviteOnly:
					return GUILDS.PRIVACY_INVITE_ONLY;
				case GuildPrivacy.Private:
					return GUILDS.PRIVACY_PRIVATE;
				default:
					LogUtils.Error($"{nameof(GuildPrivacy)} does not contain a valid localization string for this ID of {privacy}");
					return string.Empty;
			}
		}
	}
}
