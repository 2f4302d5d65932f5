/*
 * SwfTextfield subclass with no members, tagged SwfAsset for Flash/AbilityPanel.swf.
 */
using UserInterface;

namespace SwfInterface.AbilityPanel
{
	[SwfAsset("Flash/AbilityPanel.swf")]
	public class LevelSmallTextField : SwfTextfield
	{
	}
}
