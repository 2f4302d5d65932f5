using UserInterface;

namespace SwfInterface.Inbox
{
	/// Button Restyled For Active, Mouseover, And Disabled States
	/// Good Use Case For Color Transform
	/// More Style Cases Can Be Easily Created As Needed
	[SwfAsset("Flash/Inbox.swf")]
	public class ButtonDisabledNineSlice : SwfNineSlice
	{
    }
}
