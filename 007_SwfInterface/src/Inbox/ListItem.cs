using UserInterface;

namespace SwfInterface.Inbox
{
	//This Is The Wrapper Class Components Will Be Loaded Into The InboxMenuView To Display It
	[SwfAsset("Flash/Inbox.swf")]
	public class ListItem : SwfMovieClip
	{
		/// <summary>
		/// Both the read and unread icons exist on each item, so game code picks one to show. BG
		/// and BGSelected likewise toggle for selection.
		/// </summary>
		public MailTitleTextField TitleTF;
		public MailDescTextField DescTF;
		public MailCreationContainer RightBar;
        public MailBox Items;
		public MailOpened Read;
		public MailClosed Unread;
		public BackerNineSlice BG;
		public MailBackerOnNineSlice BGSelected;
	}
}
