/*
 * Defines a simple button that exposes its slider parts as nine-slice fields. These are an on
 * handle and an off handle, three fill-type slices and a backer.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SoundBarButton : global::SwfInterface.SwfButtonSimple
	{
		public global::SwfInterface.Settings.ButtonOffSmallPressedNineSlice HandleOn;

		public global::SwfInterface.Settings.ButtonOffSmallNineSlice HandleOff;

		/// <summary>
		/// The bounds, fill and fillbar fields all share the fill nine-slice type and differ only
		/// by name.
		/// </summary>
		public global::SwfInterface.Settings.SliderBarFillNineSlice bounds;

		public global::SwfInterface.Settings.SliderBarFillNineSlice fill;

		public global::SwfInterface.Settings.SliderBarFillNineSlice fillbar;

		public global::SwfInterface.Settings.SliderBarBackerNineSlice bg;
	}
}
