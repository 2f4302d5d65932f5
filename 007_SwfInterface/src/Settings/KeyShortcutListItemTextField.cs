/*
 * Declares an empty serializable text-field type, used as KeyTF by KeyContainer.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class KeyShortcutListItemTextField : global::SwfInterface.SwfTextfield
	{
	}
}
