/*
 * Text field from Inbox.swf that ListItem exposes as its TitleTF field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailTitleTextField : SwfTextfield
	{
	}
}
