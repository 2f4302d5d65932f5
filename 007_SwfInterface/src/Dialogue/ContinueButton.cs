/*
 * Simple button bound to the dialogue SWF, holding one public text-field child.
 */
using UserInterface;

namespace SwfInterface.Dialogue
{
	[SwfAsset("Flash/CharacterDialogue.swf")]
	public class ContinueButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}
}
