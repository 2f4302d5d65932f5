using UserInterface;

namespace SwfInterface.Inbox
{
	/// Scrollable Container For MessageBarBody
	[SwfAsset("Flash/Inbox.swf")]
	public class MessageBarBodyList : SwfScrollableList
	{
	}
}
