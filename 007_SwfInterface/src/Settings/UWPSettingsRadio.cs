/*
 * Defines a radio group of three SettingsTabCheckBox tabs, named General, Graphic and Keyboard.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class UWPSettingsRadio : UserInterface.SwfRadio
	{
		public SwfInterface.Settings.SettingsTabCheckBox General;

		public SwfInterface.Settings.SettingsTabCheckBox Graphic;

		public SwfInterface.Settings.SettingsTabCheckBox Keyboard;
	}
}
