using UserInterface;

namespace SwfInterface.Inbox
{
	/// Solution For Stylizing The Canceling Dialogue
	[SwfAsset("Flash/Inbox.swf")]
	public class UnavailableBackerNineSlice : SwfNineSlice
	{
	}
}
