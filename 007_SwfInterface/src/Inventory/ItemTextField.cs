/*
 * Text field from InventoryMenu.swf that ItemSingle exposes as its TF.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class ItemTextField : SwfTextfield
	{
	}
}
