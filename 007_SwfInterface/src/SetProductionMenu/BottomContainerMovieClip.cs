/*
 * Holds the production menu's lower panel as typed public fields. These cover a minifig list
 * container, a vertical cutoff clip, the assign progress container, two text fields, the done and
 * add-minifig buttons, and background and frame clips.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class BottomContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetProductionMenu.AddMinifigsContainerMovieClip AddMinifigsContainer;

		public SwfInterface.SetProductionMenu.ListCutoffMovieClip ListVerticalCutoff;

		public SwfInterface.SetProductionMenu.ProgressBarContainerMovieClip AssignProgressContainer;

		public SwfInterface.SetProductionMenu.MFContributionsTextField ContributionsText;

		/// <summary>
		/// ThresholdText reuses the contributions text-field type instead of declaring its own.
		/// </summary>
		public SwfInterface.SetProductionMenu.MFContributionsTextField ThresholdText;

		public SwfInterface.SetProductionMenu.DoneButton BtnDone;

		public SwfInterface.SetProductionMenu.AddMFButton BtnAddMinifig;

		public SwfInterface.SetProductionMenu.BottomContainerBGMovieClip BG;

		public SwfInterface.SetProductionMenu.BottomContainerFrameMovieClip Bounds;
	}
}
