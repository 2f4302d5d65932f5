/*
 * Text field from Inbox.swf, held by MailCreationContainer as its CreationDateTF.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailCreationDateTextField : SwfTextfield
	{
	}
}
