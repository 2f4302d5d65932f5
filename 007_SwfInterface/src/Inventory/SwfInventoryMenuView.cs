/*
 * Inventory menu view declaring a scrollable InventoryList and a TitleBar header.
 */
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.Inventory
{
    [SwfAsset("Flash/InventoryMenu.swf")]
    public class SwfInventoryMenuView : MenuView
    {
		public InventoryList List;
		public TitleBar Title;
    }
}
