/*
 * Defines a tab checkbox with the same On and Off field types as BottomBarCheckBox.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SettingsTabCheckBox : UserInterface.SwfCheckBox
	{
		public SwfInterface.Settings.OnStateButton On;

		public SwfInterface.Settings.GenericButton Off;
	}
}
