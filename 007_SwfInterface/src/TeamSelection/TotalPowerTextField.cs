/*
 * Empty SwfTextfield, used as the type of SwfTeamSelectionMenuView's TotalPowerTF field.
 */
namespace SwfInterface.TeamSelection
{
	public class TotalPowerTextField : SwfTextfield
	{
	}
}
