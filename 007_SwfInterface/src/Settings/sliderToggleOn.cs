/*
 * Declares an empty serializable movie-clip type, held as On by sliderButton.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class sliderToggleOn : global::SwfInterface.SwfMovieClip
	{
	}
}
