/*
 * Text field from Inbox.swf, shown inside NoMessagesBubble as its TF.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class NoMessagesTextField : SwfTextfield
	{
	}
}
