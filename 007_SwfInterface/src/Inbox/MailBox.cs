/*
 * Movie clip from Inbox.swf that ListItem exposes as its Items field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailBox : SwfMovieClip
	{
    }
}
