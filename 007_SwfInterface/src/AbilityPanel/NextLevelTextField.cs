/*
 * SwfTextfield subclass tagged SwfAsset with Flash/AbilityPanel.swf that adds nothing.
 */
using UserInterface;

namespace SwfInterface.AbilityPanel
{
	[SwfAsset("Flash/AbilityPanel.swf")]
	public class NextLevelTextField : SwfTextfield
	{
	}
}
