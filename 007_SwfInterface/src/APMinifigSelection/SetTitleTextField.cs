/*
 * Text field subclass, tied to the APMinifigSelection SWF and separate from SetPlacement's class
 * of the same name.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class SetTitleTextField : SwfTextfield {}
}
