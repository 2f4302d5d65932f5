/*
 * Declares an empty serializable text-field type, held as SetProgressTF by the set-building bottom
 * container.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class SetProgressTextField : SwfInterface.SwfTextfield
	{
	}
}
