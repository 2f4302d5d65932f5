/*
 * Declares an empty serializable SwfScrollableList subclass, held as InfoList by KeyboardModule.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class InfoList : SwfInterface.SwfScrollableList
	{
	}
}
