/*
 * Empty text field subclass, tied to the APMinifigSelection SWF; MinifigListItem holds one as
 * GuestTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class GuestPlayerTextField : SwfTextfield {}
}
