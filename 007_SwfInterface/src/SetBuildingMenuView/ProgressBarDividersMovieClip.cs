/*
 * Declares an empty serializable movie-clip type, held as BarDividers by ProgressBarMovieClip.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ProgressBarDividersMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
