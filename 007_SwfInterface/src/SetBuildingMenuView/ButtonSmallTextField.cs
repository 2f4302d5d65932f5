/*
 * Declares an empty serializable text-field type, used as the NextStepBtnTF label of
 * BuildNextButton.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ButtonSmallTextField : SwfInterface.SwfTextfield
	{
	}
}
