/*
 * Declares an empty serializable nine-slice type, held as BG by the settings menu view.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ListBackerNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
