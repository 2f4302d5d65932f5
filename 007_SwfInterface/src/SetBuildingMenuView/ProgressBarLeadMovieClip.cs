/*
 * Declares an empty serializable movie-clip type, held as BarLead by ProgressBarMovieClip.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ProgressBarLeadMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
