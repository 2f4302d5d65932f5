/*
 * Inbox menu view; declares one element, the scrollable mail list List.
 */
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.Inbox
{
    [SwfAsset("Flash/Inbox.swf")]
    public class SwfInboxMenuView : MenuView
    {
		public MailList List;
    }
}
