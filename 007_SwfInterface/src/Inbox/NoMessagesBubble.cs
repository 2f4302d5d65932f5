/*
 * Movie clip from Inbox.swf wrapping a single NoMessagesTextField as TF.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class NoMessagesBubble : SwfMovieClip
	{
		public NoMessagesTextField TF;
	}
}
