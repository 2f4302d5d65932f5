/*
 * Declares an empty serializable movie-clip type, held as Graphic by UWPSettingsModule.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GraphicModule : global::SwfInterface.SwfMovieClip
	{
	}
}
