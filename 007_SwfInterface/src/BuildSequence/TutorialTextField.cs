/*
 * Empty text-field subclass tagged with the build sequence menu SWF asset path.
 */
using UserInterface;

namespace SwfInterface.BuildSequence
{
	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class TutorialTextField : SwfTextfield
	{
	}
}
