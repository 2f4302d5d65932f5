/*
 * Simple button from Inbox.swf that RewardItem holds as its ExpandBtn field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class ExpandItemsButton : SwfButtonSimple
	{
	}
}
