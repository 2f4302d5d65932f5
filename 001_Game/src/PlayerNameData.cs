/*
 * Holds a player name as three localization ids and joins their localized text, separated by
 * spaces.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PlayerNameData
	{
		[JsonProperty("prefix")]
		public string PrefixId { get; set; } = string.Empty;

		[JsonProperty("root")]
		public string RootId { get; set; } = string.Empty;

		[JsonProperty("suffix")]
		public string SuffixId { get; set; } = string.Empty;

		public string GetFormattedName()
		{
			// Default is to format the name as prefix root suffix
			var localization = Ixtarex.Engine.GameApplication.Instance?.World?.GetLocalization();
			var prefixPart = localization?.FormatString(PrefixId) ?? string.Empty;
			var rootPart = localization?.FormatString(RootId) ?? string.Empty;
			var suffixPart = localization?.FormatString(SuffixId) ?? string.Empty;

			// Both spaces are always added. A part that comes back empty still leaves its space,
			// so with no localization the result is two spaces.
			string fullName = prefixPart + " " + rootPart + " " + suffixPart;
			return fullName;
		}
	}
}
