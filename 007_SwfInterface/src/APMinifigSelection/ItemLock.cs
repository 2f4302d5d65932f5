/*
 * Empty movie clip subclass, tied to the APMinifigSelection SWF; MinifigListItem holds one as
 * Lock.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class ItemLock : SwfMovieClip {}
}
