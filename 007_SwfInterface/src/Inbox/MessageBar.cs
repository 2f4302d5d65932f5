using UserInterface;

namespace SwfInterface.Inbox
{
    //Instance Features
    //MessageBounds - Same As Backer
    //BackerNineSlice
    //RewardButton - Wrapper, See Below
	//Usage
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageBar : SwfMovieClip
	{
		/// <summary>
		/// The message bounds field is typed as a scrollable list, not as a plain clip.
		/// </summary>
		public MessageBarBodyList MessageBounds;
		/// <summary>
		/// This is the header image slot of the message.
		/// </summary>
		public MessageBarHeaderImagePlaceholder Header;
		/// <summary>
		/// This holds the reward items for the message.
		/// </summary>
		public MessageBarItemList ItemList;
		public RewardButton Btn;
		public MessageBackerNineSlice BG;
	}
}
