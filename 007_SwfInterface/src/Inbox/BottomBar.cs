using UserInterface;

namespace SwfInterface.Inbox
{
    //Instance Features
    //MakeReadButton
    //BackerNineSlice
    //MailRadio - Wrapper, See Below
    //This Is The Wrapper Class Components Will Be Loaded Into The InboxMenuView To Display The Bottom Bar
    [SwfAsset("Flash/Inbox.swf")]
	public class BottomBar : SwfMovieClip
	{
		/// <summary>
		/// The bottom bar combines its backer, the mark-read button and the read/unread radio.
		/// </summary>
		public BackerNineSlice BG;
		public MakeReadButton Button;
		public MailRadio Radio;
	}
}
