/*
 * Nine-slice wrapper from Inbox.swf that adds no members to SwfNineSlice.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class DateBackerNineSlice : SwfNineSlice
	{
	}
}
