/*
 * Text field from InventoryMenu.swf that CategoryHeader exposes as its TF.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class CategoryTextField : SwfTextfield
	{
	}
}
