/*
 * Empty nine-slice subclass, tied by attribute to the ShelfBottomBar SWF file.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    [SwfAsset("Flash/ShelfBottomBar.swf")]
    public class SwfGenericGreenButtonNineSlice : SwfNineSlice {}
}
