/*
 * MenuView subclass for TeamSelectionMenu.swf exposing a RewardButton, total and team power text
 * fields, and a RequirementsPanel.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SwfTeamSelectionMenuView : MenuView
	{
		public RewardButton Btn;

		public TotalPowerTextField TotalPowerTF;

		public TeamPowerTextField TeamPowerTF;

		public RequirementsPanel RequirementsPanel;
	}
}
