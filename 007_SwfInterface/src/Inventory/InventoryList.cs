using System;
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.Inventory
{
	/// Main Scrollable List
	/// Type Should Be Container Or List
	public class InventoryList : SwfScrollableList
	{
	}
}
