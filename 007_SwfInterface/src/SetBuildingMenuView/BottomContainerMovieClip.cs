/*
 * Groups the set-building menu's lower panel as typed public fields: a build button, a progress
 * bar, two text fields, a recipe container, and background and bounds clips. Each field's type is
 * a subclass declared in this namespace.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class BottomContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetBuildingMenuView.BuildNextButton BuildNextBtn;

		public SwfInterface.SetBuildingMenuView.ProgressBarMovieClip ProgressBar;

		public SwfInterface.SetBuildingMenuView.SetProgressTextField SetProgressTF;

		public SwfInterface.SetBuildingMenuView.RecipeContainerMovieClip Recipe;

		public SwfInterface.SetBuildingMenuView.SubtitleSegmentTextField NextSegmentTF;

		public SwfInterface.SetBuildingMenuView.BottomContainerBGMovieClip BG;

		public SwfInterface.SetBuildingMenuView.BottomContainerBoundsMovieClip Bounds;
	}
}
