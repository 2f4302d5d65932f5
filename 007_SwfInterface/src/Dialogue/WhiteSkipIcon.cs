/*
 * Empty movie clip subclass tied by its attribute to the dialogue SWF.
 */
using UserInterface;

namespace SwfInterface.Dialogue
{
	[SwfAsset("Flash/CharacterDialogue.swf")]
	public class WhiteSkipIcon : SwfMovieClip
	{
	}
}
