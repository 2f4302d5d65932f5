/*
 * Declares an empty serializable text-field type, used by DoneButton as its TF label.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class AddMFBtnTextField : SwfInterface.SwfTextfield
	{
	}
}
