/*
 * Movie clip from Inbox.swf that MessageBar exposes as its Header.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageBarHeaderImagePlaceholder : SwfMovieClip
	{
	}
}
