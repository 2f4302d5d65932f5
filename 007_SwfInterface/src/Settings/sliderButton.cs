/*
 * Defines a simple button that holds separate On and Off toggle clips as fields.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class sliderButton : global::SwfInterface.SwfButtonSimple
	{
		public SwfInterface.Settings.sliderToggleOn On;

		public SwfInterface.Settings.sliderToggleOff Off;
	}
}
