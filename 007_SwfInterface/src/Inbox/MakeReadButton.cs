/*
 * Simple button with a text label; BottomBar holds it as its Button.
 */
using UserInterface;

namespace SwfInterface.Inbox
{
	[SwfAsset("Flash/Inbox.swf")]
	public class MakeReadButton : SwfButtonSimple
	{
		public MakeReadBtnTextField TF;
	}
}
