/*
 * Text field from Inbox.swf adding no members beyond SwfTextfield.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageBarBodyTextField : SwfTextfield
	{
	}
}
