/*
 * Text field from Inbox.swf, used as the label inside MakeReadButton.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MakeReadBtnTextField : SwfTextfield
	{
	}
}
