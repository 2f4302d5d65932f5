/*
 * Empty movie clip subclass, tied by attribute to the ShelfBottomBar SWF file.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    [SwfAsset("Flash/ShelfBottomBar.swf")]
    public class ShadowFull : SwfMovieClip {}
}
