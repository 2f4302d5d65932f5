/*
 * Inventory movie clip exposing a CategoryHeader as its Header field.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class ItemContainer : SwfMovieClip
	{
		public CategoryHeader Header;
	}
}
