/*
 * Checkbox from Inbox.swf carrying a text label; MailRadio holds two of these.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailCheckBox : SwfCheckBox
	{
		public MailCheckboxTextField TF;
	}
}
