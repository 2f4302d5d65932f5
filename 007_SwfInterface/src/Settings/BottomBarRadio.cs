/*
 * Defines a radio group holding two BottomBarCheckBox options, named GLConnect and Settings.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class BottomBarRadio : UserInterface.SwfRadio
	{
		public SwfInterface.Settings.BottomBarCheckBox GLConnect;

		public SwfInterface.Settings.BottomBarCheckBox Settings;
	}
}
