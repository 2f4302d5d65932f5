/*
 * Movie clip, tied to the SetDioramaHud SWF, whose only member is Fill.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class StarContainerMovieClip : SwfMovieClip
    {
        public StarFillMovieClip Fill;
    }
}
