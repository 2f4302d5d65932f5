/*
 * Tutorial widget text fields and the white skip icon, all marked with BuildSequenceMenu.swf.
 */
using UserInterface;

namespace SwfInterface.BuildSequence
{
	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class TutorialInstructionTextField : SwfTextfield {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class TutorialMainTextField : SwfTextfield {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class WhiteSkipIcon : SwfMovieClip {}
}
