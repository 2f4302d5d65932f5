/*
 * Declares an empty serializable movie-clip type, held as Fill by the progress bar container.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class ThresholdBarFillMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
