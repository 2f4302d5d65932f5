/*
 * Empty text-field subclass tagged with the popup SWF asset path.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class ModifierTypeTextField : SwfTextfield
	{
	}
}
