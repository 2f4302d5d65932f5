/*
 * Empty movie clip, tied to the SetDioramaHud SWF; ProgressContainerMovieClip holds one as BG.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class CardBackerMovieClip : SwfMovieClip {}
}
