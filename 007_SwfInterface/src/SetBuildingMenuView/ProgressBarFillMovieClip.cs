/*
 * Declares an empty serializable movie-clip type, held as BarFill by ProgressBarMovieClip.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ProgressBarFillMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
