/*
 * Declares an empty serializable text-field type, held as NextSegmentTF by the set-building bottom
 * container.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class SubtitleSegmentTextField : SwfInterface.SwfTextfield
	{
	}
}
