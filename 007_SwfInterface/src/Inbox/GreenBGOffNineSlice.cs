/*
 * Nine-slice wrapper from Inbox.swf, declaring no members of its own.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}
}
