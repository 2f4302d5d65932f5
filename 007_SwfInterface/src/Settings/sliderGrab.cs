/*
 * Declares an empty serializable movie-clip type, held as slidergrab by UWPslider.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class sliderGrab : global::SwfInterface.SwfMovieClip
	{
	}
}
