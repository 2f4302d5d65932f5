/*
 * Defines a list item clip tagged with SettingsMenu.swf that holds a category text field and a
 * KeyContainer.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class KeyboardListItem : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.CategoryListItemTextField CategoryTF;

		public SwfInterface.Settings.KeyContainer KeyContainer;
	}
}
