using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.Inbox
{
    //Scrollable List Instance Features Such as:
    //MessageBarItemPlaceholder
    //VisibleItemCount
    //This Is The Wrapper Class Components Will Be Loaded Into The MessageBarView To Display It
	[SwfAsset("Flash/Inbox.swf")]
	public class RewardItem : SwfMovieClip
	{
		/// <summary>
		/// Each reward item pairs the expand button with an art slot.
		/// </summary>
		public ExpandItemsButton ExpandBtn;
		/// <summary>
		/// This is the Inbox RewardPlaceholder, not the one in the calendar namespace.
		/// </summary>
		public RewardPlaceholder Placeholder;
	}
}
