/*
 * Empty text field subclass, tied by attribute to the TutorialDialogue SWF file.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    [SwfAsset("Flash/TutorialDialogue.swf")]
    public class AbilityTapTextField : SwfTextfield { }
}
