/*
 * Movie clip, tied to the APMinifigSelection SWF, whose only member is Fill, a Star.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class StarFull : SwfMovieClip
    {
        public Star Fill;
    }
}
