/*
 * Defines the keyboard settings page, holding a UWPslider control and an InfoList scrollable list.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class KeyboardModule : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.UWPslider UWPSlider;

		public SwfInterface.Settings.InfoList InfoList;
	}
}
