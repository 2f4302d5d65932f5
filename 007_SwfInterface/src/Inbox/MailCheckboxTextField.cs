/*
 * Text field from Inbox.swf, used as the label inside MailCheckBox.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailCheckboxTextField : SwfTextfield
	{
	}
}
