/*
 * Defines a slider clip holding a grab clip and two sliderButton fields named downBtn and upBtn.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class UWPslider : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.sliderGrab slidergrab;

		public SwfInterface.Settings.sliderButton downBtn;

		public SwfInterface.Settings.sliderButton upBtn;
	}
}
