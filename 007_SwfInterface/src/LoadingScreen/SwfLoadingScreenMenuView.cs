/*
 * Menu view bound to the loading screen SWF, with user ID and loading info children.
 */
using UserInterface;

namespace SwfInterface.LoadingScreen
{
	[SwfAsset("Flash/LoadingScreen.swf")]
	public class SwfLoadingScreenMenuView : MenuView
	{
		public UserIDTextField UserID;
		public LoadingInfoContainer LoadingInfo;
	}
}
