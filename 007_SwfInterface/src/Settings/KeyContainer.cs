/*
 * Defines a movie clip tagged with SettingsMenu.swf that pairs a location text field with a key
 * shortcut text field.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class KeyContainer : global::SwfInterface.SwfMovieClip
	{
		public global::SwfInterface.Settings.LocationListItemTextField LocationTF;

		public global::SwfInterface.Settings.KeyShortcutListItemTextField KeyTF;
	}
}
