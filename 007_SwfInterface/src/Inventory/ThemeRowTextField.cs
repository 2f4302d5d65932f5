/*
 * Text field from InventoryMenu.swf that ThemeRowTitle exposes as its TF.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class ThemeRowTextField : SwfTextfield
	{
	}
}
