/*
 * Groups the keyboard, graphic and general pages with the UWPSettingsRadio that holds one tab
 * checkbox per page.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class UWPSettingsModule : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.KeyboardModule Keyboard;

		public SwfInterface.Settings.GraphicModule Graphic;

		public SwfInterface.Settings.GeneralModule General;

		public SwfInterface.Settings.UWPSettingsRadio UWPSettingsRadio;
	}
}
