/*
 * Movie clip from Inbox.swf that ListItem exposes as its Read field.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailOpened : SwfMovieClip
	{
	}
}
