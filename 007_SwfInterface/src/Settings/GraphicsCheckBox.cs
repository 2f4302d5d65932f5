/*
 * Declares an empty serializable SwfCheckBox subclass, used for each option of the graphics radio.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GraphicsCheckBox : UserInterface.SwfCheckBox
	{
	}
}
