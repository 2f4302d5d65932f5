/*
 * SwfScrollableList in the TeamSelection namespace, separate from Shop.ItemList, held as
 * ItemSelector's List.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class ItemList : SwfScrollableList
	{
	}
}
