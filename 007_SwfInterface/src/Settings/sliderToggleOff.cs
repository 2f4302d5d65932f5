/*
 * Declares an empty serializable movie-clip type, held as Off by sliderButton.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class sliderToggleOff : global::SwfInterface.SwfMovieClip
	{
	}
}
