/*
 * Hud view bound to the dialogue SWF, exposing the dialogue and nameplate text fields.
 */
using UserInterface;

namespace SwfInterface.Dialogue
{
	[SwfAsset("Flash/CharacterDialogue.swf")]
	public class SwfCharacterDialogueHudView : HudView
	{
		public DialogueBubbleTextField DialogueTF;
		public DialogueBubbleNameTextField NameplateTF;

	}
}
