/*
 * Empty text field subclass, tied to the APMinifigSelection SWF; MinifigListItem holds one as
 * SetNameTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class SetListItemTextField : SwfTextfield {}
}
