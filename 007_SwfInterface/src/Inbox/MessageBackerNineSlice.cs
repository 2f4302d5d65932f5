/*
 * Nine-slice from Inbox.swf that MessageBar exposes as its BG field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageBackerNineSlice : SwfNineSlice
	{
	}
}
