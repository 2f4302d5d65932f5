/*
 * Declares an empty serializable movie-clip type tagged with the SettingsMenu.swf asset path.
 */
namespace SwfInterface.Settings
{
	[UserInterface.SwfAsset("Flash/SettingsMenu.swf")]
	[global::System.Serializable]
	public class ButtonDisabledContainer : global::SwfInterface.SwfMovieClip
	{
	}
}
