/*
 * Movie clip from Inbox.swf that ListItem exposes as its Unread field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailClosed : SwfMovieClip
	{
	}
}
