/*
 * Defines a radio group of three GraphicsCheckBox options, named Low, Medium and High.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GraphicsSettingsRadio : UserInterface.SwfRadio
	{
		public SwfInterface.Settings.GraphicsCheckBox Low;

		public SwfInterface.Settings.GraphicsCheckBox Medium;

		public SwfInterface.Settings.GraphicsCheckBox High;
	}
}
