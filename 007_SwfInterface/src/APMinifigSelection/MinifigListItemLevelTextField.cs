/*
 * Empty text field subclass, tied to the APMinifigSelection SWF; MinifigListItem holds one as
 * LevelTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class MinifigListItemLevelTextField : SwfTextfield {}
}
