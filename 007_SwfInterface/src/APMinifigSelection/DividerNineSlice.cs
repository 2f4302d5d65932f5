/*
 * Empty nine-slice subclass, tied by attribute to the APMinifigSelection SWF file.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class DividerNineSlice : SwfNineSlice { }
}
