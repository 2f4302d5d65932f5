/*
 * Single inventory item clip pairing a placeholder with an item text field.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class ItemSingle : SwfMovieClip
	{
		public Placeholder Placeholder;
		public ItemTextField TF;
	}
}
