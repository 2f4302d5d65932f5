/*
 * Empty SwfTextfield, used as the type of RequirementsPanel's TF field.
 */
namespace SwfInterface.TeamSelection
{
	public class RequirementsPanelTextField : SwfTextfield
	{
	}
}
