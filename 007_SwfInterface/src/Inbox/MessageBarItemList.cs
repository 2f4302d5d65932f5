using System;
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.Inbox
{
	/// Scrollable Container For MessageBarItems
	/// Main List Within The View
	/// Set Type To Container; Should Suppore Item Counts, Selection, Pressed States etc
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageBarItemList : SwfScrollableList
	{
	}
}
