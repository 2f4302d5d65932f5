/*
 * SwfButtonSimple exposing a SeeAllBtnTextField as TF, held as SetAbilityDescription's InfoBtn.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SearchButton : SwfButtonSimple
	{
		public SeeAllBtnTextField TF;
	}
}
