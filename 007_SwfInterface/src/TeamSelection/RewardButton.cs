/*
 * SwfButtonSimple exposing one MessageButtonTextField as TF, held as SwfTeamSelectionMenuView's
 * Btn.
 */
namespace SwfInterface.TeamSelection
{
	public class RewardButton : SwfButtonSimple
	{
		public MessageButtonTextField TF;
	}
}
