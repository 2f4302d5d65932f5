/*
 * Declares an empty serializable text-field type, used as LocationTF by KeyContainer.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class LocationListItemTextField : global::SwfInterface.SwfTextfield
	{
	}
}
