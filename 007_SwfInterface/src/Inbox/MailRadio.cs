/*
 * Radio group of the Read and Unread checkboxes; BottomBar holds it as Radio.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailRadio : SwfRadio
	{
		public MailCheckBox Read;
		public MailCheckBox Unread;
	}
}
