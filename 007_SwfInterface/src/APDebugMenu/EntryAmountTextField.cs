/*
 * Empty text field subclass tied by a fully qualified attribute to the debug menu SWF.
 */
namespace SwfInterface.APDebugMenu
{
	[UserInterface.SwfAsset("Flash/APDebugMenu.swf")]
	public class EntryAmountTextField : SwfInterface.SwfTextfield
	{
	}
}
