/*
 * Empty text field subclass tied by its attribute to the loading screen SWF.
 */
using UserInterface;

namespace SwfInterface.LoadingScreen
{
	[SwfAsset("Flash/LoadingScreen.swf")]
	public class UpgradeMinifigsTextField : SwfTextfield
	{
	}
}
