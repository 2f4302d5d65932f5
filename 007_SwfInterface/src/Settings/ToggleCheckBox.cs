/*
 * Defines a checkbox whose Off and On states are separate movie clips, each holding a text field.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ToggleCheckBox : UserInterface.SwfCheckBox
	{
		public SwfInterface.Settings.ToggleOff Off;

		public SwfInterface.Settings.ToggleOn On;
	}
}
