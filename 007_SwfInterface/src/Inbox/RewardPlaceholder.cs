/*
 * Movie clip from Inbox.swf that RewardItem exposes as its Placeholder.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class RewardPlaceholder : SwfMovieClip
	{
	}
}
