using System;
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.Inbox
{
	/// Main List Within The View
	/// Set Type To Container; Should Suppore Item Counts, Selection, Pressed States etc
	public class MailList : SwfScrollableList
	{
	}
}
