/*
 * Declares an empty serializable nine-slice type tagged with the SettingsMenu.swf asset path.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class ButtonOnNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
