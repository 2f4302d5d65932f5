/*
 * Defines a checkbox whose On and Off states are held in two separate typed button fields.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class BottomBarCheckBox : UserInterface.SwfCheckBox
	{
		public SwfInterface.Settings.OnStateButton On;

		public SwfInterface.Settings.GenericButton Off;
	}
}
