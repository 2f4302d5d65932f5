/*
 * Declares an empty serializable text-field type, used as CategoryTF by KeyboardListItem.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class CategoryListItemTextField : global::SwfInterface.SwfTextfield
	{
	}
}
