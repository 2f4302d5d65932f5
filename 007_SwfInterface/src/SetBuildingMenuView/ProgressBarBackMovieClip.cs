/*
 * Declares an empty serializable movie-clip type, held as BarBack by ProgressBarMovieClip.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ProgressBarBackMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
