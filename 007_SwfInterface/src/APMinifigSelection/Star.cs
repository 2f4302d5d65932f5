/*
 * Empty movie clip subclass, tied to the APMinifigSelection SWF; StarFull holds one as Fill.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class Star : SwfMovieClip {}
}
