using UserInterface;

namespace SwfInterface.Inbox
{
	/// Generic Solution For Display Mail Status; Good Use Case For Color Transform
	/// Styled To Accomodate Unread Mail
	[SwfAsset("Flash/Inbox.swf")]
	public class ReadButtonOffNineSlice : SwfNineSlice
	{
	}
}
