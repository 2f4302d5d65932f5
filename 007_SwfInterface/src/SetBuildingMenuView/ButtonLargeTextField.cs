/*
 * Declares an empty serializable text-field type, used for the BuildNextButton and QuestButton
 * labels.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class ButtonLargeTextField : SwfInterface.SwfTextfield
	{
	}
}
