/*
 * Movie clip from InventoryMenu.swf that CategoryHeader exposes as its Arrow.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class Arrow : SwfMovieClip
	{
	}
}
