/*
 * Movie clip used as the Placeholder in CategoryHeader, ItemSingle and ThemeRowTitle.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class Placeholder : SwfMovieClip
	{
	}
}
