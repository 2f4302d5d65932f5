/*
 * SwfScrollableList in the Shop namespace for ShopMenu.swf, a separate type from
 * TeamSelection.ItemList.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class ItemList : SwfScrollableList
	{
	}
}
