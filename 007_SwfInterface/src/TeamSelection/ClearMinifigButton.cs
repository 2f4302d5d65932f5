/*
 * Memberless SwfButtonSimple, used by both SelectedMinifigView and SetSelectionBar.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class ClearMinifigButton : SwfButtonSimple
	{
	}
}
