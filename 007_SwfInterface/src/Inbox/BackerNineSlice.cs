/*
 * Nine-slice wrapper tied to Inbox.swf, adding no members of its own.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class BackerNineSlice : SwfNineSlice
	{
	}
}
