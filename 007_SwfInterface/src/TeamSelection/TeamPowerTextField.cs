/*
 * Empty SwfTextfield, used as the type of SwfTeamSelectionMenuView's TeamPowerTF field.
 */
namespace SwfInterface.TeamSelection
{
	public class TeamPowerTextField : SwfTextfield
	{
	}
}
