using System;
using UserInterface;

namespace SwfInterface.Inbox
{
	/// Generic Solution For Reading Folders; Good Use Case For Color Transform
	/// Styled To Accomodate Selction Of A Mail Object
	[SwfAsset("Flash/Inbox.swf")]
	public class MailBackerOnNineSlice : SwfNineSlice
	{
	}
}
