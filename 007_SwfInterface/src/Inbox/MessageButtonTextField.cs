/*
 * Text field from Inbox.swf, used as the TF label of RewardButton.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageButtonTextField : SwfTextfield
	{
	}
}
