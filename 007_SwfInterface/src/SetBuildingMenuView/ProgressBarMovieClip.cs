/*
 * Builds the set-building progress bar from four typed layer clips: lead, fill, dividers and back.
 * Each of these layers is an empty movie-clip subclass declared in this namespace.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ProgressBarMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetBuildingMenuView.ProgressBarLeadMovieClip BarLead;

		public SwfInterface.SetBuildingMenuView.ProgressBarFillMovieClip BarFill;

		public SwfInterface.SetBuildingMenuView.ProgressBarDividersMovieClip BarDividers;

		public SwfInterface.SetBuildingMenuView.ProgressBarBackMovieClip BarBack;
	}
}
