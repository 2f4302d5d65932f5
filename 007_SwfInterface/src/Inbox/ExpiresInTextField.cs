/*
 * Text field from Inbox.swf, held by MailCreationContainer as its ExpiresInTF.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class ExpiresInTextField : SwfTextfield
	{
	}
}
