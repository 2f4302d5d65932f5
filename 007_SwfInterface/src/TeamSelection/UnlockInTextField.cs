/*
 * Memberless SwfTextfield tagged for TeamSelectionMenu.swf, a separate type from
 * UnlocksInTextField.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class UnlockInTextField : SwfTextfield
	{
	}
}
