/*
 * Groups the production progress bar as four typed public fields: a threshold container, a stat
 * icon container, a fill clip and a backer clip. Each field holds a movie-clip subclass from this
 * namespace.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class ProgressBarContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetProductionMenu.ThresholdContainerMovieClip mThresholdContainer;

		public SwfInterface.SetProductionMenu.StatIconContainerMovieClip StatIconContainer;

		public SwfInterface.SetProductionMenu.ThresholdBarFillMovieClip Fill;

		public SwfInterface.SetProductionMenu.ThresholdBackerMovieClip Backer;
	}
}
