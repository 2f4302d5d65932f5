/*
 * Text field from Inbox.swf that ListItem exposes as its DescTF field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailDescTextField : SwfTextfield
	{
	}
}
