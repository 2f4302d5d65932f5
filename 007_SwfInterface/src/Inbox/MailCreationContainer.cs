/*
 * Groups the expiry and creation-date text fields; ListItem holds it as RightBar.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MailCreationContainer : SwfMovieClip
	{
		public ExpiresInTextField ExpiresInTF;
		public MailCreationDateTextField CreationDateTF;
	}
}
